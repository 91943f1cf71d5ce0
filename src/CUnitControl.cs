using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;

/// <summary>
/// 캐릭터 레벨, 경험치 데이타 관리 
/// </summary>
public class CUnitControl : CControl 
{		
	/// <summary>
	/// Entry n holds the experience needed to go from level n+1 to level n+2, in table row order;
	/// every level conversion below depends on that order.
	/// </summary>
	private List<int>				m_lstExpToNextLevel						= new List<int>();										// EXP 관련 데이타 리스트 

	public CUnitControl( EControlID eControlID, float fUpdateTime ) : base( eControlID, fUpdateTime )
	{}
	
	// 종료될때 자원 삭제 필요한 객체 등 삭제 	
	public override void OnDestroy()
	{
		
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
		
		// Marks loading as in progress before the first yield, so a second call made during the
		// Android wait does not start another load.
		TryLoadFromFile();
		
		string	strFilePath	= "";
		strFilePath	= ResourceSwitcher.STREAMING_ASSETS_PATH + "demong_arrow_num_table.lkt";
		
		string	strFile		= Path.GetFileNameWithoutExtension( strFilePath );				
		XmlDocument Xmldoc		= new XmlDocument();		
		
		// On Android the streaming assets path cannot be read with file APIs, so the bytes are
		// fetched through WWW and the coroutine waits for them.
		if( Application.platform == RuntimePlatform.Android )
		{
			using( WWW wwwUrl = new WWW( strFilePath ) )
			{
				yield return wwwUrl;
				// A failed request is only logged; decryption and parsing still run on whatever
				// bytes came back.
				if( wwwUrl.error != null )
				{
					CDefine.DebugLog( "error : " + wwwUrl.error.ToString() );
				}   // end if 오류 발생 
				
				// The decryption key is a fixed prefix plus the table file name without its
				// extension.
				Stream stream	= new MemoryStream( CEncryptor.DecryptByteToByte( wwwUrl.bytes, "TABLE_KEY_PLACEHOLDER" + Path.GetFileName( strFile ) ) );										
				Xmldoc.Load( stream );
			}   // end using
		}   // end if 안드로이드 플랫폼일 때 		
		else
		{
			Stream stream	= new MemoryStream( CEncryptor.DecryptFileToByte( strFilePath, "TABLE_KEY_PLACEHOLDER" + Path.GetFileName( strFile ) ) );										
			Xmldoc.Load( stream );
		}   // end else 
		
		// Completion is signalled only after the table is parsed, so readers of the level data
		// must wait for it.
		LoadArrowTable( Xmldoc );
		
		LoadFromFileComplete();		
	}
	
	/// <summary>
	/// 테이블 로드
	/// </summary>	
	private void LoadArrowTable( XmlDocument Xmldoc )
	{
		// 테이블 객체 	
		XmlElement root	= Xmldoc.DocumentElement;				
		XmlNodeList rootNodeList	= root.ChildNodes;
		
		for( int n = 0; n < rootNodeList.Count; n++ )
		{
			switch( rootNodeList[n].Name )
			{
			#region 아처 관련 
				case "arrow":	{
					XmlNodeList xmlNodeList		= rootNodeList[n].ChildNodes;		
		            XmlAttributeCollection xmlAttributeList = null;
					string strKey						= string.Empty;
					
					for( int i = 0; i < xmlNodeList.Count; i++ )
					{						
						xmlAttributeList	= xmlNodeList[i].Attributes;
						
						// 필수 
						strKey	= "Level";
		                // Rows without a Level value are skipped entirely, so they add no
		                // experience step.
		                if( xmlAttributeList[strKey] == null || xmlAttributeList[strKey].Value == string.Empty )
						{
							continue;
						}   // end if 오류 

						// 레벨 
						strKey	= "Level";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							// The parsed level is thrown away; a row's level is its position among
							// the accepted rows, not this number.
							int.Parse( xmlAttributeList[strKey].Value );
						}   // end if						
						
						// 다음 레벨업에 필요한 경험치 
						strKey	= "ExpToNextLevel";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							// A row that has Level but no ExpToNextLevel adds nothing, which
							// shifts every later level down by one.
							m_lstExpToNextLevel.Add( int.Parse( xmlAttributeList[strKey].Value ) );
						}   // end if													
					}   // end for i		
				}	break;	// 아처 관련 				
			#endregion 			
			}   // end switch 
		}   // end for n

		Xmldoc.RemoveAll();
		Xmldoc	= null;		
	}
	
	/// <summary>
	/// UI 관련 처리
	/// </summary>
	public override void Update()
	{
		
	}		
	
	/// <summary>
	/// 유저 레벨에 따른 필요 경험치
	/// </summary>
	public int LevelNeedExp( short sLevel )
	{
		// Levels below 1 are clamped to level 1. An empty table throws here.
		if( sLevel < 1 )
		{
			return m_lstExpToNextLevel[0];
		}   // end if 
		
		// Levels beyond the table reuse the last step. For example, with 3 entries, level 5
		// returns the entry for level 3.
		if( m_lstExpToNextLevel.Count <= sLevel - 1 )
		{
			return m_lstExpToNextLevel[m_lstExpToNextLevel.Count - 1];
		}   // end if 
		
		return m_lstExpToNextLevel[sLevel - 1];
	}
	
	/// <summary>
	/// 유저 레벨에 대한 총 경험치 계산 
	/// </summary>
	public int LevelToExp( short sLevel )
	{
		int iExp	= 0;
		// Total experience to reach a level is the sum of the steps before it. With steps 100,
		// 200, 300, level 3 gives 100 + 200 = 300. Level 1 or lower gives 0, and levels past the
		// table stop adding.
		for( int n = 0; n < sLevel - 1; n++ )
		{
			if( n < m_lstExpToNextLevel.Count )
			{
				iExp += m_lstExpToNextLevel[n];
			}   // end if 테이블 내 
		}   // end for n
		return iExp;		
	}
	
	/// <summary>
	/// 총 경험치에 따른 유저 레벨 계산 
	/// </summary>
	public byte ExpToLevel( int iExp )
	{
		int iAddNeedExp	= 0;
		for( int n = 0; n < m_lstExpToNextLevel.Count; n++ )
		{
			// 다음 레벨업 필요한 경험치 추가
			iAddNeedExp += m_lstExpToNextLevel[n];			
			// Finds the first cumulative boundary that exceeds the experience. With steps 100,
			// 200, experience 150 is below 300 at n = 1, so the level is 2.
			if( iExp < iAddNeedExp )
			{
				// The byte cast wraps for tables with more than 255 rows.
				return ( byte )( n + 1 );
			}   // end if 
		}   // end for n
		
		// 현재 경험치가 최대 레벨 이상 보유 
		return ( byte )m_lstExpToNextLevel.Count;			
	}
	
	/// <summary>
	/// 총 경험치중 현재 레벨업에 필요한 경험치 
	/// </summary>
	public int LevelToGainExp( int iExp )
	{
		// Returns the experience earned inside the current level. With steps 100, 200 and
		// experience 150, the current level starts at 100, so the result is 50.
		int iNeedExp		= 0;
		for( int n = 0; n < m_lstExpToNextLevel.Count; n++ )
		{			
			// 다음 레벨업 필요한 경험치 추가
			iNeedExp += m_lstExpToNextLevel[n];
			if( iExp < iNeedExp )
			{
				// 최대 레벨 
				if( n == m_lstExpToNextLevel.Count )
				{
					return 0;
				}   // end if 최대 레벨
				
				// This is the running total minus the current step, which is the cumulative
				// experience at the start of this level.
				return iExp - ( iNeedExp - m_lstExpToNextLevel[n] );
			}   // end if 
		}   // end for n
		
		// 최대 레벨 
		return 0;
	}
	
	/// <summary>
	/// 현재 경험치, 레벨 x, 비교 경험치, 레벨 y => 레벨 x에 대한 레벨 y 비교 경험치 계산 
	/// 게이지바는 DiffExpGrowUpPercent( 현재 경험치, 나의 레벨, 비교 경험치, 비교 레벨 ) => 0 에서 1 사이 
	/// </summary>
	public float DiffExpGrowUpPercent( int iSourceExp, byte btSourceLevel, int iTargetExp, byte btTargetLevel )
	{
		// .. 소스 비교
		int iLevel	= btTargetLevel - btSourceLevel;
		
		// .. 현재 레벨 백분율 
		float fSourceRate	= ( float )LevelToGainExp( iSourceExp ) / ( float )LevelNeedExp( ( short )btSourceLevel );
		
		// .. 비교 레벨 백분율 
		float fTargetRate	= ( float )LevelToGainExp( iTargetExp ) / ( float )LevelNeedExp( ( short )btTargetLevel );
		
		// .. 비교 비율이 내 비율보다 높은 경우
		if( fSourceRate < fTargetRate )
		{
			// Whole level difference plus the fractional progress gap. For example, target 4
			// levels up at 30% against source at 0% gives 4 + 0.3.
			return ( ( float )iLevel + ( fTargetRate - fSourceRate ) );  // 4.3f - 4.0f = +0.3
		}   // end if 
		else 
		{
			// .. 내 비율이 비교 비율보다 높거나 같은 경우 
			return ( ( float )iLevel - 1.0f + ( 1.0f - fSourceRate + fTargetRate ) );  // 4.0f - 3.0f = 1.0f;
		}   // end else 
	}
}   // end class CUnitControl
