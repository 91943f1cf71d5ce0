/*
 * Measures frames per second: each Update adds the frame time and counts the frame, and once the
 * sum exceeds FPSInterval the count becomes the reading, capped at 60 in LimitFPS.
 */
using UnityEngine;

public class CFPS {
	
	public CFPS () {}
		
	void Start () {}
		
	public void Update () 
	{	
		CalFPS();
	}
			
	
	bool m_bFPSOn = true;
	public bool FPSOn { get{return m_bFPSOn; } set{m_bFPSOn = value; } }
	
	float m_fFPS;
	public float FPS { get{return m_fFPS; } set{m_fFPS = value; } }
		
	float m_fLimitFPS;
	public float LimitFPS { get{return m_fLimitFPS; } set{m_fLimitFPS = value; } }
	
	float m_fFPSDeltaTime;
	float m_fFPSInterval = 1.0f;
	public float FPSInterval { get{return m_fFPSInterval; } set{m_fFPSInterval = value; } }
	
	int m_iFrameCount;
	
	int m_iFrameTotalCount;
	public int iFrameTotalCount { get{return m_iFrameTotalCount; } set{m_iFrameTotalCount = value; } }
	
	void CalFPS()
	{
		if( m_bFPSOn ) 
		{
			m_fFPSDeltaTime += Time.deltaTime;
			
			m_iFrameCount ++;
			m_iFrameTotalCount ++;
			
			if ( m_fFPSDeltaTime > m_fFPSInterval ) 
			{
				// Divides by the interval, not the exact elapsed time: 30 frames with interval 0.5
				// reads 60.
				m_fFPS = m_iFrameCount * ( 1.0f / m_fFPSInterval );
				m_fFPSDeltaTime = 0.0f;
				m_iFrameCount = 0;
							
				LimitFPS = ((m_fFPS>60)?60:m_fFPS );
			}
		}
	}
}
