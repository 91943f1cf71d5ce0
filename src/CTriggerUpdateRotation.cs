/*
 * Spins a unit or a visual one full turn around x across the trigger's window, on top of base
 * angles. Each Update computes fPercent from elapsed time over duration with CDefine.CalPercent,
 * adds fPercent*360 to the x angle, and applies the result starting from identity.
 */
using UnityEngine;

public class CTriggerUpdateRotation : CTrigger
{
	private Vector3 m_v3Rotation = Vector3.zero;
	
	public CTriggerUpdateRotation(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Rotation)
		: base(fStartTime, fDurationTime, iIndex)
	{
		m_v3Rotation = v3Rotation;	
	}
	
	/// <summary>
	/// Short overloads route to the visual branch when the index is non-zero; quaternion overloads
	/// store eulerAngles.
	/// </summary>
	public CTriggerUpdateRotation(float fStartTime, float fDurationTime, short sVisualIndex, Vector3 v3Rotation)
		: base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_v3Rotation = v3Rotation;	
	}
	
	public CTriggerUpdateRotation(float fStartTime, float fDurationTime, int iIndex, Quaternion qRotation)
		: base(fStartTime, fDurationTime, iIndex)
	{
		m_v3Rotation = qRotation.eulerAngles;	
	}
	
	public CTriggerUpdateRotation(float fStartTime, float fDurationTime, short sVisualIndex, Quaternion qRotation)
		: base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_v3Rotation = qRotation.eulerAngles;	
	}
	
	public override void Start()
	{
	}
	
	public override void OnDestroy()
	{
	}
	
	public override void Update()
	{
		// For example, start 10, end 12 and Time.time 11 give elapsed 1 of 2; if CalPercent
		// returns that ratio, 180 degrees are added to x.
		float fPercent = CDefine.CalPercent(fEndTime - fStartTime, Time.time - fStartTime);
		
		if(sVisualIndex != 0)
		{
            CVisualManager pStartInitManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;

            CVisual pVisual = pStartInitManager.GetVisual(sVisualIndex);
			if(pVisual != null)
			{
				Vector3 v3Rotation = m_v3Rotation;
				
				v3Rotation.x += fPercent*360;
					
				pVisual.pTransform.rotation = Quaternion.identity;
				pVisual.pTransform.Rotate(v3Rotation);
			}
		}
		else
		{
            CUnitManager pUnitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;


			CUnit pUnit = pUnitManager.GetUnit(iIndex);
			if(pUnit != null)
			{
				// The unit's move data receives only the base angles; the spin offset is applied
				// to the visual transform alone.
				pUnit.pMove.vRotation = m_v3Rotation;
				
				if(pUnit.pVisual != null)
				{
					Vector3 v3Rotation = m_v3Rotation;
					
					v3Rotation.x += fPercent*360;
					
					pUnit.pVisual.pTransform.rotation = Quaternion.identity;
					pUnit.pVisual.pTransform.Rotate(v3Rotation);
				}
			}
		}
	}
}
