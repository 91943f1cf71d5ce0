using System;

/// <summary>
/// The record of one played stage: clears, best round and time, grade.
/// </summary>
public struct stClearMapInfo
{
	public int iMapIndex;
	public int iCharacter;
	public int iClearCount;
	public int iMaxRound;
	public bool bMapClear;
	public DateTime dateTime;
	public long lClearTime;
	public CUserInfo.e_MapResult eMapResult;
}
