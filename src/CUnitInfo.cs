/*
 * Holds a unit's combat state: an id, flags for hit, attack, death, motion and revival, indices of
 * the attacking unit and skill, and invulnerability timers. HP, max HP, attack, defence and HP
 * recovery are stored with CDefine.ANTI_CHEAT_F added and have it subtracted again in their
 * properties, so the raw fields never hold the plain values.
 */
using UnityEngine;


public class CUnitInfo
{
    public long lGUID                       = 0;

    /// <summary>
    /// Starting at the offset makes each property read 0 until set. Example: setting fHP to 100
    /// stores 100 plus the offset, and reading subtracts it again, subject to float rounding.
    /// </summary>
    private float m_fHP                     = CDefine.ANTI_CHEAT_F;
    private float m_fMaxHP                  = CDefine.ANTI_CHEAT_F;

    private float m_fAttack                 = CDefine.ANTI_CHEAT_F;
    private float m_fDeffence = CDefine.ANTI_CHEAT_F;

    private float m_fRecoverHP              = CDefine.ANTI_CHEAT_F;

    public bool bDBSave                     = false;

    public bool bHitted                     = false;
    public bool bAttacked                   = false;

    public bool bDied                       = false;
    public bool bMotionStop                 = false;
    public bool bRevival                    = false;
    public bool bRevivalIng                 = false;

    /// <summary>
    /// Both indices start at -1.
    /// </summary>
    public int iAttackedUnitIndex           = -1;
    public int iAttackedSkillIndex          = -1;

    public float fUnBeatableTime = 0f;      // 무적 상태.
    public float fUnBeatableFinalShot = 0f;
    
    public bool bRoll         = false;

    public CUnitInfo()
    {
    }

    public void OnDestroy()
    {
    }

    // 초기화.
    public void Init()
    {
    }

    public CUnitInfo CloneUnitInfo()
    {
        return null;
    }

    public float fHP
    {
        get {
            return m_fHP - CDefine.ANTI_CHEAT_F;
        }

        set {
            m_fHP = CDefine.ANTI_CHEAT_F + value;
        }
    }
    public float fMaxHP
    {
        get {
            return m_fMaxHP - CDefine.ANTI_CHEAT_F;
        }
        set {
            m_fMaxHP = CDefine.ANTI_CHEAT_F + value;
        }
    }
    public float fAttack
    {
        get {
            return m_fAttack - CDefine.ANTI_CHEAT_F;
        }
        set {
            m_fAttack = CDefine.ANTI_CHEAT_F + value;
        }
    }
    public float fDeffence
    {
        get {
            return m_fDeffence - CDefine.ANTI_CHEAT_F;
        }
        set {
            m_fDeffence = CDefine.ANTI_CHEAT_F + value;
        }
    }
    public float fRecoverHP
    {
        get {
            return m_fRecoverHP - CDefine.ANTI_CHEAT_F;
        }
        set {
            m_fRecoverHP = CDefine.ANTI_CHEAT_F + value;
        }
    }
}
