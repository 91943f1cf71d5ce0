/*
 * Base for child UI parts: SetUI stores the owning CUI, and Escape returns false unless
 * overridden.
 */
using UnityEngine;

public class CChildUI : MonoBehaviour {
	public enum EChildID
	{
		none,
		selectMission,
		option,
		shopGacha,
		shopGold,
		shopRing,
		missionMark,
	}
	protected CUI m_CUI;
	
	public virtual bool Escape ()
	{
		return false;
	}
	
	public void SetUI(CUI ui)
	{
		m_CUI = ui;
	}			
}
