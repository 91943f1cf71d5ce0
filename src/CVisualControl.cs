using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;

/// <summary>
/// 애니메이션 테이블, 스크린샷 관리 
/// </summary>
public class CVisualControl : CControl 
{		
	/// <summary>
	/// One texture is reused for every capture; the previous one is destroyed before it is
	/// replaced.
	/// </summary>
	private			Texture2D						m_texCapture				= null;
	private			List<string>					m_lstScreenshot				= new List<string>();
	private			float							m_fCaptureTime				= 0.0f;
	private			bool							m_bCapture					= false;
	private			int								m_iProgressLobbyMotion		= 0;
	private			float							m_fStartTimeLobbyMotion		= 0.0f;
	private			stLobbyMotion					m_sLobbyMotion;
	private			float							m_fTotalLobbyMotionTime		= 0.0f;
		
	private Dictionary<int, CAnimInfo>					m_dicAnimInfo				= new Dictionary<int, CAnimInfo>();
	private Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion> m_dicAnimMotion			= new Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion>();
	private Dictionary<int, stLobbyMotion>				m_dicLobbyMotion			= new Dictionary<int, stLobbyMotion>();
	private Dictionary<int, stLobbyMotionTable>			m_dicLobbyMotionTable		= new Dictionary<int, stLobbyMotionTable>();
	
	public struct stLobbyMotion
	{
		public	int						iIndex;
		public	string					strName;
		public	float					fDelayTime;
		public	int						iStartTable;
		public	int						iEndTable;
	}	
	
	public struct stLobbyMotionTable
	{
		public	int						iIndex;
		public	float					fDuration;
		public	int						iUserMotion;
		public	float					fSubState;
	}		
	
	public CVisualControl( EControlID eControlID, float fUpdateTime ) : base( eControlID, fUpdateTime )
	{}
	
	// 종료될때 자원 삭제 필요한 객체 등 삭제 	
	public override void OnDestroy()
	{
		// 캡쳐
		MonoBehaviour.Destroy( m_texCapture );
		m_texCapture				= null;
		ClearScreenshot();
		// After this, Screenshot and the list accessors throw.
		m_lstScreenshot				= null;
	}
	
	/// <summary>
	/// 캡쳐 리스트 초기화 
	/// </summary>
	private void ClearScreenshot()
	{
		string					strPath							= string.Empty;
		strPath						= CSingleton<CFileControl>.Instance.GetAndroidFilePath();
		DirectoryInfo			di								= new DirectoryInfo( strPath );
		if( di.Exists == false )
		{
			return;
		}   // end if 없으면 안함 
		
		FileInfo[]				dirs							= di.GetFiles();
		foreach( FileInfo dir in dirs )
		{
			// Deletes every file whose extension contains ".png" in the app's file directory, not
			// only files this class wrote.
			if( dir.Extension.Contains( ".png" ) )
			{
				dir.Delete();
			}
		}
		di							= null;		
	}
	
	/// <summary>
	/// 초기화 
	/// </summary>
	public override void Init()
	{
		// 캡쳐 리스트 초기화 
		ClearScreenshot();

		//create GameShader
		LoadGameShader();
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
		
		string	strFilePath	= "";
		strFilePath	= ResourceSwitcher.STREAMING_ASSETS_PATH + "anim_table.lkt";
		
		string	strFile		= Path.GetFileNameWithoutExtension( strFilePath );				
		XmlDocument Xmldoc		= new XmlDocument();		
		
		if( Application.platform == RuntimePlatform.Android )
		{
			using( WWW wwwUrl = new WWW( strFilePath ) )
			{
				yield return wwwUrl;
				if( wwwUrl.error != null )
				{
					CDefine.DebugLog( "error : " + wwwUrl.error.ToString() );
				}   // end if 오류 발생 
				
				Stream stream	= new MemoryStream( CEncryptor.DecryptByteToByte( wwwUrl.bytes, "TABLE_KEY_PLACEHOLDER" + Path.GetFileName( strFile ) ) );										
				Xmldoc.Load( stream );
			}   // end using
		}   // end if 안드로이드 플랫폼일 때 		
		else
		{
			Stream stream	= new MemoryStream( CEncryptor.DecryptFileToByte( strFilePath, "TABLE_KEY_PLACEHOLDER" + Path.GetFileName( strFile ) ) );										
			Xmldoc.Load( stream );
		}   // end else 
		
		// 애니 테이블 
		LoadAnimTable( Xmldoc );
		
		LoadFromFileComplete();		
	}
	
	/// <summary>
	/// 애니 테이블 로드
	/// </summary>	
	private void LoadAnimTable( XmlDocument Xmldoc )
	{
		// 테이블 객체 	
		XmlElement root				= Xmldoc.DocumentElement;				
		XmlNodeList rootNodeList	= root.ChildNodes;
		CAnimInfo pAnimInfo			= null;
		
		for( int n = 0; n < rootNodeList.Count; n++ )
		{
			switch( rootNodeList[n].Name )
			{
			#region Anim 테이블 
				// This table must come before the A01anim and A02speed tables, because those look
				// up attributes by the motion names it defines.
				case "A00table":	{
					XmlNodeList xmlNodeList		= rootNodeList[n].ChildNodes;		
		            XmlAttributeCollection xmlAttributeList = null;
					string strKey						= string.Empty;
					
					for( int i = 0; i < xmlNodeList.Count; i++ )
					{	
						xmlAttributeList	= xmlNodeList[i].Attributes;
						
						// 필수 
						strKey	= "index";
		                if( xmlAttributeList[strKey] == null || xmlAttributeList[strKey].Value == string.Empty )
						{
							continue;
						}   // end if 오류 
						
						// 모션 데이타 생성 
						CAnimInfo.stAnimMotion sAnimMotion = new CAnimInfo.stAnimMotion();
						sAnimMotion.lstMotion			= new List<string>();
						
						// 상태 
						strKey	= "index";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							// Adding the same state twice throws in the Add below.
							sAnimMotion.eState	= ( CAnimatorController.e_State )( byte.Parse( xmlAttributeList[strKey].Value ) );
						}   // end if		
						
						byte btIndex					= 1;
						strKey				= "motion" + btIndex;
						// Motion names are read from motion1, motion2 and so on, and the first
						// missing or empty number ends the list. The byte counter wraps after 255.
						while( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							// 모션 이름 
							sAnimMotion.lstMotion.Add( xmlAttributeList[strKey].Value );
							strKey				= "motion" + ( ++btIndex );
						}   // end while 		
						
						// 리스트 삽입 
						m_dicAnimMotion.Add( sAnimMotion.eState, sAnimMotion );
					}   // end for i
				}	break;   // 모션 테이블 
				case "A01anim":	{
					XmlNodeList xmlNodeList		= rootNodeList[n].ChildNodes;		
		            XmlAttributeCollection xmlAttributeList = null;
					string strKey						= string.Empty;
					
					for( int i = 0; i < xmlNodeList.Count; i++ )
					{	
						xmlAttributeList	= xmlNodeList[i].Attributes;
						
						strKey	= "index";
						if( xmlAttributeList[strKey] == null || xmlAttributeList[strKey].Value == string.Empty )
						{
							continue;
						}   // end if 오류 
						
						// An index seen earlier reuses its CAnimInfo, so anim and speed rows with
						// the same index merge into one entry.
						if( m_dicAnimInfo.ContainsKey( int.Parse( xmlAttributeList[strKey].Value ) ) == true )
						{
							pAnimInfo	= m_dicAnimInfo[int.Parse( xmlAttributeList[strKey].Value )];								
						}   // end if 기존 항목 수정 
						else
						{
							// 데이타 생성 
							pAnimInfo	= new CAnimInfo();
						}   // end else 신규 생성
						
						// Adding these keys to an existing entry throws, so each index may appear
						// only once in this table, whatever was loaded before.
						for( int n2 = 0; n2 < 120; n2++ )
						{
							pAnimInfo.dicAnimIndex.Add( ( CAnimatorController.e_State )n2, new Dictionary<string, int>() );
						}   // end for int
						
						// 인덱스
						strKey	= "index";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							pAnimInfo.iIndex				= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if		
						
						// 이름  
						strKey	= "name";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							pAnimInfo.strName				= xmlAttributeList[strKey].Value;
						}   // end if		
						
						// .. 인덱스 목록 
						for( int n2 = 0; n2 < 120; n2++ )
						{
							if( m_dicAnimMotion.ContainsKey( ( CAnimatorController.e_State )n2 ) == true )
							{
								for( int i2 = 0; i2 < m_dicAnimMotion[( CAnimatorController.e_State )n2].lstMotion.Count; i2++ )
								{
									strKey						= m_dicAnimMotion[( CAnimatorController.e_State )n2].lstMotion[i2];
									if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
									{
										// Within a state the first value for a motion name wins.
										if( pAnimInfo.dicAnimIndex[( CAnimatorController.e_State )n2].ContainsKey( strKey ) == false )
										{
											// key 이름 넣기 
											pAnimInfo.dicAnimIndex[( CAnimatorController.e_State )n2].Add( strKey, int.Parse( xmlAttributeList[strKey].Value ) );
										}   // end if 
									}   // end if 값 인식 
								}   // end for 
							}   // end if 
						}   // end for n2
						
						// ( key:index, value:포인터 )
						// Animator의 애니메이션 클립 순서가 액션 스크립트로 정해져 있다. 그 순서는 바뀔 가능성이 높다.
						// 이전 프로젝트의 경우는 DownLeft의 경우 GetNextFrame( (int) CActionScript.EFrameType._DL + 1 ) 처럼 
						// 마치 순서가 맞는 것 마냥 짜더라도 실제로는 달랐다. 그래서 이를 해결하기 위해서 
						// 각 상태의 따른 클립에 string 값을 대응시켜 놓고, 이 테이블에서 string에 일치하는 클립 인덱스를 불러온다.
						
						if( m_dicAnimInfo.ContainsKey( pAnimInfo.iIndex ) == true )
						{
							// Re-adding replaces the earlier entry under the same index. The index
							// attribute may differ from the key looked up above.
							m_dicAnimInfo.Remove( pAnimInfo.iIndex );
						}   // end if 
						
						m_dicAnimInfo.Add( pAnimInfo.iIndex, pAnimInfo );
					}   // end for i
				}	break;   // 애니 인덱스 테이블  
				case "A02speed":	{
					XmlNodeList xmlNodeList		= rootNodeList[n].ChildNodes;		
		            XmlAttributeCollection xmlAttributeList = null;
					string strKey						= string.Empty;
					
					for( int i = 0; i < xmlNodeList.Count; i++ )
					{	
						xmlAttributeList	= xmlNodeList[i].Attributes;
						
						strKey	= "index";
						if( xmlAttributeList[strKey] == null || xmlAttributeList[strKey].Value == string.Empty )
						{
							continue;
						}   // end if 오류 
						
						if( m_dicAnimInfo.ContainsKey( int.Parse( xmlAttributeList[strKey].Value ) ) == true )
						{
							pAnimInfo	= m_dicAnimInfo[int.Parse( xmlAttributeList[strKey].Value )];								
						}   // end if 기존 항목 수정 
						else
						{
							// 데이타 생성 
							pAnimInfo	= new CAnimInfo();
						}   // end else 신규 생성
						
						// Same rule as for dicAnimIndex: a repeated index in the speed table
						// throws.
						for( int n2 = 0; n2 < 120; n2++ )
						{
							pAnimInfo.dicAnimSpeed.Add( ( CAnimatorController.e_State )n2, new Dictionary<string, float>() );
						}   // end for int
						
						// 인덱스
						strKey	= "index";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							pAnimInfo.iIndex				= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if		
						
						// 이름  
						strKey	= "name";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							pAnimInfo.strName				= xmlAttributeList[strKey].Value;
						}   // end if		
						
						// .. 인덱스 목록 
						for( int n2 = 0; n2 < 120; n2++ )
						{
							if( m_dicAnimMotion.ContainsKey( ( CAnimatorController.e_State )n2 ) == true )
							{
								for( int i2 = 0; i2 < m_dicAnimMotion[( CAnimatorController.e_State )n2].lstMotion.Count; i2++ )
								{
									strKey	= m_dicAnimMotion[( CAnimatorController.e_State )n2].lstMotion[i2];
									if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
									{
										if( pAnimInfo.dicAnimSpeed[( CAnimatorController.e_State )n2].ContainsKey( strKey ) == false )
											
										{
											// key 이름 넣기 
											pAnimInfo.dicAnimSpeed[( CAnimatorController.e_State )n2].Add( strKey, float.Parse( xmlAttributeList[strKey].Value, CultureInfo.InvariantCulture ) );
										}   // end if 
									}   // end if 값 인식 
								}   // end for 
							}   // end if 
						}   // end for n2
						
						if( m_dicAnimInfo.ContainsKey( pAnimInfo.iIndex ) == true )
						{
							m_dicAnimInfo.Remove( pAnimInfo.iIndex );
						}   // end if 
						
						m_dicAnimInfo.Add( pAnimInfo.iIndex, pAnimInfo );
					}   // end for i
				}	break;   // 애니 속도 테이블  				
				case "A03lobbyMotion":	{
					XmlNodeList xmlNodeList		= rootNodeList[n].ChildNodes;		
		            XmlAttributeCollection xmlAttributeList = null;
					string strKey						= string.Empty;
					
					for( int i = 0; i < xmlNodeList.Count; i++ )
					{	
						xmlAttributeList	= xmlNodeList[i].Attributes;
						
						// 필수 
						strKey	= "index";
		                if( xmlAttributeList[strKey] == null || xmlAttributeList[strKey].Value == string.Empty )
						{
							continue;
						}   // end if 오류 
						
						// 로비 모션 데이타 생성 
						stLobbyMotion sLobbyMotion = new stLobbyMotion();
						
						// 인덱스
						strKey	= "index";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotion.iIndex				= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if		
						
						// 이름  
						strKey	= "name";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotion.strName				= xmlAttributeList[strKey].Value;
						}   // end if		

						// .. 딜레이 시간
						strKey	= "delayTime";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotion.fDelayTime				= float.Parse( xmlAttributeList[strKey].Value, CultureInfo.InvariantCulture );
						}   // end if
						
						// 시작 테이블  
						strKey	= "startTable";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotion.iStartTable				= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if						
						
						// 끝 테이블  
						strKey	= "endTable";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotion.iEndTable				= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if				
						
						// Duplicate indexes are logged and the first row is kept.
						if( m_dicLobbyMotion.ContainsKey( sLobbyMotion.iIndex ) == false )
						{
							m_dicLobbyMotion.Add( sLobbyMotion.iIndex, sLobbyMotion );
						}   // end if 
						else
						{
							CDefine.DebugLog( "m_dicLobbyMotion 중복키:" + sLobbyMotion.iIndex );
						}   // end else 
					}   // end for i
				}	break;   // 로비 모션
				case "A04lobbyMotionTable":	{
					XmlNodeList xmlNodeList		= rootNodeList[n].ChildNodes;		
		            XmlAttributeCollection xmlAttributeList = null;
					string strKey						= string.Empty;
					
					for( int i = 0; i < xmlNodeList.Count; i++ )
					{	
						xmlAttributeList	= xmlNodeList[i].Attributes;
						
						// 필수 
						strKey	= "index";
		                if( xmlAttributeList[strKey] == null || xmlAttributeList[strKey].Value == string.Empty )
						{
							continue;
						}   // end if 오류 
						
						// 로비 모션 테이블 데이타 생성 
						stLobbyMotionTable sLobbyMotionTable = new stLobbyMotionTable();
						
						// 인덱스
						strKey	= "index";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotionTable.iIndex			= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if		

						// 플레이 시간
						strKey	= "duration";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotionTable.fDuration			= float.Parse( xmlAttributeList[strKey].Value, CultureInfo.InvariantCulture );
						}   // end if				

						strKey	= "userMotion";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotionTable.iUserMotion		= int.Parse( xmlAttributeList[strKey].Value );
						}   // end if				

						strKey	= "subState";
						if( xmlAttributeList[strKey] != null && xmlAttributeList[strKey].Value != string.Empty )
						{
							sLobbyMotionTable.fSubState			= float.Parse( xmlAttributeList[strKey].Value, CultureInfo.InvariantCulture );
						}   // end if				
						
						if( m_dicLobbyMotionTable.ContainsKey( sLobbyMotionTable.iIndex ) == false )
						{
							m_dicLobbyMotionTable.Add( sLobbyMotionTable.iIndex, sLobbyMotionTable );
						}   // end if 
						else
						{
							CDefine.DebugLog( "m_dicLobbyMotionTable 중복키:" + sLobbyMotionTable.iIndex );
						}   // end else 						
					}   // end for i
				}	break;   // 로비 모션 테이블							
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
		// 캡쳐 
		if( m_bCapture == false 
			&& m_fCaptureTime != 0.0f 
			&& m_fCaptureTime < Time.time )
		{
			// 초기화 
			m_fCaptureTime				= 0.0f;
			// The capture flag stays true for exactly one Update and is cleared on the next. No
			// code shown here sets m_fCaptureTime.
			m_bCapture					= true;
		}   // end if 화면 캡쳐 시간일 때
		else if( m_bCapture == true )
		{
			m_bCapture		= false;
		}   // end if 화면 캡쳐 		
	}
	
	private	void LoadGameShader()
	{
		string					strKey							= string.Empty;
		// Loads Shader1, Shader2 and so on until one is missing. The loaded objects are not kept.
		strKey						= "Prefabs/Shader/Shader" + 1 ;
		byte					btIndex							= 1;
		while( ResourceSwitcher.Load( strKey ) != null )
		{
			strKey					= "Prefabs/Shader/Shader" + ( ++btIndex );
		} // end while 
	}
	
	/// <summary>
	/// 해당 유닛 애니 인덱스 리스트 
	/// </summary>
	public CAnimInfo GetAnimInfo( int iIndex )
	{
		if( m_dicAnimInfo.ContainsKey( iIndex ) == true )
		{
			return m_dicAnimInfo[iIndex];
		}   // end if 
		return null;
	}   // end GetAnimIndexList()
	
	/// <summary>
	/// 해당 유닛의 상태 값 여부 
	/// </summary>
	public bool CheckAnimState( int iIndex, CAnimatorController.e_State eState )
	{
		if( m_dicAnimInfo.ContainsKey( iIndex ) == true )
		{
			if( m_dicAnimInfo[iIndex].dicAnimIndex.ContainsKey( eState ) == true
				&& m_dicAnimInfo[iIndex].dicAnimIndex[eState].Keys.Count > 0 )
			{
				return true;
			}   // end if 
		}   // end if 
		return false;
	}   // end CheckAnimState
	
	
	
	
	/// <summary>
	/// 앱을 재생할 때의 스크린샷 찍기
	/// </summary>
	private System.Collections.IEnumerator CaptureS2()
	{
        // We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();
		
        // Create a texture the size of the screen, ARGB32 format
        if( m_texCapture != null )
		{
			// Texture2D is a native object, so the old one has to be destroyed explicitly.
			MonoBehaviour.Destroy( m_texCapture );
		}   // end if 
		
        int width 				= Screen.width;
        int height 				= Screen.height;
        // Without mipmaps, so ReadPixels fills the single level that is encoded.
        m_texCapture 			= new Texture2D( width, height, TextureFormat.ARGB32, false );
        // Read screen contents into the texture
		m_texCapture.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
		m_texCapture.Apply();
		
		// Encode texture into PNG
		string	strFile			= "s" + DateTime.Now.Year.ToString() + "" + DateTime.Now.Month.ToString() + "" + DateTime.Now.Hour.ToString() + "" + DateTime.Now.Minute.ToString() + "" + DateTime.Now.Second.ToString() +  ".png";	
		string	strPath			= string.Empty;
		strPath	= CSingleton<CFileControl>.Instance.GetAndroidFilePath();
		
		byte[]	data 			= m_texCapture.EncodeToPNG();
		System.IO.File.WriteAllBytes( strPath + "/" + strFile, data );
		m_lstScreenshot.Add( strPath + "/" + strFile );
		
		// UI 팝업 open
		pUI.PopupScreenShot();
	}
		
		
	/// <summary>
	/// 스크린샷
	/// </summary>
	private void CaptureS()
	{
		pUI.StartCoroutine( TakeScreenShot() );
	}
	
	/// <summary>
	/// 화면 캡처
	/// </summary>
	private IEnumerator TakeScreenShot() 
	{
        // Capturing one frame later lets the UI that triggered it finish first.
        yield return new WaitForSeconds( 0.0f );
		
		// Encode texture into PNG
		string	strFile			= "s" + DateTime.Now.Year.ToString() + "" + DateTime.Now.Month.ToString() + "" + DateTime.Now.Hour.ToString() + "" + DateTime.Now.Minute.ToString() + "" + DateTime.Now.Second.ToString() +  ".png";	
		string	strPath			= string.Empty;
		strPath						= Application.persistentDataPath;
		// Capture writes the file asynchronously, so the popup polls for it below.
		Application.CaptureScreenshot( strFile );
		
		m_lstScreenshot.Add( strPath + "/" + strFile );
		pUI.StartCoroutine( GoPopupScreenShot() );
	}
	
	/// <summary>
	/// 테스트코드 ( 꼭 찍은 후에 UI 창을 올려야 하므로 조금의 외부충격 )
	/// </summary>
	private System.Collections.IEnumerator GoPopupScreenShot()
	{
        // Polls every frame until the file exists or becomes readable, with no retry limit.
        yield return new WaitForSeconds( 0.0f );
		CLanguageControl	pLangControl			= ( CLanguageControl )CSingleton<CClient>.Instance.Control( EControlID.CI_LANG_CONTROL );
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( pLangControl.GetText( 10006045 ), pLangControl.pUI );

		if( File.Exists( m_lstScreenshot[m_lstScreenshot.Count - 1] ) == false )
		{
			// 내부충격
			pUI.StartCoroutine( GoPopupScreenShot() );
			yield break;
		}   // end if 
		
		if( m_texCapture != null )
		{
			MonoBehaviour.Destroy( m_texCapture );
		}   // end if 
		// 스크린 캡쳐할 사이즈 결정			
		m_texCapture 				= new Texture2D( Screen.width, Screen.height, TextureFormat.ARGB32, false );  
		
		FileStream						fs					= null;
		try
		{
			fs						= File.OpenRead( m_lstScreenshot[m_lstScreenshot.Count - 1] );			
		}
		catch( Exception ex )
		{
			CDefine.DebugLog( ex.Message );		
			// 내부충격
			pUI.StartCoroutine( GoPopupScreenShot() );
			yield break;
		}
		// A stream that fails to read is never closed.
		byte[]						bt					= new byte[fs.Length];
		try
		{
			fs.Read( bt, 0, ( int )fs.Length );
		}
		catch( Exception ex )
		{
			CDefine.DebugLog( ex.Message );		
			// 내부충격
			pUI.StartCoroutine( GoPopupScreenShot() );
			yield break;
		}		
		m_texCapture.LoadImage( bt );
		m_texCapture.Apply();
		
		// 스트림 시스템 닫기 
		fs.Close();
			
		// UI 팝업 open 
		pUI.PopupScreenShot();		
	}   // end function GoPopupScreenShot
	
	/// <summary>
	/// 캡처 
	/// </summary>
	public void Screenshot( float fDelay )
	{
		// TakeScreenShot 버전은 갤럭시 S3 포함 연결한  安 폰에서 "디렉토리 부족" 발생!
		pUI.StartCoroutine( CaptureS2() );
	}
	
	/// <summary>
	/// 스크린샷 목록 비나?
	/// </summary>
	public bool EmptyScreenshot()
	{
		if( m_lstScreenshot.Count == 0 )
		{
			return true;
		}   // end if 
		return false;
	}   // end function EmptyScreenshot
	
	/// <summary>
	/// 스크린샷 불러오기
	/// </summary>
	public string GetScreenshotPath()
	{
		if( EmptyScreenshot() ) return null;
		return m_lstScreenshot[m_lstScreenshot.Count - 1];	// 최신 스크린샷
	}   // end function GetScreenshot
	
	/// <summary>
	/// 스크린샷 불러오기
	/// </summary>
	public Texture2D GetScreenshot()
	{
		return m_texCapture;
	}   // end function GetScreenshot
	
	/// <summary>
	/// 스크리샷 목록
	/// </summary>
	public List<string> lstScreenshot
	{
		get{ return m_lstScreenshot; }
		set{ m_lstScreenshot = value; }
	}	
	
	/// <summary>
	/// 문자를 애니 ID로 변경
	/// </summary>
	public CAnimatorController.e_State GetAnimAtString( string strMotion )
	{
		foreach( CAnimatorController.e_State eState in m_dicAnimMotion.Keys )
		{
			for( int n = 0; n < m_dicAnimMotion[eState].lstMotion.Count; n++ )
			{
				// Substring match, so a short name can match a longer motion name; the state order
				// is whatever order the dictionary gives.
				if( m_dicAnimMotion[eState].lstMotion[n].Contains( strMotion ) == true )
				{
					return eState;
				}   // end if 첫부분 
			}   // end for n
		}   // end foreach 
		// An unknown name falls back to Idle.
		return CAnimatorController.e_State.Idle;
	}   // end function GetAnimAtString
	
	/// <summary>
	/// 상태 Motion 제공
	/// </summary>
	public Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion> GetDicAnimMotion()
	{
		return m_dicAnimMotion;
	}   // end function GetDicAnimMotion
	
	/// <summary>
	/// 로비 애니 초기화 
	/// </summary>
	public void ResetLobbyMotion()
	{ 
		m_fTotalLobbyMotionTime		= 0.0f;			// 전체 애니메이션 시간	
		m_iProgressLobbyMotion		= 0;			// 진행 상황 
		m_fStartTimeLobbyMotion		= 0.0f;			// 시작시간 
	}
	
	/// <summary>
	/// 로비 모션 관련 인덱스 값 갱신 
	/// </summary>
	public void UpdateLobbyMotion( ref int iMotion, ref float fSubState )
	{
		m_fTotalLobbyMotionTime		+= Time.deltaTime;				// 전체 애니메이션 시간		
		// Progress 0 means no sequence is active; the random pick below then starts one.
		if( m_dicLobbyMotionTable.ContainsKey( m_iProgressLobbyMotion ) == true )
		{
			stLobbyMotionTable		sLobbyMotionTable		= m_dicLobbyMotionTable[m_iProgressLobbyMotion];
							
			//		시작시간			현재시간
			//	-----------------|--------------|-----> 한바퀴
			//	지속시간					
			if( m_fTotalLobbyMotionTime >= m_fStartTimeLobbyMotion + sLobbyMotionTable.fDuration )
			{
				// 재생시간만큼 소모되었을 때 
				m_fStartTimeLobbyMotion		= m_fTotalLobbyMotionTime;			// 남은 시간 초기화
				m_iProgressLobbyMotion++;			// 다음 진행으로 넘기기
				
				// 아직 테이블이 남아 있을 경우 
				if( m_sLobbyMotion.iEndTable >= m_iProgressLobbyMotion )
				{
					// 다음 테이블로 값을 변경하기
					stLobbyMotionTable		sLobbyMotionTable2	= m_dicLobbyMotionTable[m_iProgressLobbyMotion];		// 현재 테이블 	
					iMotion							= sLobbyMotionTable2.iUserMotion;				// 모션 인덱스 
					fSubState						= sLobbyMotionTable2.fSubState;					// 서브 상태 
				}   // end if 
			}   // end if 
		}   // end if 			
		
		// 로비 테이블이 없거나 마지막에 도달 했을 경우 
		if( m_iProgressLobbyMotion == 0 
			|| m_sLobbyMotion.iEndTable < m_iProgressLobbyMotion )
		{
			// 테이블 재계산 
			int iIndex			= CDefine.randSeed.Next( 0, m_dicLobbyMotion.Count ) + 1;
			if( m_dicLobbyMotion.ContainsKey( iIndex ) == true )
			{
				// 로비 모션
				m_sLobbyMotion					= m_dicLobbyMotion[iIndex];				// 현재 로비 모션 
				// The start time is not reset here, so the first row's duration is measured from
				// the previous switch.
				m_iProgressLobbyMotion			= m_sLobbyMotion.iStartTable;			// 현재 테이블 
				stLobbyMotionTable		sLobbyMotionTable2	= m_dicLobbyMotionTable[m_iProgressLobbyMotion];		// 현재 테이블 	
				iMotion							= sLobbyMotionTable2.iUserMotion;				// 모션 인덱스 
				fSubState						= sLobbyMotionTable2.fSubState;					// 서브 상태 
			}   // end if 
		}   // end if 			
	}   // end function UpdateLobbyMotion
}   // end class CVisualControl
