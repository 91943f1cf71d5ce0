using System.IO;
using System.Xml;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 리소스 스위처
public static class ResourceSwitcher
{
	//-----------------------------------
	// 변수
	//-----------------------------------
	// 기본적으로 서버 설정 값이 로드된 값이 입력되었는지를 체크하는 변수... 이 값이 true 여야지만 서버에 접속이 가능하다.
	public static 	bool								m_bLoadDefaultSetting = true;

	// 생성된 프리팹 개체들을 보관한다. 같은 것들은 업데이트할 필요가 없기 때문에 최적화를 위해 보관한다.
	private static Dictionary<string, Object>			m_dicResourceFactory = new Dictionary<string, Object>();
	
	// 지정된 날짜대로 패치 리셋 상태를 로드한다. (for member 패치)
	public static 	string								m_strResetPatchTime = string.Empty;
	// VersionPath.xml 정보로 유추한 소스 파일의 버전
	private static 	int									m_iVersion;
	// VersionPath.xml 정보로 유추한 버전
	private static Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>>	m_dicUpdateInfo = new Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>>();
	
	// 이전 업데이트 버전
	private static int									m_iPrevVersion;
	// 이전 업데이트 버전의 정보를 보관한다.. 현재 버전과의 정보가 다른 것은 무조건 다운로드
	private static Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>>	m_dicPrevUpdateInfo = new Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>>();
	
	// 각종 어셋 번들으들 보관한다.
	private static Dictionary<string, AssetBundle>		m_dicAssetBundle = new Dictionary<string, AssetBundle>();
	
	// 버전 파일에 대한 로드를 완료했는지 체크..
	private static bool									m_bVersionComplete;
	// 다운로드를 완료했는지 체크...
	private static bool									m_bDownloadComplete;
	// 필요한 에셋번들을 받았는지 체크
	private static bool									m_bDownLoadAssetBundleOnceOnce;

	// 다운로드 진행상태를 체크하는 문자열
	private static string								m_strProgress = string.Empty;

	// 체크하는 파일의 명
	private static	string								m_strChekFileName = string.Empty;
	// 현재 파일의 체크 퍼센트
	private static	float								m_fChekProgress;
	// 총 파일을 체크한 퍼센트
	private static	float								m_fChekTotalProgress;

	// 버전을 체크하는 과정에서 서버에 접속할때마다 사용하는 주소를 변경한다.(Patch, Chating)
	private static string								m_strAddress = string.Empty;
	// 버전 체크하는데 실패했는지 체크한다.
	private static	bool								m_bVersionFailed;
	// 리소스 패치하는데 실패했는지 체크한다.
	private static	bool								m_bPatchFailed;
	
	// 현재 버전 이름... (1.0.0)
	private static string								CURRENT_VERSION_NAME = "1.0";
	// 현재 버전 코드
	private static string								CURRENT_VERSION_CODE = "0";
	// 현재 번들 아이디(패키지 명)
	private static string								PACKAGE_NAME = string.Empty;

	// 이전 버전 정보... (삭제되지 않도록 시도...)
	private static	string								PREV_PATCH_PATH_XML = string.Empty;
	// 버전 정보 경로 및 명칭
	private static	string								PATCH_PATH_XML = string.Empty;
	// 리소스 경로
	public static 	string								RESOURCE_PATH = string.Empty;
	// 스트리밍 어셋 경로
	public static 	string								STREAMING_ASSETS_PATH = string.Empty;
	// 기본 엑세스 서버 정보.... <서버의 종류, [주소, 포트, 추가 정보]>
	private static Dictionary<string, DefaultSetting>	m_dicDefaultAccessServer = new Dictionary<string, DefaultSetting>();
	private static string								m_strFileName = "VersionPath.xml";
	// 리소스를 로드하는 방식
	private static eMode 								m_eResourceMode = eMode.eResources;
	// 캐싱을 수행할 것인지 정의해놓은 상태
	public static e_Cashing								m_eCashing = e_Cashing.none;

	//-----------------------------------
	// 구조체
	//-----------------------------------
	// 업데이트 정보를 담기 위한 구조체
	public struct stUpdateInfo
	{
		// 파일 구분 정보
		public enum e_Type
		{
			patch	= 0,
			scene,
			xml,
			file,

			max
		}
		// 업데이트가 되는 대상의 종류
		public e_Type				eType;
		// 업데이트가 되는 대상의 버전
		public int					iBuildVersion;
		
		// 업데이트가 되는 대상의 버전
		public int					iVersion;
		// 업데이트가 되는 대상의 키
		public string				strKey;
		// 업데이트가 되는 대상의 파일 명 (서버 및 로컬의 경로상 파일)
		public string				strFileName;
		// 업데이트가 되는 파일의 용량
		public long					lFileSize;

		// 업데이트가 되는 서버에서의 파일명
		public string				strAddressName;
		// 업데이트가 되는 서버에서의 파일 용량
		public long					lAddressSize;
		
		// 로컬에 저장할때의 파일명
		public string				strCompleteName;
		// 로컬에 저장할때의 파일 용량
		public long					lCompleteSize;

		// 마지막에 수정된 시간... (디버그 모드에서 출력하기 위해 정보를 보관한다.)
		public string				strLastWriteTime;

		// 캐싱 정보
		public e_Cashing			eCashing;
	}

	//-----------------------------------
	// Enum 구조체
	//-----------------------------------
	public enum eMode
	{
		eResources 			= 0,
		eAssetbundle		= 1,
	}
	
	public enum e_Cashing
	{
		none			= 0,
		cashing,
	}

	//-----------------------------------
	// 클래스
	//-----------------------------------
	public class DefaultSetting
	{
		public string		url				= string.Empty;	// URL의 명칭
		public ushort		port			= 0;			// 포트번호 
		public string		addInfo_1		= string.Empty;	// 추가 되는 정보 1 (몬스터 서버의 패치주소 자동, 수동으로 요구됨)
		public string		addInfo_2		= string.Empty;	// 추가 되는 정보 2 (위와 동일)
	}
	
	//================================================================================
	// 기본적인 로직 부분
	//================================================================================
	// 초기화... 런타임 플랫폼 정보에 따라 세팅이 되어진다.
	public static void Init()
	{
		// 맥에 의존되는 정보를 업로드 가능 플랫폼에 적용한다...
		switch(Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			m_eResourceMode = eMode.eResources;
			break;
		case RuntimePlatform.IPhonePlayer:
			m_eResourceMode = eMode.eResources;
			break;
		case RuntimePlatform.Android:
			m_eResourceMode = eMode.eResources;
			break;
		}

		PathSettingOfVersionPathXML();
	}

	
	
	// RuntimePlatform에 맞게 PATH를 정의하게 됩니다.
	private static void PathSettingOfVersionPathXML()
	{
		switch(m_eResourceMode)
		{
		case eMode.eResources:
			STREAMING_ASSETS_PATH	= Application.streamingAssetsPath + @"/";
			break;
			
		case eMode.eAssetbundle:
			switch(Application.platform)
			{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				PREV_PATCH_PATH_XML		= Application.dataPath + @"/AssetBundle Pack/prev_" + m_strFileName;
				PATCH_PATH_XML			= Application.dataPath + @"/AssetBundle Pack/" + m_strFileName;
				RESOURCE_PATH			= Application.dataPath + @"/AssetBundle Pack/";
				STREAMING_ASSETS_PATH	= Application.streamingAssetsPath + @"/";
				m_strAddress			= @"http://192.168.10.39";
				break;
			default:
				PREV_PATCH_PATH_XML		= CSingleton<CFileControl>.Instance.GetAndroidFilePath() + @"/prev_" + m_strFileName;
				PATCH_PATH_XML			= CSingleton<CFileControl>.Instance.GetAndroidFilePath() + @"/" + m_strFileName;
				RESOURCE_PATH			= CSingleton<CFileControl>.Instance.GetAndroidFilePath() + @"/";
				STREAMING_ASSETS_PATH	= Application.streamingAssetsPath + @"/";
				m_strAddress			= @"http://192.168.10.39";
				break;
			}
			break;
		}
	}

	//================================================================================
	// 리소스 로드 부분
	//================================================================================
	// 리소스 경로에 있는 파일을 로드하는 함수.... (pathGetFile : Resource 경로, systemTypeInstance : 파일의 종류)
	// 확장자는 입력해선 제대로 된 파일을 로드할 수 없다.
	public static Object Load(string pathGetFile)
	{
		return Load(pathGetFile, typeof(GameObject));
	}
	public static Object Load(string pathGetFile, System.Type systemTypeInstance)
	{
		// 만약 요청한 경로 자체가 null 인 경우..
		if(pathGetFile == null)
			return null;
		// 만약 요청한 경로가 문자열 자체가 없는 경우...
		if(pathGetFile == string.Empty)
			return null;

		// 리턴할 오브젝트의 핸들...
		Object retObject = null;
		
		// 만약 지정된 파일이 존재하는 경우...
		if(m_dicResourceFactory.ContainsKey(pathGetFile))
		{
			// 이전에 로드된 파일을 재활용한다.
			retObject = m_dicResourceFactory[pathGetFile];
		}
		else
		{
			// 현재 로드된 파일이 Shader 인 경우..
			if(systemTypeInstance == typeof(Shader))
			{
				// Shader 클래스의 로드된 개체를 가져온다.
				retObject = Shader.Find(pathGetFile);
			}
			else
			{
				// 리소스의 파일 방식에 따라...
				switch(m_eResourceMode)
				{
				case eMode.eResources:
					// 리소스 클래스를 통하여 어셋 번들의 정보를 가져온다.
					retObject = Resources.Load(pathGetFile, systemTypeInstance);
					break;
					
				case eMode.eAssetbundle:
					// Assetbundle 에서 로드 가능한지를 체크하고 로드한다.
					if(LoadAssetBundlePass(pathGetFile))
					{
						// 프리팹의 어셋 번들 키를 얻는다.
						string checkIdString = CheckPrefabInvalid(pathGetFile);
						// 파일명 + 확장자를 얻는다...
						string fileNameWithExtension = Path.GetFileName(pathGetFile);
						
						// 만약 어셋 번들에 지정된 경로가 존재하는 경우...
						if(m_dicAssetBundle.ContainsKey(checkIdString))
						{
							AssetBundle obj = m_dicAssetBundle[checkIdString];
							retObject = obj.Load(fileNameWithExtension, systemTypeInstance);
						}
					}
					else
					{
						retObject = Resources.Load(pathGetFile, systemTypeInstance);
					}
					
					break;
				}
			}
		
			// 로드한 파일을 등록한다...
			if(retObject != null)
				m_dicResourceFactory.Add(pathGetFile, retObject);
		}

		return retObject;
	}

	// AssetBundle에서 로드가 가능한지를 체크한다.
	private static bool LoadAssetBundlePass(string pathGetFile)
	{
		// 특정 경로에 해당하는지 체크한다.
		if(pathGetFile.Contains(@"Prefabs/zSound"))
			return true;

		return false;
	}

	// 리소스 팩토리를 번들을 클리어해줍니다... (리소스의 경우...)
	public static void ClearResourceFactory()
	{
		List<string> removeList = new List<string>();

		foreach(string key in m_dicResourceFactory.Keys)
		{
			removeList.Add(key);
		}

		for(int i=0; i<removeList.Count; ++i)
		{
			m_dicResourceFactory[removeList[i]] = null;
			m_dicResourceFactory.Remove(removeList[i]);
		}

		m_dicResourceFactory.Clear();
		removeList.Clear();
		removeList = null;
	}

	// 지정된 경로 및 이름으로 리소스를 로드하는 함수.... (systemTypeInstance : 특정 파일의 리턴 종류)
	public static Object Load(string path, string getFile, System.Type systemTypeInstance)
	{
		path		= path.TrimEnd(new char[]{'/'});
		path		= path.TrimStart(new char[]{'/'});
		return Load(path + "/" + getFile, systemTypeInstance);
	}

	// 어셋 번들을 지우는 함수
	public static void Unload(string path, bool bAllObjects)
	{
		if(m_dicAssetBundle.ContainsKey(path))
		{
			AssetBundle bundle = m_dicAssetBundle[path];
			bundle.Unload(bAllObjects);
			m_dicAssetBundle.Remove(path);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}

	// 어셋 번들 중에 지정된 어셋 번들을 지우는 함수
	public static void UnloadTarget(string strScene, bool bAllObjects)
	{
		List<string> removeList = new List<string>();

		foreach(string key in m_dicAssetBundle.Keys)
		{
			if(m_dicAssetBundle.ContainsKey(key) && key.Contains(strScene))
			{
				removeList.Add(key);

				AssetBundle bundle = m_dicAssetBundle[key];
				bundle.Unload(bAllObjects);
				bundle = null;
			}
		}

		for(int i=0; i<removeList.Count; ++i)
			m_dicAssetBundle.Remove(removeList[i]);
		removeList.Clear();

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	// 모든 어셋 번들을 지우는 함수
	public static void UnloadAll(bool bAllObjects)
	{
		foreach(string path in m_dicAssetBundle.Keys)
		{
			if(m_dicAssetBundle.ContainsKey(path))
			{
				AssetBundle bundle = m_dicAssetBundle[path];
				bundle.Unload(bAllObjects);
				bundle = null;
			}
		}

		m_dicAssetBundle.Clear();

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	// 지정한 버전의 파일을 캐싱하기 위해 다운로드 하는 과정
	public static IEnumerator DownloadAndCacheVersion(string in_BundleURL, int in_version)
	{
		while(!Caching.ready)
			yield return null;
			
#if UNITY_EDITOR
		if(CDefine.m_bCashingAssetBundle)
		{
#endif
		
		// WWW로 다운로드할 것을 요구하면, 캐시에 존재하는 번들을 가져온다.(반드시 using을 선언하여 해제해주도록...)
		using (WWW www = WWW.LoadFromCacheOrDownload(in_BundleURL, in_version))
		{
			yield return www;
			
			if(www.error != null)
			{
			}
		}
		
#if UNITY_EDITOR
		}
#endif
	}
	
	// 캐싱된 에셋번들을 제거하기 위한 함수
	public static void ClearCacheAssetBundle()
	{
		Caching.CleanCache();
	}

	// 현재 캐싱된 에셋번들의 정보를 출력한다.
	public static void CurrentAssetBundleCachingInfo()
	{
		foreach(stUpdateInfo.e_Type eType in m_dicUpdateInfo.Keys)
		{
			if(eType == stUpdateInfo.e_Type.patch || eType == stUpdateInfo.e_Type.scene)
			{
				foreach(string keyString in m_dicUpdateInfo[eType].Keys)
				{
					stUpdateInfo sUpdateInfo = m_dicUpdateInfo[eType][keyString];
					if(sUpdateInfo.eCashing == e_Cashing.cashing)
					{
						// 목적 파일이 캐시 되었는지 체크한다.
						if(Caching.IsVersionCached(m_strAddress + @"/" + sUpdateInfo.strAddressName, sUpdateInfo.iVersion) == true)
						{
						}
					}
				}
			}
		}
	}

	public static void PrintAllAssetBundleInfo(string strPath)
	{
		if(m_dicAssetBundle.ContainsKey(strPath))
		{
			AssetBundle bundle = m_dicAssetBundle[strPath];
			Object[] objectOfAssetBundle = bundle.LoadAll();
			foreach(Object obj in objectOfAssetBundle)
			{
				if(obj.GetType() == typeof(GameObject))
				{
				}
			}
		}
		else
		{
		}
	}

	///-------------------------------------------------------------------------
	// 유니티 웹 플랫폼으로..접속하거나 결과가 나오지 않는 문제에 대비해 미리 기본 설정을 설정해놓는다.
	public static IEnumerator LoadDefaultSettingXML()
	{
		yield return new WaitForSeconds(0.0f);
		
		if(m_dicDefaultAccessServer.ContainsKey(@"patch") == false)
		{
			DefaultSetting das		= new DefaultSetting();
			das.url					= @"http://patch.example/mobile";
			das.port				= 0;
			das.addInfo_1			= @"0_patch_android";
			m_dicDefaultAccessServer.Add(@"patch", das);
		}
		if(m_dicDefaultAccessServer.ContainsKey(@"version") == false)
		{
			DefaultSetting das		= new DefaultSetting();
			das.url					= @"203.0.113.10";
			das.port				= 8003;
			das.addInfo_1			= string.Empty;
			m_dicDefaultAccessServer.Add(@"version", das);
		}
		if(m_dicDefaultAccessServer.ContainsKey(@"chat") == false)
		{
			DefaultSetting das		= new DefaultSetting();
			das.url					= @"127.0.0.1";
			das.port				= 8801;
			das.addInfo_1			= string.Empty;
			m_dicDefaultAccessServer.Add(@"chat", das);
		}
		
		m_bLoadDefaultSetting = true;
	}
	
	
	///-------------------------------------------------------------------------
	// VersionPath.xml 파일을 다운로드 하는 함수
	public static IEnumerator DownLoadVersionPathXML()
	{
		m_bVersionFailed = false;
		
		// 업데이트 정보 리스트를 할당하고 갯수를 정의한다.
		m_dicUpdateInfo.Clear();
		for(int i=0; i<(int)stUpdateInfo.e_Type.max; ++i)
			m_dicUpdateInfo.Add((stUpdateInfo.e_Type)i, new Dictionary<string, stUpdateInfo>());
		
		// xml 문서의 타겟 파일명을 받기위해 필요한 것들...
		string	strFilePath			= STREAMING_ASSETS_PATH + "VersionPath.lkt";
		string	strFile				= Path.GetFileNameWithoutExtension(strFilePath);
		
		// 문서 정보
		XmlDocument		Xmldoc		= new System.Xml.XmlDocument();
		Xmldoc.XmlResolver			= null;
		// WWW 101 error를 해결하기 위해 윈도우 플레이어(or 맥 플레이어)는 따로 데이터 타입에 맞게 처리한다.
		if(Application.platform == RuntimePlatform.Android)
		{
			// URL에서 확인받을 리소스 요청...
			using(WWW wwwUrl	= new WWW(strFilePath))
			{
				// 웹 페이지에서 대기하고, 처리되면 넘어간다.
				yield return wwwUrl;
				// 웹 접속에 문제가 있는경우, 프로세스 종료
				if(wwwUrl.error != null)
				{
					m_bVersionFailed = true;
					yield break;					// 패치 서버에 접속하지 못했습니다.
				}
				
				// 메모리에서 처리
				Stream		stream	= new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "ENCRYPTION_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
				// xml 파일을 로드한다...
				Xmldoc.Load(stream);
			}
		}
		else
		{
			Stream			stream		= new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "ENCRYPTION_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
			Xmldoc.Load(stream);
		}

		// 버전 및 패치 정보를 로드한다...
		LoadVersionPath(Xmldoc, ref m_strResetPatchTime, ref m_iVersion, ref m_dicUpdateInfo);
		
		// 버전 정보 로드가 완료됨을 체크한다.
		m_bVersionComplete	= true;
	}
	
	public static void LoadVersionPath(XmlDocument Xmldoc, ref string strResetPatchTime, ref int iVersion, ref Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>> dicUpdateInfo)
	{
		XmlElement 		roots 			= Xmldoc.DocumentElement;
		XmlNodeList 	rootChildNodes 	= roots.ChildNodes;
		
		for(int i=0; i<rootChildNodes.Count; ++i)
		{
			switch(rootChildNodes[i].Name)
			{
			case @"version":
				
				XmlAttributeCollection aAtt		= null;
				string keyString				= string.Empty;
				aAtt							= rootChildNodes[i].Attributes;
				keyString						= @"version";
				if(aAtt[keyString] == null || aAtt[keyString].Value == string.Empty)
					break;
				
				// 버전 정보
				keyString						= @"version";
				if(aAtt[keyString] != null && aAtt[keyString].Value != string.Empty)
					iVersion	= int.Parse(aAtt[keyString].Value);
				// 패치 리셋 정보의 시간
				keyString						= @"ResetPatchTime";
				if(aAtt[keyString] != null && aAtt[keyString].Value != string.Empty)
					strResetPatchTime				= aAtt[keyString].Value;
			
				break;
				
			case @"patch":
			case @"scene":
			case @"xml":
			case @"file":
				
				XmlNodeList nlSettings	= rootChildNodes[i].ChildNodes;
				
				XmlAttributeCollection aAtts	= null;
				string keyOfAatt				= string.Empty;
				
				// Go through all the settings in the database...
				for(int j=0; j<nlSettings.Count; ++j)
				{
					aAtts		= nlSettings[j].Attributes;	
					keyOfAatt	= @"version";
					
					if(aAtts[keyOfAatt] == null || aAtts[keyOfAatt].Value == string.Empty)
						continue;
					
					stUpdateInfo sUpdateInfo;
					sUpdateInfo						= new stUpdateInfo();
					sUpdateInfo.strKey				= string.Empty;
					sUpdateInfo.strFileName			= string.Empty;
					sUpdateInfo.strAddressName		= string.Empty;
					sUpdateInfo.strCompleteName		= string.Empty;
					sUpdateInfo.strLastWriteTime	= string.Empty;
					
					// 빌드버전 정보
					keyOfAatt						= @"buildVersion";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.iBuildVersion	= int.Parse(aAtts[keyOfAatt].Value);
					
					// 버전 정보
					keyOfAatt						= @"version";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.iVersion		= int.Parse(aAtts[keyOfAatt].Value);
					// 키 정보
					keyOfAatt						= @"key";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.strKey			= aAtts[keyOfAatt].Value;
					// 파일명 정보
					keyOfAatt						= @"fileName";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.strFileName		= aAtts[keyOfAatt].Value;
					// 파일용량 정보
					keyOfAatt						= @"fileSize";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.lFileSize		= long.Parse(aAtts[keyOfAatt].Value);
					
					// 주소 정보
					keyOfAatt						= @"addressName";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.strAddressName	= aAtts[keyOfAatt].Value;
					// 주소 용량 정보
					keyOfAatt						= @"addressSize";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.lAddressSize	= long.Parse(aAtts[keyOfAatt].Value);
					
					// 완료 명 정보
					keyOfAatt						= @"completeName";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.strCompleteName	= aAtts[keyOfAatt].Value;
					// 완료 용량 정보
					keyOfAatt						= @"completeSize";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.lCompleteSize	= long.Parse(aAtts[keyOfAatt].Value);
					
					// 최종으로 수정된 구간
					keyOfAatt						= @"time";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.strLastWriteTime= aAtts[keyOfAatt].Value;
					
					// 캐싱 정보
					keyOfAatt						= @"cashing";
					if(aAtts[keyOfAatt] != null && aAtts[keyOfAatt].Value != string.Empty)
						sUpdateInfo.eCashing		= (e_Cashing)byte.Parse(aAtts[keyOfAatt].Value);
					
					// 업로드 종류
					sUpdateInfo.eType				= stUpdateInfo.e_Type.patch;
					switch(rootChildNodes[i].Name)
					{
					case @"patch":
						sUpdateInfo.eType	= stUpdateInfo.e_Type.patch;
						break;
					case @"scene":
						sUpdateInfo.eType	= stUpdateInfo.e_Type.scene;
						break;
					case @"xml":
						sUpdateInfo.eType	= stUpdateInfo.e_Type.xml;
						break;
					case @"file":
						sUpdateInfo.eType	= stUpdateInfo.e_Type.file;
						break;
					default:
						break;
					}

					// 업데이트 할 정보를 등록한다.
					dicUpdateInfo[sUpdateInfo.eType].Add(sUpdateInfo.strKey, sUpdateInfo);
				}
				
				break;
				
			default:
				break;
			}
		}

		// 문서 정보를 클리어한다...
		Xmldoc.RemoveAll();
		Xmldoc = null;
	}
	
	// 이전 버전의 정보를 토대로 현재 받아야 할 대상을 선정하기 위해 파일을 체크해준다
	private static bool CheckThisFileDownload(stUpdateInfo sUpdateInfo)
	{
		// 캐싱대상의 경우, 이미 다운로드 받은 것...이라는 가정하에 진행...
		if(sUpdateInfo.eCashing == e_Cashing.cashing)
			return true;
		
		// 옵션 컨트롤을 이용하여 버전 정보를 체크한다...
		COptionControl	optionControl	= (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		// 저장된 버전 정보가 다른경우(버전 업데이트가 된 상황이라 간주하고 처리)
		if(optionControl.strSavedGoogleAssetBundleVersionCode != GetCurrentVersionCode())
		{
			return true;
		}
		
		// 로컬 디바이스안에 있는 경우...
		FileInfo	fileInfo			= new FileInfo(RESOURCE_PATH + sUpdateInfo.strCompleteName);
		if(fileInfo.Exists == false)
			// 만약 파일이 존재하지 않는 경우, 다운로드 요청...
			return true;
		
		// 서버에서 받아오는 컴플리트 파일의 용량이 현재 다운받은 파일의 용량과 다른 경우...
		if(sUpdateInfo.lCompleteSize != fileInfo.Length)
			return true;
		
		// 로컬 디바이스 안에 있지만, 버전이 다른 경우(로컬 디바이스의 파일은 로드한 후엔 무조건 지운다.)
		if(m_dicPrevUpdateInfo.ContainsKey(sUpdateInfo.eType))
			if(m_dicPrevUpdateInfo[sUpdateInfo.eType].ContainsKey(sUpdateInfo.strKey))
				if(m_dicPrevUpdateInfo[sUpdateInfo.eType][sUpdateInfo.strKey].iVersion != sUpdateInfo.iVersion)
					return true;
		
		// 다운로드 요청이 불필요하다..
		return false;
	}
	
	///-------------------------------------------------------------------------
	// 패치정보에 의하여 지정된 파일을 다운받는 함수...(버전정보)
	public static IEnumerator DownloadPatch()
	{
		m_bPatchFailed		= false;
		
		// 다운로드전에 현재 캐싱된 파일정보를 체크하여 불필요한 다운로드를 방지한다.
		CurrentAssetBundleCachingInfo();
		while(!Caching.ready)
			yield return null;
		
		// 다운로드를 체크할 카운팅
		int					iCheckCount			= 0;
		// 다운로드을 체크할 총 카운팅
		int					iCheckTotalCount	= 0;
		// 현재 다운로드가 완료된 파일의 용량
		long				lDownLoadSize		= 0;
		// 총 다운로드 총 파일의 용량
		long				lDownLoadTotalSize	= 0;
		
		// 카운팅을 측정한다...
		if(m_dicUpdateInfo.ContainsKey(stUpdateInfo.e_Type.patch))
			iCheckTotalCount	+= m_dicUpdateInfo[stUpdateInfo.e_Type.patch].Count;
		if(m_dicUpdateInfo.ContainsKey(stUpdateInfo.e_Type.scene))
			iCheckTotalCount	+= m_dicUpdateInfo[stUpdateInfo.e_Type.scene].Count;

		// 언어 데이터 정보를 얻는다.
		CLanguageControl		pLangControl		= (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

		List<stUpdateInfo>		lstDownloadFile		= new List<stUpdateInfo>();
		// 다운로드할 정보를 모두 재구성한다.
		foreach(stUpdateInfo.e_Type eType in m_dicUpdateInfo.Keys)
		{
			if(eType == stUpdateInfo.e_Type.file)
				continue;

			// 정보를 모두 체크한다.
			foreach(string keyString in m_dicUpdateInfo[eType].Keys)
			{
				++iCheckCount;
				m_fChekTotalProgress	= iCheckCount / (float)iCheckTotalCount;
				m_strProgress			= pLangControl.GetText(10000001) + "(" + CDefine.FloorPoint(m_fChekTotalProgress* 100, 0) + "%)";
				
				stUpdateInfo sUpdateInfo = m_dicUpdateInfo[eType][keyString];
				// 다운로드가 필요 없는 경우...
				if(CheckThisFileDownload(sUpdateInfo) == false)
					continue;
				
				// 다운 받아야 하는 전체 크기를 계산한다.
				lDownLoadTotalSize		+= sUpdateInfo.lAddressSize;
				// 다운로드 목록에 현재 파일을 추가한다.
				lstDownloadFile.Add(sUpdateInfo);
			}
		}

		// 현재 측정된 파일에 대해 정보를 체크한 후 다운로드 프로세스 진행...
		foreach(stUpdateInfo sUpdateInfo in lstDownloadFile)
		{
			m_strProgress		= pLangControl.GetText(10000001) + "(" + CDefine.FloorPoint(m_fChekTotalProgress* 100, 0) + "%)";
			// 다운로드한 파일의 크기를 계산한다...
			lDownLoadSize	+= sUpdateInfo.lAddressSize;
			m_fChekTotalProgress	= lDownLoadSize / (float)lDownLoadTotalSize;
			
			string strAddressFileName		= Path.GetFileName(sUpdateInfo.strAddressName);
			string strDirectoryName			= Path.GetDirectoryName(sUpdateInfo.strFileName) + @"/";
			string strFileName				= Path.GetFileName(sUpdateInfo.strFileName);

			m_strChekFileName				= sUpdateInfo.strAddressName;
			// 캐싱 사용 체크
			if(sUpdateInfo.eCashing == e_Cashing.none)
			{
				// 파일을 다이렉트로 다운로드한다.
				using(WWW wwwUrl = new WWW(m_strAddress + @"/" + sUpdateInfo.strAddressName))
				{
					while(!wwwUrl.isDone)
					{
						yield return null;
						m_fChekProgress		= wwwUrl.progress;
						m_strProgress		= pLangControl.GetText(10000001) + "(" + CDefine.FloorPoint(m_fChekProgress* 100, 0) + "%)";
					}
					
					if(wwwUrl.error != null)
					{
						m_bPatchFailed	= true;
					}
					else if(!IsInsideResourcePath(strDirectoryName) || !IsInsideResourcePath(sUpdateInfo.strAddressName))
					{
						m_bPatchFailed	= true;
					}
					else
					{
						if(!Directory.Exists(RESOURCE_PATH + strDirectoryName))
							Directory.CreateDirectory(RESOURCE_PATH + strDirectoryName);
						
						File.WriteAllBytes(RESOURCE_PATH + sUpdateInfo.strAddressName, wwwUrl.bytes);
					}
				}
			}
			else
			{
				// 캐시에 저장되어 있는 파일을 가져오거나 캐싱을 한다.
				using(WWW wwwUrl = WWW.LoadFromCacheOrDownload(m_strAddress + @"/" + sUpdateInfo.strAddressName, sUpdateInfo.iVersion))
				{
					while(!wwwUrl.isDone)
					{
						yield return null;
						m_fChekProgress		= wwwUrl.progress;
					}
					
					if(wwwUrl.error != null)
					{
						m_bPatchFailed	= true;
					}
					else
					{
						AddAssetBundle(sUpdateInfo, wwwUrl.assetBundle);
					}
				}
			}
		}
		
		m_bDownloadComplete		= true;
		
		// 현재 버전의 정보를 저장한다...
		COptionControl			pOptionControl		= (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		pOptionControl.strSavedGoogleAssetBundleVersionCode	= GetCurrentVersionCode();
		CSingleton<CFileControl>.Instance.SaveAccount();
	}
	
	// 지정된 씬에대해 인벨리드를 체크... 해주지 않은경우, 모두 체크한다. 즉 5번째로 가는 등의 버튼으로 넘어간 경우엔 이 함수로 처리된다.
	public static void CheckSceneInvalid(string strScene)
	{
		if(!m_dicUpdateInfo.ContainsKey(stUpdateInfo.e_Type.scene))
			return;
		
		// AssetBundle이 Patch와 함께 지원되는 경우...
		if(eResourceMode == eMode.eAssetbundle)
		{
			// 업데이트 정보
			stUpdateInfo	sUpdateInfo		= ResourceSwitcher.GetSceneUpdateInfo(strScene);
			if(string.IsNullOrEmpty(sUpdateInfo.strKey))
				return;

			if(sUpdateInfo.iBuildVersion != GetBuildVersion())
				return;

			if(sUpdateInfo.eCashing == e_Cashing.none && !m_dicAssetBundle.ContainsKey(sUpdateInfo.strKey))
			{
				AssetBundle assetBundle	= AssetBundle.CreateFromFile(RESOURCE_PATH + sUpdateInfo.strCompleteName);
				AddAssetBundle(sUpdateInfo, assetBundle);
			}
		}
	}
	
	// 지정된 씬에대해 인벨리드를 체크... 해주지 않은경우, 씬의 정보를 체크한다.
	public static string CheckPrefabInvalid(string strPrefab)
	{
		if(!m_dicUpdateInfo.ContainsKey(stUpdateInfo.e_Type.patch))
			return string.Empty;
		
		// AssetBundle이 Patch와 함께 지원되는 경우...
		if(eResourceMode == eMode.eAssetbundle)
		{
			// 업데이트 정보
			stUpdateInfo	sUpdateInfo		= ResourceSwitcher.GetPrefabUpdateInfo(strPrefab);
			if(string.IsNullOrEmpty(sUpdateInfo.strKey))
				return string.Empty;
			
			if(sUpdateInfo.eCashing == e_Cashing.none && !m_dicAssetBundle.ContainsKey(sUpdateInfo.strKey))
			{
				AssetBundle assetBundle	= AssetBundle.CreateFromFile(RESOURCE_PATH + sUpdateInfo.strCompleteName);
				AddAssetBundle(sUpdateInfo, assetBundle);
			}
			
			return sUpdateInfo.strKey;
		}
		
		return string.Empty;
	}

	// 지정된 씬의 업데이트 정보...
	public static stUpdateInfo GetSceneUpdateInfo(string strScene)
	{
		if(m_dicUpdateInfo[stUpdateInfo.e_Type.scene].ContainsKey(strScene))
			return	m_dicUpdateInfo[stUpdateInfo.e_Type.scene][strScene];
		
		return default(stUpdateInfo);
	}
	// 지정된 씬의 업데이트 정보...
	public static stUpdateInfo GetXmlUpdateInfo(string strXml)
	{
		if(m_dicUpdateInfo[stUpdateInfo.e_Type.xml].ContainsKey(strXml))
			return	m_dicUpdateInfo[stUpdateInfo.e_Type.xml][strXml];
		
		return default(stUpdateInfo);
	}
	
	
	// 지정된 프리팹 리소스 키에 대해 업데이트 정보를 체크한다.
	public static stUpdateInfo GetPrefabUpdateInfo(string strPrefab)
	{
		if(!m_dicUpdateInfo.ContainsKey(stUpdateInfo.e_Type.patch))
			return default(stUpdateInfo);
		
		// File Name만 변경하도록...
		string[]		strArray	= strPrefab.Split(new char[]{'/'});
		string			strKey		= string.Empty;
		for(int i=0; i<(strArray.Length - 1); ++i)
			strKey					= strKey + strArray[i] + @"/";
		strKey						= strKey + strArray[strArray.Length - 2];
		
		if(m_dicUpdateInfo[stUpdateInfo.e_Type.patch].ContainsKey(strKey))
			return	m_dicUpdateInfo[stUpdateInfo.e_Type.patch][strKey];

		return default(stUpdateInfo);
	}

	// 어셋 번들을 등록한다.
	public static void AddAssetBundle(stUpdateInfo sUpdateInfo, AssetBundle assetBundle)
	{
		if(assetBundle == null)
			return;
		
		if(!m_dicAssetBundle.ContainsKey(sUpdateInfo.strKey))
		{
			m_dicAssetBundle.Add(sUpdateInfo.strKey, assetBundle);
		}
		else
		{
			if(sUpdateInfo.eType == stUpdateInfo.e_Type.patch)
			{
				Object[] o1 = assetBundle.LoadAll(typeof(Material));
				foreach(Material m in o1)
				{
					string shaderName = m.shader.name;
					Shader shader = Shader.Find(shaderName);
					if(shader != null)
						m.shader = shader;
					else
						Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + m.name);
				}
			}
		}
	}

	// 지정된 경로가 리소스 경로 안에 있는지 체크한다.
	private static bool IsInsideResourcePath(string strPath)
	{
		char[] separators	= new char[]{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar};
		string strBase		= Path.GetFullPath(string.IsNullOrEmpty(RESOURCE_PATH) ? "." : RESOURCE_PATH).TrimEnd(separators) + Path.DirectorySeparatorChar;
		string strTarget	= Path.GetFullPath(RESOURCE_PATH + strPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
		return strTarget.StartsWith(strBase, System.StringComparison.Ordinal);
	}

	// 어셋 번들을 한번만 다운로드 하는 과정
	public static IEnumerator DownLoadAssetBundleOnce(stUpdateInfo sUpdateInfo)
	{
		m_bPatchFailed					= false;
		m_bDownLoadAssetBundleOnceOnce	= false;
		
		while(!Caching.ready)
			yield return null;
		
		// 다운로드가 필요 없는 경우...
		if(CheckThisFileDownload(sUpdateInfo) == false)
		{
			m_bDownLoadAssetBundleOnceOnce	= true;
			yield break;
		}
		
		string strAddressFileName		= Path.GetFileName(sUpdateInfo.strAddressName);
		string strDirectoryName			= Path.GetDirectoryName(sUpdateInfo.strFileName) + @"/";
		string strFileName				= Path.GetFileName(sUpdateInfo.strFileName);
		
		m_strChekFileName				= sUpdateInfo.strAddressName;
		
		// 캐싱 사용 체크
		if(sUpdateInfo.eCashing == e_Cashing.none)
		{
			// 파일을 다이렉트로 다운로드한다.
			using(WWW wwwUrl = new WWW(m_strAddress + @"/" + sUpdateInfo.strAddressName))
			{
				while(!wwwUrl.isDone)
				{
					yield return null;
					m_fChekProgress		= wwwUrl.progress;
				}
				
				if(wwwUrl.error != null)
				{
					m_bPatchFailed	= true;
				}
				else if(!IsInsideResourcePath(strDirectoryName) || !IsInsideResourcePath(sUpdateInfo.strAddressName))
				{
					m_bPatchFailed	= true;
				}
				else
				{
					if(!Directory.Exists(RESOURCE_PATH + strDirectoryName))
						Directory.CreateDirectory(RESOURCE_PATH + strDirectoryName);
					
					File.WriteAllBytes(RESOURCE_PATH + sUpdateInfo.strAddressName, wwwUrl.bytes);
					
					m_bDownLoadAssetBundleOnceOnce	= true;
				}
			}
		}
		else
		{
			// 캐시에 저장되어 있는 파일을 가져오거나 캐싱을 한다.
			using(WWW wwwUrl = WWW.LoadFromCacheOrDownload(m_strAddress + @"/" + sUpdateInfo.strAddressName, sUpdateInfo.iVersion))
			{
				while(!wwwUrl.isDone)
				{
					yield return null;
					m_fChekProgress		= wwwUrl.progress;
				}
				
				if(wwwUrl.error != null)
				{
					m_bPatchFailed	= true;
				}
				else
				{
					AddAssetBundle(sUpdateInfo, wwwUrl.assetBundle);
					m_bDownLoadAssetBundleOnceOnce	= true;
				}
			}
		}
	}
	
	//================================================================================
	// 외부 접근 가능 인터페이스 부분
	//================================================================================
	
	public static bool bVersionComplete {
		get
		{
			return m_bVersionComplete;
		}
		set
		{
			m_bVersionComplete	= value;
		}
	}
	public static bool bDownloadComplete {
		get
		{
			return m_bDownloadComplete;
		}
		set
		{
			m_bDownloadComplete	= value;
		}
	}
	public static bool bDownLoadAssetBundleOnceOnce {
		get
		{
			return m_bDownLoadAssetBundleOnceOnce;
		}
		set
		{
			m_bDownLoadAssetBundleOnceOnce	= value;
		}
	}
	public static string strProgress {
		get
		{
			return m_strProgress;
		}
	}
	
	public static string strChekFileName {
		get
		{
			return m_strChekFileName;
		}
	}
	public static float fChekProgress {
		get
		{
			return m_fChekProgress;
		}
	}
	public static float fChekTotalProgress {
		get
		{
			return m_fChekTotalProgress;
		}
	}
	
	public static bool bVersionFailed {
		get
		{
			return m_bVersionFailed;
		}
		set
		{
			m_bVersionFailed	= value;
		}
	}
	public static bool bPatchFailed {
		get
		{
			return m_bPatchFailed;
		}
		set
		{
			m_bPatchFailed	= value;
		}
	}
	
	public static DefaultSetting GetDefaultSetting(string strServerKind)
	{
		if(m_dicDefaultAccessServer.ContainsKey(strServerKind))
			return m_dicDefaultAccessServer[strServerKind];
		
		return null;
	}
	
	// 빌드 버전 정보를 얻는다.
	public static int GetBuildVersion()
	{
		return 2;
	}
	
	// 현재 자신의 버전 정보((1.0.0))을 가져온다.
	public static string GetCurrentVersionName()
	{
		return CURRENT_VERSION_NAME;
	}
	public static void SetCurrentVersionName(string strVersion)
	{
		CURRENT_VERSION_NAME = strVersion;
	}
	// 현재 자신의 버전 코드(26)을 가져온다.
	public static string GetCurrentVersionCode()
	{
		return CURRENT_VERSION_CODE;
	}
	public static void SetCurrentVersionCode(string strValue)
	{
		CURRENT_VERSION_CODE = strValue;
	}
	// 현재 자신의 패키지 명칭(for android)을 가져온다.
	public static string	GetPackageName()
	{
		return PACKAGE_NAME;
	}
	public static void SetPackageName(string strName)
	{
		PACKAGE_NAME = strName;
	}
	// 엑세스해야 하는 주소 정보를 가져온다.
	public static void SetAddress(string strValue)
	{
		m_strAddress	= strValue;
	}
	// 리소스를 로드하는 방식 정보를 가져온다.
	public static eMode eResourceMode {
		get
		{
			return m_eResourceMode;
		}
		set
		{
			m_eResourceMode	= value;
		}
	}
}
