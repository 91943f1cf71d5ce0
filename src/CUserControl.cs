using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 유저 관리 컨트롤
/// Schedule 에서 처리해야 하는 작업과 Control 관련 작업 분리 
/// </summary>
public class CUserControl : CControl
{	
	/// <summary>
	/// This cache of the last lookup is shared by every Get/Set call; a lookup that misses resets
	/// it to null.
	/// </summary>
	private CUser									m_pUser;						// 현재 처리중인 유저 객체 
	/// <summary>
	/// Only incremented by CreateUserSeq, and never reset when users are removed, so sequences are
	/// not reused.
	/// </summary>
	private long									m_lUserCount			= 0;	// 유저 수 
	
	private Dictionary<long, CUser>					m_dicUser				= new Dictionary<long, CUser>();
	public Dictionary<long, CUser>					dicUser
	{
		get{ return m_dicUser; }
		// Replacing the dictionary swaps the object that the locks use, so code already holding
		// the old lock does not exclude code locking the new one.
		set{ m_dicUser = value; }
	}

	public CUserControl( EControlID eControlID, float fUpdateTime ) : base( eControlID, fUpdateTime )
	{}
	
	// 종료될때 자원 삭제 필요한 객체 등 삭제 	
	public override void OnDestroy()
	{
		ClearUser();
		// The dictionary is set to null after this, so any later call that locks m_dicUser throws.
		lock( m_dicUser )
		{
			m_dicUser		= null;
		}   // end lock
	}
	
	// 유저 리스트 초기화 
	private void ClearUser()
	{
		lock( m_dicUser )
		{
			List<long> lstKey	= new List<long>();
			// Keys are copied first because a Dictionary cannot be modified while it is being
			// enumerated.
			foreach( long lKey in m_dicUser.Keys )
			{
				lstKey.Add( lKey );
			}   // end foreach

			for( int i = 0; i < lstKey.Count; i++ )
			{
				// Removed users do not get OnDestroy here, unlike in RemoveUserExceptMe.
				m_dicUser[lstKey[i]]	= null;
				m_dicUser.Remove( lstKey[i] );
			}   // end for i
			
			m_dicUser.Clear();
			m_pUser	= null;
		}   // end lock 		
	}
	
	/// <summary>
	/// 초기화 
	/// </summary>
	public override void Init()
	{
	}
	
	/// <summary>
	/// 미리 로드할 리소스 
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		if( GetLoadFromFileComplete() == true )
		{
			yield break;
		}   // end if 로딩 완료 
		TryLoadFromFile();
		
		LoadFromFileComplete();		
	}

	/// <summary>
	/// UI 관련 처리
	/// </summary>
	public override void Update()
	{
	}		
	
	/// <summary>
	/// 사용자 삭제(자신 제외)
	/// Inactive 한  대상이 발생하는 이유가 불분명하여 해당 대상의 Update를 위함 
	/// </summary> 	
	public void RemoveUserExceptMe( long lUserSeq )
	{
		lock( m_dicUser )
		{
			List<long> lstKey	= new List<long>();
			foreach( long lKey in m_dicUser.Keys )
			{
				if( lKey != lUserSeq )
				{
					lstKey.Add( lKey );
				}   // end if 나를 제외한 키값 
			}   // end foreach
			
			for( int i = 0; i < lstKey.Count; i++ )
			{
				// Each removed user is destroyed before its entry is dropped. A null entry would
				// throw here.
				m_dicUser[lstKey[i]].OnDestroy();
				m_dicUser[lstKey[i]]	= null;
				m_dicUser.Remove( lstKey[i] );
			}   // end for i
			
			lstKey.Clear();
			lstKey	= null;
			m_pUser	= null;
		}   // end lock 		
	}
	
	/// <summary>
	/// 사용자 Seq 수정 
	/// 작품 공유시 사용 
	/// </summary>
	public void EditUserSeq( long lOldUserSeq, long lNewUserSeq )
	{
		lock( m_dicUser )
		{
			// SetUser takes the same lock again; Monitor locks are re-entrant, so this does not
			// deadlock.
			if( SetUser( lOldUserSeq ) == false )
			{
				return;
			}   // end if 타겟 없음 
			
			m_dicUser.Remove( lOldUserSeq );
			m_pUser.lUserSeq			= lNewUserSeq;
			// The indexer overwrites any user that already holds the new sequence.
			m_dicUser[lNewUserSeq]	= m_pUser;
		}   // end lock 
	}
	
	/// <summary>
	/// 사용자 추가 
	/// </summary>
	public long AddUser( CUser pUser )
	{
		lock( m_dicUser )
		{		
			// A duplicate sequence is refused, and 0 is returned as the failure value. A user
			// whose own sequence is 0 therefore cannot be told apart from a failure.
			if( m_dicUser.ContainsKey( pUser.lUserSeq ) == false )
			{
				m_dicUser.Add( pUser.lUserSeq, pUser );
				return pUser.lUserSeq;
			}   // end if 
		}   // end lock 		
		
		return 0;		
	}
	
	/// <summary>
	/// 사용자 데이타 얻기 
	/// </summary>
	public CUser GetUser( long lUserSeq )
	{
		// The result comes from the shared m_pUser cache, so the lookup and the read are made
		// under one lock.
		lock( m_dicUser )
		{
			if( SetUser( lUserSeq ) == false )
			{
				return null;
			}   // end if 
			
			return m_pUser;
		}   // end lock
	}
	
	/// <summary>
	/// 사용자 설정
	/// </summary>
	public bool SetUser( long lUserSeq )
	{
		lock( m_dicUser )
		{
			// A repeated lookup of the cached user skips the dictionary.
			if( m_pUser != null && m_pUser.lUserSeq == lUserSeq )
			{
				return true;
			}   // end if 
			
			m_pUser		= null;
			if( m_dicUser.ContainsKey( lUserSeq ) == true )
			{
				// 사용자 설정 
				m_pUser	= m_dicUser[lUserSeq];
				return true;
			}   // end if 		
		}   // end lock
		
		return false;
	}
	
	/// <summary>
	/// 사용자 데이타 얻기 
	/// </summary>
	public CUser GetUser( string strID )
	{
		lock( m_dicUser )
		{
			if( SetUser( strID ) == false )
			{
				return null;
			}   // end if 
			
			return m_pUser;
		}   // end lock
	}	
	
	/// <summary>
	/// 사용자 설정
	/// </summary>
	public bool SetUser( string strID )
	{
		lock( m_dicUser )
		{
			if( m_pUser != null && m_pUser.strID == strID )
			{
				return true;
			}   // end if 
			
			m_pUser	= null;
			// Lookup by ID is a linear scan, and the first match wins if IDs repeat.
			foreach( long lUserSeq in m_dicUser.Keys )
			{
				// The ContainsKey check always passes, since the key comes from the enumeration
				// itself.
				if( m_dicUser.ContainsKey( lUserSeq ) == true 
					&& m_dicUser[lUserSeq].strID == strID )
				{
					// 사용자 설정 
					m_pUser	= m_dicUser[lUserSeq];
					return true;
				}   // end if 
			}   // end foreach 			
		}   // end lock
		
		return false;
	}	
	
	/// <summary>
	/// 사용자 삭제
	/// </summary>
	public bool RemoveUser( long lUserSeq )
	{		
		// SetUser runs outside the lock below, so another thread could remove the user between the
		// check and the removal.
		if( SetUser( lUserSeq ) == false )
		{
			return false;
		}   // end if 
		
		lock( m_dicUser )
		{
			m_pUser	= null;
			m_dicUser.Remove( lUserSeq );
		}   // end lock 		
		
		return true;
	}
	
	/// <summary>
	/// 연결 끊긴 사용자 정리 
	/// </summary>
	public void RemoveUserDisconnect()
	{
		lock( m_dicUser )
		{
			List<long> lstUser		= new List<long>();
			foreach( long lKey in m_dicUser.Keys )
			{
				// Scanning overwrites m_pUser, so the cache is cleared when the scan ends.
				m_pUser		= m_dicUser[lKey];
				
				if( m_pUser == null )
				{
					lstUser.Add( lKey );
				}   // end if 비어있는 사용자 
			}   // end foreach 
			
			// 사용자 삭제 
			for( int n = 0; n < lstUser.Count; n++ )
			{
				m_dicUser.Remove( lstUser[n] );
			}   // end for n 
			
			lstUser.Clear();
			m_pUser		= null;
		}   // end lock 		
	}
	
	/// <summary>
	/// 유저 시퀀스 생성 
	/// </summary>
	public long CreateUserSeq()
	{
		// Not locked, so concurrent callers can receive the same sequence.
		return ++m_lUserCount;
	}
	
	/// <summary>
	/// 유저 카운트 
	/// </summary>
	public int UserCount()
	{
		lock( m_dicUser )
		{
			return m_dicUser.Count;
		}   // end lock 
	}
}   // end class CUserControl
