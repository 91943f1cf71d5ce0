/*
 * Keeps this object's transform following a unit each frame once SetParentUnit supplies the unit.
 * With bCalpos true, it sits above the unit: at the visual root offset by the unit's height when
 * no bone name is set, otherwise at the named socket plus a fifth of the height. With bCalpos
 * false, it copies the visual's local position.
 */
using UnityEngine;

public class CStunStartPosition : MonoBehaviour
{
    private CUnit m_pUnit;
    private Transform pTransform;
    private string m_strBip = string.Empty;
    private bool m_bCalposY = true;

    private void Start()
    {
        pTransform = transform;
    }

    public void Update()
    {
        if (m_pUnit != null)
        {
            if (m_bCalposY)
            {
                if (string.IsNullOrEmpty(m_strBip))
                {
                    Vector3 v3Pos = Vector3.zero;
                    // For example, height 3 gives an offset of (0, 4, -1).
                    v3Pos.y = m_pUnit.GetHeight() + 1f;
                    v3Pos.z = -m_pUnit.GetHeight() / 3f;
                    pTransform.localPosition = m_pUnit.pVisual.pTransform.position + v3Pos;
                }
                else if(m_pUnit.pVisual.dicBipSocket.ContainsKey(m_strBip))
                {
                    Vector3 v3Pos = Vector3.zero;
                    v3Pos.y = m_pUnit.GetHeight() / 5f;
                    pTransform.localPosition = m_pUnit.pVisual.dicBipSocket[m_strBip].position + v3Pos;
                }
            }
            else
                pTransform.localPosition = m_pUnit.pVisual.pTransform.localPosition;
        }
    }

    public void SetParentUnit(CUnit pUnit, string strBip, bool bCalpos = true)
    {
        m_pUnit = pUnit;
        m_strBip = strBip;
        m_bCalposY = bCalpos;
    }
}
