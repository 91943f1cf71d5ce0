/*
 * Holds game-wide constants, scene and object names, shared scratch variables, and static helpers
 * for angles, XZ-plane geometry, UI-to-screen mapping, decimal rounding and ID creation. Most
 * helpers are pure, but the UI and screen conversions write the shared v3Temp before returning it,
 * and the anti-cheat values are drawn from randSeed when the class initializes.
 */
using System;
using System.IO;
using UnityEngine;

public class CDefine
{
	public const int RECEIVE_ITEM_COUNT = 10800;
	
	public const int AD_POSSIBLE_ON_COUNT = 420;
	public const int AD2_POSSIBLE_ON_COUNT = 420;
	public const int AD3_POSSIBLE_ON_COUNT = 43200;
	
	public const byte MAX_SKILL_COUNT = 3;
	
	public const byte MAX_SKILL_OPTION_COUNT = 6;
	
	public const byte MAX_LEVEL = 100;
	public const byte MAX_SLOT_COUNT = 5;
	public const short MAX_INVEN_SIZE = 100;
	public const byte MAX_CONTINUE_COUNT = 1;
	
	public const string ONE_STORE_APP_ID = "YOUR_ONE_STORE_APP_ID";
	
	
	
	public static float GT = 9.8f;
	
	/// <summary>
	/// v2ResolutionHalf must stay exactly half of v2Resolution; the UI conversions add or subtract
	/// it to move the origin between screen corner and screen centre.
	/// </summary>
	public static Vector2 v2Resolution = new Vector2(800,450);
	public static Vector2 v2ResolutionHalf = new Vector2(400,225);
		
	//---------------------------------------------------------------
	// Scene
	//---------------------------------------------------------------
	public static string strSceneTitle = ("Title");
	public static string strSceneMain = ("Main");
	public static string strSceneLoading = ("Loading");
	public static string strScenePatch = ("Patch");
	public static string strSceneGamePlay = ("GamePlay");
	public static string strSceneResult = ("result");
	public static string strSceneCharacter = ("Character");
	public static string strSceneEnding = ("Ending");

	public const int I_ZERO = 0;
	public const float _2PI_on_360 = 2.0f * Mathf.PI / 360.0f;

	// Character indices of the character table that get their own handling.
	public enum E_CHARACTER
	{
		BALROG = 1,
		SEN = 2,
		LYN = 3,
		NOIN = 4,
	}

	// UI objects of the battle HUD, the bow bone of a character model and the level-up FX.
	public static string strObject_aim_round = ("aim_round");
	public static string strObject_aim_bar_set = ("aim_bar_set");
	public static string strObject_aim_set = ("aim_set");
	public static string strObject_Hit_wind_001_set = ("Hit_wind_001_set");
	public static string strObject_Joystick_move = ("Joystick_move");
	public static string strObject_arrow = ("arrow");
	public static string strPrefabs_FX_Raise = ("Prefabs/FX/FX_Raise");
	
	/// <summary>
	/// Shared scratch values reused across calls; v3Temp holds the result of the last
	/// ConvertPosUItoScreen or ConvertPosScreenToUI call, so copy it before calling either again.
	/// </summary>
	public static char	cTemp 			= default(char);
	public static string strTemp 		= "";
	public static string strTemp2 		= "";
	public static string strTemp3 		= "";
	public static sbyte sbtTemp			= default(sbyte);
	public static byte btTemp 			= default(byte);
	public static short sTemp 			= default(short);
	public static ushort usTemp 		= default(ushort);
	public static int iTemp 			= default(int);
	public static uint uTemp 			= default(uint);
	public static long lTemp 			= default(long);
	public static ulong ulTemp 			= default(ulong);
	public static float fTemp 			= default(float);
	public static float fTemp2 			= default(float);
	public static float fTemp3 			= default(float);
	public static double dTemp 			= default(double);
	public static bool bTemp 			= default(bool);
	public static decimal dcTemp 		= default(decimal);
	public static Vector2 v2Temp 		= Vector2.zero;
	public static Vector2 v2Temp2 		= Vector2.zero;
	public static Vector3 v3Temp 		= Vector3.zero;
	public static Vector3 v3Temp2 		= Vector3.zero;
	public static Vector3 v3Temp3 		= Vector3.zero;
	public static Vector3 v3Temp4 		= Vector3.zero;
	public static Quaternion qTemp		= Quaternion.identity;
	public static Rect rcTemp 			= default(Rect);
	
	public static bool bTest = true;
	
	/// <summary>
	/// Static fields initialize in textual order, so randSeed must stay declared above the
	/// ANTI_CHEAT fields that draw from it.
	/// </summary>
	public static System.Random randSeed = new System.Random();
	
	public static NavMeshHit pNavMeshHit = new NavMeshHit();
	
	
	/// <summary>
	/// Returns numerator over denominator capped at 1: (200, 50) gives 0.25, (50, 200) gives 1, and
	/// a zero numerator returns 0 without dividing; a zero denominator with a positive numerator
	/// gives infinity, capped to 1.
	/// </summary>
	static public float CalPercent(float fDenominator, float fNumerator) 
	{
		if( fNumerator == 0 ) {
			return 0f;
		}
		else {
			float fValue = fNumerator / fDenominator;
			if( fValue > 1f ) {
				fValue = 1f;
			}
			return fValue;
		}
	}
	
	/// <summary>
	/// Maps centred UI coordinates in the v2Resolution layout to screen pixels: on a 1600×900
	/// screen, UI (0, 0) becomes (0+400)×2 = 800 and (0+225)×2 = 450.
	/// </summary>
	static public Vector3 ConvertPosUItoScreen (Vector3 v3UI)
	{
		v3Temp.x = Screen.width/v2Resolution.x * (v3UI.x + v2ResolutionHalf.x);
		v3Temp.y = Screen.height/v2Resolution.y * (v3UI.y + v2ResolutionHalf.y);
		v3Temp.z = 0f;
		return v3Temp;
	}
	/// <summary>
	/// Inverse of ConvertPosUItoScreen: on a 1600×900 screen, pixel (1600, 0) gives 1×800−400 = 400
	/// and 0−225 = −225.
	/// </summary>
	static public Vector3 ConvertPosScreenToUI (Vector3 v3Screen)
	{
		v3Temp.x = (v3Screen.x / Screen.width)*v2Resolution.x - v2ResolutionHalf.x;
		v3Temp.y = (v3Screen.y / Screen.height)*v2Resolution.y - v2ResolutionHalf.y;
		v3Temp.z = 0f;
		return v3Temp;
	}
	/// <summary>
	/// Accepts an optional leading 'w': "w150" and "150" both give 150, null or empty give 0; other
	/// text makes int.Parse throw.
	/// </summary>
	static public int ParseIntRemoveW (string strValue)
	{
		if( strValue == null ) return 0;
		if( strValue == string.Empty ) return 0;
		
		if( strValue[0] == 'w' ) {
			return int.Parse(strValue.Substring(1,strValue.Length-1));	
		}
		else {
			return int.Parse(strValue);	
		}
	}
	
	/// <summary>
	/// Shows at most the two largest units of time left: 1 day 3 hours gives "1일3시간", 42 minutes
	/// gives "42분"; a past target gives negative parts.
	/// </summary>
	static public string RestTimeToText (DateTime time)
	{
		TimeSpan span = time - DateTime.Now;
		
		if( span.Days != 0 ) {
			if( 0 != span.Hours ) {
				return span.Days+"일"+span.Hours+"시간";
			}
			else {
				return span.Days+"일";
			}
		}
		else {
			if( 0 != span.Hours ) {
				return span.Hours+"시간";
			}
			else {
				return span.Minutes+"분";
			}
		}
	}
	
	// 각도 얻기(degree)
	static public float CalDegree(float fCenterX, float fCenterY, float fPositionX, float PositionY)
	{
	    // After conversion Atan2 lies in −180..180, so adding 180 keeps results in 0..360; a point
	    // straight right of the centre gives 180.
	    float deltaX = fPositionX - fCenterX; 
	    float deltaY = PositionY - fCenterY;
	    return (Mathf.Atan2(deltaY, deltaX) * 57.29578f) + 180;  // radian 에서 degree로 변환
	}
	
	// 반대 각도로 변환
	static public float InverseDegree(float fDegree)
	{
		// Flips by half a turn: 30 gives 210, 270 gives 90, 360 gives 180; values outside 0..360
		// shift without wrapping.
		if( 0f <= fDegree && fDegree < 180f) {
		    return fDegree + 180f;
		}
		else {
		    return fDegree - 180f;
		}
	}
	
	/// <summary>
	/// Intersects segment pt1–pt2 with bt1–bt2 via parameters r and s, which must both lie in 0..1;
	/// parallel, collinear and missing segments return Vector3.zero. For (0,0)–(2,2) and
	/// (0,2)–(2,0): denom −8, numer1 and numer2 −4, r = s = 0.5, crossing at x 1, z 1.
	/// </summary>
	static public Vector3 GetInterSectPoint(Vector2 pt1, Vector2 pt2, Vector2 bt1, Vector2 bt2)
	{
		double denom = (bt2.y - bt1.y) * (pt2.x - pt1.x) - (bt2.x - bt1.x) * (pt2.y - pt1.y);
	    if (denom == 0)
	    {
	        return Vector3.zero;
	    }
	     
	    double numer1 = (bt2.x - bt1.x) * (pt1.y - bt1.y) - (bt2.y - bt1.y) * (pt1.x - bt1.x);
	         
	    double numer2 = (pt2.x - pt1.x) * (pt1.y - bt1.y) - (pt2.y - pt1.y) * (pt1.x - bt1.x);
	 
	    if (numer1 == 0 && numer2 == 0)
	    {
	        return Vector3.zero;
	    }
	 
	    double r = numer1 / denom;
	    double s = numer2 / denom;
	 
	    if ((r < 0 || r > 1) || (s < 0 || s > 1))
	    {
	        return Vector3.zero;
	    }
	       
		Vector3 interSectPt = Vector3.zero; 
	
	    interSectPt.x = (float)(pt1.x + r * (pt2.x - pt1.x));
	    // The 2D y coordinate goes into z, placing the point on the ground plane with y left 0.
	    interSectPt.z = (float)(pt1.y + r * (pt2.y - pt1.y));
	 
	    return interSectPt;
	}
	
	static public bool IsSame2D (Vector3 v3Position, Vector3 v3TargetPosition)
	{
		// Parameters are copies, so zeroing y leaves the caller's vectors alone; Unity's ==
		// compares within a small tolerance.
		v3Position.y = v3TargetPosition.y = 0f;
		return (v3Position == v3TargetPosition);  
	}	
	
	static public float GetDistance2D (Vector3 v3Position, Vector3 v3TargetPosition)
	{
		v3Position.y = 0f;
		v3TargetPosition.y = 0f;		
		return Vector3.Distance( v3Position, v3TargetPosition );  
	}
	
	static public float GetDistance2D_XY (Vector3 v3Position, Vector3 v3TargetPosition)
	{
		v3Position.z = 0f;
		v3TargetPosition.z = 0f;		
		return Vector3.Distance( v3Position, v3TargetPosition );  
	}
	
	static public Vector3 GetRotation2D(Vector3 v3Position, Vector3 v3TargetPosition)
	{
		v3Position.y = 0f;
		v3TargetPosition.y = 0f;
		
		// LookRotation needs a non-zero direction, so coincident points return zero angles
		// instead.
		if( v3TargetPosition == v3Position ) {
			return Vector3.zero; 
		}		
		else {
			return Quaternion.LookRotation(v3TargetPosition-v3Position).eulerAngles;
		}
	}
	
	
	
	/// <summary>
	/// Rotates vVector about the Y axis by fAngle degrees and drops its y: 90 turns (1, 0, 0) into
	/// (0, 0, 1). The local v3Temp hides the shared static one.
	/// </summary>
	public static Vector3 RotateVector(float fAngle, Vector3 vVector)
	{
		float fSin = Mathf.Sin(fAngle*Mathf.Deg2Rad);
		float fCos = Mathf.Cos(fAngle*Mathf.Deg2Rad);
		
		Vector3 v3Temp;
		
		v3Temp.x = fCos * vVector.x - fSin * vVector.z;
		v3Temp.y = 0;
		v3Temp.z = fSin * vVector.x + fCos * vVector.z;
		
		return v3Temp;
	}
	
	
	public static bool IsNanFloat( ref float fValue )
	{
		if( float.IsNaN(fValue) ) {
			fValue = 0;
			return true;
		}
		return false;	
	}

	public static bool IsInfinity( Vector3 v3Value )
	{
		if( Mathf.Abs(v3Value.x) == float.PositiveInfinity || Mathf.Abs(v3Value.y) == float.PositiveInfinity || Mathf.Abs(v3Value.z) == float.PositiveInfinity ) {
			return true;	
		}
		return false;
	}
	
	/// <summary>
	/// Assumes 30 frames per second: 45 frames gives 1.5 seconds.
	/// </summary>
	public static float FrameToTime (float fFrame)
	{
		return (fFrame/30f);	
	}
	
	static public byte[] writeStringBytes( string str, FileStream fs)
	{
		byte[] bytes = new System.Text.UTF8Encoding(true).GetBytes(str);
		fs.Write(bytes, 0, bytes.Length);
		return bytes;
	}
	
	/// <summary>
	/// Truncates toward zero at pointDigits decimals via an int cast: (3.789, 2) gives 378 / 100 =
	/// 3.78, and −3.789 gives −3.78.
	/// </summary>
	static public float FloorPoint (float value, float pointDigits = 0)
	{
		float pow = (float)System.Math.Pow(10, pointDigits);
		return (int)(value * pow)/pow;
	}
	
	/// <summary>
	/// Rounds half away from zero: (1.25, 1) gives floor(12.5 + 0.5) / 10 = 1.3, and (−1.25, 1)
	/// gives −1.3.
	/// </summary>
	static public double ToHalfAdjust (double dValue,  int iDigits)
	{
		double pow = System.Math.Pow(10,iDigits);
		return dValue > 0 ? 
			System.Math.Floor(dValue*pow+0.5)/pow:
			System.Math.Ceiling(dValue*pow-0.5)/pow;
	}
	
	/// <summary>
	/// Rounds away from zero: (1.21, 1) gives ceil(12.1) / 10 = 1.3, and (−1.21, 1) gives −1.3.
	/// </summary>
	static public double ToRoundUp (double dValue,  int iDigits)
	{
		double pow = System.Math.Pow(10,iDigits);
		return dValue > 0 ? 
			System.Math.Ceiling(dValue*pow)/pow:
			System.Math.Floor(dValue*pow)/pow;
	}
	
	static public double ToRoundDown (double dValue,  int iDigits)
	{
		double pow = System.Math.Pow(10,iDigits);
		return dValue > 0 ? 
			System.Math.Floor(dValue*pow)/pow:
			System.Math.Ceiling(dValue*pow)/pow;
	}
				
	public static void Log (string strLog)
	{
		FileStream fs = new FileStream(@"d:\text.txt",FileMode.Append);
		
		fs.Seek(fs.Length, SeekOrigin.Begin);
		
		writeStringBytes(strLog, fs);
		writeStringBytes("\r\n", fs);
		
		fs.Flush();
		fs.Close();
	}
	
	public static readonly string[] strListTitleBGM 	= { "BGM_title", };
	public static readonly string[] strListMainBGM 		= { "BGM_lobby"};
	public static readonly string[] strListResultBGM	= {"BGM_result"};
		
	//---------------------------------------------------------------
	// Random
	// Anti cheat
	//---------------------------------------------------------------	
	static public long lGUIAddCount = 0;
	
	/// <summary>
	/// Random.Next excludes its upper bound, so these are 2..16, 1257..9671 and a whole number
	/// 13..140 stored as float, chosen once when the class initializes.
	/// </summary>
	public static byte 		ANTI_CHEAT_BT 		= (byte)randSeed.Next(2,17);
	public static int  		ANTI_CHEAT_I 		= randSeed.Next(1257,9672);
	public static float  	ANTI_CHEAT_F		= randSeed.Next(13,141);
	
	/// <summary>
	/// Packs decimal fields into a long: server number × 10^17, two-digit year × 10^15, month ×
	/// 10^13, day × 10^11, hour × 10^9, minute × 10^7, second × 10^5, and a counter in the low five
	/// digits; server numbers above 92 overflow long.
	/// </summary>
	static public void CreateGUID ( ref long lGUID, int iServerNo  )
	{
		DateTime datetime = DateTime.Now;
		
		lGUID = 0;
		lGUID = lGUID + (iServerNo * 100000000000000000);
		lGUID = lGUID + ((datetime.Year%100) * 1000000000000000);
		lGUID = lGUID + (datetime.Month * 10000000000000);
		lGUID = lGUID + (datetime.Day * 100000000000);
		lGUID = lGUID + (datetime.Hour * 1000000000L);
		lGUID = lGUID + (datetime.Minute * 10000000);
		lGUID = lGUID + (datetime.Second * 100000);
		// Post-increment uses the old count, so the counter runs 0..99998 before restarting at 0.
		lGUID = lGUID + (lGUIAddCount++);
		if( 99999 <= lGUIAddCount ) {
			lGUIAddCount = 0;
		}
	}
	
	
	public static string strGCMRegistID = string.Empty;
	public static bool CASH_USE_MODE = true;
	
	public const string GOOGLE_GCM_APIKEY = "YOUR_GCM_API_KEY";
	public const string GOOGLE_GCM_SENDID = "YOUR_GCM_SENDER_ID";
	
	public static string strGCMUnregistered = "GCM UnRegistered";
	public static string strGCMRegistError = "GCM Regist Failed";
	public static string strGCMRegistMessage = "GCM Regist Completed :";
	
		
	public static readonly Color colorNone = new Color(1f, 1f, 1f, 0f);
	
	public static void DebugLog (object message){}

	public static void DebugLog (object message, UnityEngine.Object context){}

	public static void DebugLogError (object message){}

	public static void DebugLogError (object message, UnityEngine.Object context){}

	public static void DebugLogException (Exception exception){}

	public static void DebugLogException (Exception exception, UnityEngine.Object context){}

	public static void DebugLogWarning (object message){}

	public static void DebugLogWarning (object message, UnityEngine.Object context){}

}
