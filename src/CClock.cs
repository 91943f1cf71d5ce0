/*
 * Supplies time values: ProcessTime counts whole seconds since its own first call, and
 * GetTimeString formats local time as a bracketed log prefix.
 */
using System;
using UnityEngine;

public class CClock
{
	public CClock () {}
		
	void Start () {}
		
	public void Update () 
	{
			
	}
		
	
	
	long m_lTime;
	
	long m_lStartTick;
	
	public long ProcessTime ()
	{
		if( m_lStartTick == 0 ) {
			m_lStartTick = DateTime.Now.Ticks;
		}
		
		long lProcessTime = (DateTime.Now.Ticks - m_lStartTick);
		
		// Ticks are 100 ns units; 25,000,000 ticks give 2, since the 0.5 remainder cast to long
		// adds 0.
		return (lProcessTime / 10000000) + (long)(lProcessTime % 10000000 * 0.0000001);
	}
	
	public string GetTimeString ()
	{
		DateTime now = DateTime.Now;
		
		string strHour = now.Hour.ToString();
		string strMin = now.Minute.ToString();
		string strSecond = now.Second.ToString();
		if( strHour.Length == 1 ) {
			strHour = '0'+strHour;	
		}
		if( strMin.Length == 1 ) {
			strMin = '0'+strMin;	
		}
		if( strSecond.Length == 1 ) {
			strSecond = '0'+strSecond;	
		}
		return "["+strHour+":"+strMin+":"+strSecond+"] ";
	}
}
