/*
 * Holds one play session's settings and result flags: selected map, start time, weapon and armor
 * values, continue count, and the map type set through SetMapType.
 */
using UnityEngine;




public class CGameMode {
	
	public int iSelectMap = 10010;
	
	public float fStartTime;
	
	public long lWeapon;
	
	public long lArmor;
	
	public byte btContinue = 1;
	
	public bool bEnd;
	public bool bWin;
	public bool bLose;
	public bool bDie;
	public bool bGiveUp;
	public bool bTimeOver;
	
	public bool bAutoFire;
	
	public bool bReceived;
	
	stMapInfo.e_Type m_eMapType;
	
	
	
	public void OnDestroy ()
	{

	}	
	
	public void Init ()
	{


	}
	
	/// <summary>
	/// Resets the result flags and continue count for a new round; bAutoFire, bReceived and the map
	/// type are kept.
	/// </summary>
	public void ClearMode ()
	{
		bEnd = false;
		bWin = false;
		bDie = false;
		bGiveUp = false;
		bLose = false;
		bTimeOver = false;
		btContinue = 1;
	}
	
	public void SetMapType ( stMapInfo.e_Type eType, bool bBotGame )
	{
		m_eMapType		= eType;
	}
	
	public stMapInfo.e_Type GetMapType ()
	{
		return m_eMapType;
	}
}
