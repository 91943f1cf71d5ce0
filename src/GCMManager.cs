/*
 * Registers the Android device for push messages through a Java helper class and keeps the
 * resulting registration id. A lazily created singleton, kept across scenes, starts registration
 * in Start and passes this object's name and the names of its two handlers. RegistrationSucceed
 * and RegistrationError both mark registration finished, so callers poll IsRegistrationFinished
 * and then read GetDeviceToken, where an empty token means failure.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour {
	
	static GCMManager _instance;
	

	bool registrationFinished = false;
	
	static string logmsg = string.Empty;
	string deviceToken = string.Empty;
	
	/// <summary>
	/// Finds an existing instance first and creates a GameObject named GCMManager only when none is
	/// in the scene.
	/// </summary>
	public static GCMManager instance {
		get {		
			if(_instance == null) {			
		 		_instance = FindObjectOfType(typeof(GCMManager)) as GCMManager;
				
				if(_instance == null) {				
					_instance = new GameObject("GCMManager").AddComponent<GCMManager>();				
				}			
			}			
			return _instance;	
		}	
	}
	
	void OnGUI()
	{
	} 
	
	void Awake()
	{
		 DontDestroyOnLoad(this);
	}
		
	void Start () {
		AndroidJavaClass jc = new AndroidJavaClass("com.calmetro.common.GCMHandler");
		jc.CallStatic("requestPushService", AndroidManager.Instance.activity, "YOUR_GCM_SENDER_ID", "데몽헌터", "GCMManager", "RegistrationSucceed", "RegistrationError");
	}
	
	
	public void SaveSetting(string key, string value)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.calmetro.common.GCMHandler");
		jc.CallStatic("saveSetting", AndroidManager.Instance.activity, key, value);
	}

	
	void RegistrationSucceed(string registration_id)
    {
		CDefine.DebugLog("RegistrationSucceed] " + registration_id);
		logmsg += "RegistrationSucceed] " + registration_id + "\n";
		deviceToken = registration_id;
		registrationFinished = true;
	}

    void RegistrationError(string error_msg)
    {         
		CDefine.DebugLog("RegistrationError] " + error_msg);
		logmsg += "RegistrationError] " + error_msg + "\n";
		// An error clears any token stored earlier.
		deviceToken = string.Empty;
		registrationFinished = true;
	}

	public bool IsRegistrationFinished() {
		return registrationFinished;
	}

	public string GetDeviceToken() {
		CDefine.DebugLog("GCMManager.GetDeviceToken called, return " + deviceToken + "\n");
		
		return deviceToken;
	}
	
}
