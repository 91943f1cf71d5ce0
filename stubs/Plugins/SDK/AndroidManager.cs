// Stands in for AndroidManager, the game's Android Java bridge: each request is answered from this machine through the callback the game registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using UnityEngine;

public class AndroidManager : PluginSingleton<AndroidManager>
{
	// Timer lengths of the device's reward timers (the game's CDefine RECEIVE_ITEM_COUNT and AD*_POSSIBLE_ON_COUNT).
	private const float GOLD_TIMER = 10800f;
	private const float AD_TIMER = 420f;
	private const float AD2_TIMER = 420f;
	private const float AD3_TIMER = 43200f;

	// Test-only setting: the rate of the device clock against the wall clock (1 = no drift).
	public static double dClockRateForTest = 1.0;

	// Cheat tools (memory editors and game hackers) the device's app check looks for: package and app name.
	private static readonly Dictionary<string, string> dicCheatApp = new Dictionary<string, string>
	{
		{ "catch_.me_.if_.you_.can_", "GameGuardian" },
		{ "com.cih.game_cih", "GameCIH" },
		{ "org.sbtools.gamehack", "SB Game Hacker" },
		{ "com.xmodgame", "Xmodgames" },
	};

	// Other apps installed on this device: none at first; the host's `install` command adds one.
	public static List<string> lstInstalledPackage = new List<string>();

	public AndroidJavaObject activity;
	public Action<string> onCheckAppEvent;
	public Action<string> onCheckLVLEvent;
	public Action<string> onCheckLicenseNaverEvent;
	public Action<string> onCheckNetworkStateFileEvent;
	public Action<string> onCheckNetworkStateMainEvent;
	public Action<string> onCheckNetworkStatePatchEvent;
	public Action<string> onCheckPermissionMovieEvent;
	public Action<string> onCheckRuntimeModeEvent;
	public Action<string> onCheckSignEvent;
	public Action<string> onCheckTimeEvent;
	public Action<string> onCheckVersionEvent;
	public Action<string> onDefaultLanguageEvent;
	public Action<string> onLaunchForPackageEvent;
	public Action<string> onRequestScreenShotEvent;
	public Action<string> onTelephoneStateEvent;

	// Device-clock second (wall clock, as on a device) at which each timer ends; a timer never started has ended.
	private double m_dGoldEnd;
	private double m_dAdEnd;
	private double m_dAd2End;
	private double m_dAd3End;

	private DateTime m_dtClockStart = DateTime.Now;
	private DateTime m_dtClockLast = DateTime.Now;
	private double m_dDeviceSeconds;
	private long m_lClockReports;

	private void Awake()
	{
		KeepAcrossScenes();
	}

	// One time report a second of the device clock: "yyMMddHHmmss|gold|ad|ad2|ad3", the timers in seconds left.
	private void Update()
	{
		DateTime dtNow = DateTime.Now;
		m_dDeviceSeconds += (dtNow - m_dtClockLast).TotalSeconds * dClockRateForTest;
		m_dtClockLast = dtNow;
		while (m_lClockReports < (long)m_dDeviceSeconds)
		{
			m_lClockReports++;
			if (onCheckTimeEvent == null)
			{
				continue;
			}
			string strTime = m_dtClockStart.AddSeconds(m_lClockReports).ToString("yyMMddHHmmss", CultureInfo.InvariantCulture);
			onCheckTimeEvent(string.Format("{0}|{1}|{2}|{3}|{4}", strTime, Left(m_dGoldEnd), Left(m_dAdEnd), Left(m_dAd2End), Left(m_dAd3End)));
		}
	}

	private int Left(double dEnd)
	{
		return Math.Max(0, (int)Math.Ceiling(dEnd - m_lClockReports));
	}

	private void Answer(Func<Action<string>> pEvent, string strValue)
	{
		StartCoroutine(AnswerNextFrame(pEvent, strValue));
	}

	private IEnumerator AnswerNextFrame(Func<Action<string>> pEvent, string strValue)
	{
		yield return null;
		Action<string> pCallback = pEvent();
		if (pCallback != null)
		{
			pCallback(strValue);
		}
	}

	public void requestDefaultLanguage()
	{
		Answer(() => onDefaultLanguageEvent, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
	}

	// This machine's first network up (not loopback): TYPE_WIFI for a wireless one, TYPE_ETHERNET otherwise;
	// TYPE_NONE when none is up.
	public void requestCheckNetworkState(string strFrom)
	{
		string strType = "TYPE_NONE";
		foreach (NetworkInterface pInterface in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (pInterface.OperationalStatus == OperationalStatus.Up && pInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
			{
				strType = pInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? "TYPE_WIFI" : "TYPE_ETHERNET";
				break;
			}
		}
		switch (strFrom)
		{
			case "Patch": Answer(() => onCheckNetworkStatePatchEvent, strType); break;
			case "Main": Answer(() => onCheckNetworkStateMainEvent, strType); break;
			case "File": Answer(() => onCheckNetworkStateFileEvent, strType); break;
		}
	}

	// "package|version name|version code|patch address": a neutral package name (the game keeps it and reads
	// it nowhere) and ResourceSwitcher's version values; no patch server.
	public void requestCheckVersion()
	{
		Answer(() => onCheckVersionEvent, "com.example.game|1.0|0|");
	}

	// An unsigned build has no signature, so the game's own check refuses it.
	public void requestCheckSign()
	{
		Answer(() => onCheckSignEvent, string.Empty);
	}

	// "package|app name|language" of the first installed cheat tool, empty when none is installed.
	public void requestCheckApp()
	{
		string strApp = string.Empty;
		foreach (string strPackage in lstInstalledPackage)
		{
			if (dicCheatApp.ContainsKey(strPackage))
			{
				strApp = string.Format("{0}|{1}|{2}", strPackage, dicCheatApp[strPackage], CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
				break;
			}
		}
		Answer(() => onCheckAppEvent, strApp);
	}

	// "API level|OS version": not an Android device, so API level 0.
	public void requestCheckRuntimeMode()
	{
		Version pVersion = Environment.OSVersion.Version;
		Answer(() => onCheckRuntimeModeEvent, string.Format("0|{0}.{1}.{2}", pVersion.Major, pVersion.Minor, Math.Max(0, pVersion.Build)));
	}

	public void requestCheckPermissionMovie()
	{
		Answer(() => onCheckPermissionMovieEvent, "YES");
	}

	// "package|mode|valid" when that package is installed, "invalid" otherwise.
	public void requestLaunchForPackage(string strPackage, string strMode)
	{
		Answer(() => onLaunchForPackageEvent, string.Format("{0}|{1}|{2}", strPackage, strMode, lstInstalledPackage.Contains(strPackage) ? "valid" : "invalid"));
	}

	public void requestLaunchForPackageAdd(string strPackage, string strMode)
	{
		requestLaunchForPackage(strPackage, strMode);
	}

	// Shares to that app when it is installed ("Success|package"), "Fail|package" otherwise.
	public void requestScreenShot(string strTitle, string strSubject, string strText, string strImagePath, string strPackage)
	{
		if (!lstInstalledPackage.Contains(strPackage))
		{
			Answer(() => onRequestScreenShotEvent, "Fail|" + strPackage);
			return;
		}
		requestShare(strTitle, strSubject, strText, strImagePath, strPackage);
		Answer(() => onRequestScreenShotEvent, "Success|" + strPackage);
	}

	public void requestShare(string strTitle, string strSubject, string strText, string strImagePath, string strChooserTitle)
	{
		Debug.Log("AndroidManager: share " + strImagePath);
	}

	// The alarm goes with the gold timer, which it starts again.
	public void requestAlarm(string strActivity, string strTitle, string strMessage, bool bOn)
	{
		m_dGoldEnd = m_dDeviceSeconds + GOLD_TIMER;
	}

	public void requestAd()
	{
		m_dAdEnd = m_dDeviceSeconds + AD_TIMER;
	}

	public void requestAd2()
	{
		m_dAd2End = m_dDeviceSeconds + AD2_TIMER;
	}

	public void requestAd3()
	{
		m_dAd3End = m_dDeviceSeconds + AD3_TIMER;
	}

	public void requestSetFX(string strOn)
	{
	}

	public void requestVibrate(long lTime)
	{
		Debug.Log("AndroidManager: vibrate " + lTime);
	}
}
