/*
 * Keeps a player's combat state on top of CUnitInfo: equipped skill slots with gauges and charge
 * counters, counts of hits, combos and kills, the list of skill instances now in effect, and many
 * stat values. ChargeSkillGage adds one amount to every equipped skill gauge, to the avoid gauge
 * and to the character charge gauge, and IsPossibleActiveSkill reads those gauges to decide
 * whether a slot may fire. Each private m_ stat field stores its value plus a CDefine constant and
 * its property adds or subtracts that constant, so the fields must be read and written only
 * through the properties. ClearHitCount resets the counters and destroys the active skills.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// PlayerInfo class for storing information of player
public class CPlayerInfo : CUnitInfo
{
    /// <summary>
    /// One equipped skill slot: its gauge and maximum, the stored charges of a multi-charge skill,
    /// and option levels keyed by option index.
    /// </summary>
    public class cEquipSkill
    {
        public byte btSlot;
        public float fSkillGage;
        public float fMaxSkillGage;
        public byte btActiveLevel;

        /// <summary>
        /// A btChargeMax of 0 marks a single-use skill; above 0, ChargeSkillGage banks up to that
        /// many charges in btChargeCount.
        /// </summary>
        public byte btChargeMax;
        public byte btChargeCount;
        public byte btChargeAdd;

        public bool bChargeUseAll;
        public bool bInactiveEvade;

        public int iIndex;
        public Dictionary<int, byte> dicOption = new Dictionary<int,byte>();    //option 인덱스, 레벨

        /// <summary>
        /// An option that is not in the dictionary reads as level 0.
        /// </summary>
        public byte GetOptionLevel(int iIndex)
        {
            if (dicOption.ContainsKey(iIndex))
                return dicOption[iIndex];

            return 0;
        }
        public byte GetOptionLevel(stSkillOption.e_Type eType)
        {
            // The key is the enum value plus one, so enum value 0 reads key 1; the int overload
            // uses the key as given.
            if (dicOption.ContainsKey((int)eType + 1))
                return dicOption[(int)eType + 1];

            return 0;
        }
    }

    public stCharacterInfo sCharacterInfo;

    /// <summary>
    /// Character-level charges, filled by the second half of ChargeSkillGage only when btChargeMax
    /// is above 0.
    /// </summary>
    public byte btChargeCount;
    public byte btChargeMax;
    public float fChargeCooltime;

    /// <summary>
    /// 255 is the default slot, and GetUseEquipSkill returns null unless some equipped slot has
    /// that number.
    /// </summary>
    public byte btUseSkillSlot = 255;       //죽을때까지는 사용한 슬롯을 유지하고 있어야 한다.(때에 따라 리스트에서  찾으려면 유지한 슬롯이 필요하다.)

    public bool bAutoFireForce;
    public bool bAutoFireSkill;

    public int iShootCount;
    public int iHittedCount;
    public int iHitCount;
    public int iHitCriticalCount;
    public byte btComboCount;
    public float fComboFireTime;
    public float fMonsterKillTime;
    public byte btMonsterKillComboCount;

    /// <summary>
    /// Starting at the constant itself makes the property read 0 before anything is assigned.
    /// </summary>
    private int m_iRewardGold = CDefine.ANTI_CHEAT_I;
    private int m_iPrevHunterGold = CDefine.ANTI_CHEAT_I;
    private float m_fAvoidGage = CDefine.ANTI_CHEAT_F;
    private int m_iRewardExp = CDefine.ANTI_CHEAT_I;

    public bool bConsumeEagleEye;
    public bool bConsumeMagicShield;

    public bool bReserveCombo1;    //어느 계단에 대기중인 경우
    public bool bReserveCombo2;
    public bool bReserveCombo3;
    public bool bReserveCombo4;

    public Vector3 v3HuntingPrevPosition = Vector3.zero;

    public int iDashTargetIndex;

    public List<cEquipSkill> lstEquipSkill = new List<cEquipSkill>();
    public List<stSkillPassive> lstPassiveSkill = new List<stSkillPassive>();
    public byte btUsePotionCount;   //포션 사용 확률 부족시 갯수 확인 용

    /// <summary>
    /// Counts kills per key; AddKillMonster starts a new key at 1.
    /// </summary>
    private Dictionary<int, int> m_dicKillMonster = new Dictionary<int, int>();     //key: monster base index, value: kill count
    /// <summary>
    /// Sums points per index; GetKillPoint treats index 0 as the total over all keys.
    /// </summary>
    private Dictionary<int, int> m_dicKillPoint = new Dictionary<int, int>();

    private float m_fAimSpeed = CDefine.ANTI_CHEAT_F;
    private float m_fAttackSpeed = CDefine.ANTI_CHEAT_F;
    private float m_fMoveSpeed = CDefine.ANTI_CHEAT_F;
    private float m_fCritical = CDefine.ANTI_CHEAT_F;
    private float m_fCriticalDamage = CDefine.ANTI_CHEAT_F;
    private float m_fSkillDamage = CDefine.ANTI_CHEAT_F;
    private float m_fSkillCoolTimeReduce = CDefine.ANTI_CHEAT_F;
    private float m_fDamageReduce = CDefine.ANTI_CHEAT_F;
    private float m_fMeleeDamageReduce = CDefine.ANTI_CHEAT_F;
    private float m_fRangeDamageReduce = CDefine.ANTI_CHEAT_F;
    private float m_fHPBlood = CDefine.ANTI_CHEAT_F;
    private float m_fStateTimeReduce = CDefine.ANTI_CHEAT_F;
    private float m_fAvoidDistance = CDefine.ANTI_CHEAT_F;
    private float m_fAvoidCoolTime = CDefine.ANTI_CHEAT_F;
    private float m_fRegistFire = CDefine.ANTI_CHEAT_F;
    private float m_fRegistWater = CDefine.ANTI_CHEAT_F;
    private float m_fRegistEarth = CDefine.ANTI_CHEAT_F;
    private float m_fRegistWind = CDefine.ANTI_CHEAT_F;
    private float m_fRegistHoly = CDefine.ANTI_CHEAT_F;
    private float m_fRegistDark = CDefine.ANTI_CHEAT_F;
    private float m_fAddMoveSpeed = CDefine.ANTI_CHEAT_F;
    private float m_fOpHP = CDefine.ANTI_CHEAT_F;
    private float m_fOpAttack = CDefine.ANTI_CHEAT_F;
    private float m_fOpDeffence = CDefine.ANTI_CHEAT_F;
    private float m_fOpHPInc = CDefine.ANTI_CHEAT_F;
    private float m_fOpAttackInc = CDefine.ANTI_CHEAT_F;
    private float m_fOpDeffenceInc = CDefine.ANTI_CHEAT_F;
    private float m_fSearchRange = CDefine.ANTI_CHEAT_F;
    private float m_fChargeGage = CDefine.ANTI_CHEAT_F;
    private float m_fDamageReflect = CDefine.ANTI_CHEAT_F;

    public bool bNoSkill;
    public bool bNoHit;
    public bool bNoDotge;

    public List<int> lstHitUnitIndex = new List<int>();
    /// <summary>
    /// New skills are appended, so index 0 is the oldest, which RemoveSkillLeaveMaxSkillSlot
    /// depends on.
    /// </summary>
    public List<CPlayerSkill> lstPlayerSkill = new List<CPlayerSkill>();

    // 2015-03-23
    public void ClearHitCount()
    {
        // Besides the counters, this clears the inherited bDied and sets the three bNo flags to
        // true; the kill dictionaries are left alone and have their own Clear methods.
        bDied = false;

        iShootCount = 0;
        iHittedCount = 0;
        iHitCount = 0;
        iHitCriticalCount = 0;
        btComboCount = 0;
        fComboFireTime = 0.0f;
        fMonsterKillTime = 0.0f;
        btMonsterKillComboCount = 0;

        iRewardExp = 0;
        iRewardGold = 0;
        iPrevHunterGold = 0;
        iDashTargetIndex = 0;

        fAvoidGage = 0.0f;
        fChargeGage = 0.0f;

        btUsePotionCount = 0;

        bNoSkill = true;
        bNoHit = true;
        bNoDotge = true;
        

        // Done last, so every active skill gets OnDestroy before the list is emptied.
        ClearPlayerSKill();
    }

    //지속형 갱신
    public void ChangeSkillMaxGauge(byte btSlot, float fMaxSkillGage)
    {
        for (byte i = 0; i < lstEquipSkill.Count; i++)
        {
            cEquipSkill pEquip = lstEquipSkill[i];
            // Only the first entry with a matching slot is updated.
            if (pEquip != null && pEquip.btSlot == btSlot)
            {
                pEquip.fMaxSkillGage = fMaxSkillGage;
                break;
            }
        }
    }

    //스킬 사용 가능하게 강제 변경 및 상승된 스킬 슬롯이 장착된 것 처럼 처리
    public void ChargeSkillGageMax()
    {
        for (byte i = 0; i < lstEquipSkill.Count; i++)
        {
            cEquipSkill pEquip = lstEquipSkill[i];
            // Every equipped skill becomes full at once; the charge counters do not change.
            if (pEquip != null)
                pEquip.fSkillGage = pEquip.fMaxSkillGage;
        }
    }

    // charge skill
    public void ChargeSkillGage(float fValue)
    {   
        for (byte i = 0; i < lstEquipSkill.Count; i++)
        {
            cEquipSkill pEquip = lstEquipSkill[i];
            if (pEquip != null)
            {
                // Example: max 10, gauge 9, add 3 gives 12; with btChargeMax 0 it is clamped to
                // 10. With btChargeMax 3 and count 0, the count becomes 1 and the gauge drops to 0
                // to fill the next charge, and at count 3 it is held at the maximum. The test is
                // strict, so a gauge exactly at its maximum adds no charge.
                pEquip.fSkillGage += fValue;
                if (pEquip.fMaxSkillGage < pEquip.fSkillGage)
                {
                    if (pEquip.btChargeMax == 0)
                    {
                        pEquip.fSkillGage = pEquip.fMaxSkillGage;
                    }
                    else
                    {   // Multi Skill
                        if (pEquip.btChargeMax > pEquip.btChargeCount)
                        {
                            ++pEquip.btChargeCount;

                            if (pEquip.btChargeMax <= pEquip.btChargeCount)
                                pEquip.fSkillGage = pEquip.fMaxSkillGage;
                            else
                                pEquip.fSkillGage = 0.0f;
                        }
                    }
                }
            }
        }

        // charge avoid
        fAvoidGage += fValue;
        // The avoid gauge is capped at fAvoidCoolTime, and reaching that value counts as full.
        if (fAvoidCoolTime < fAvoidGage)
            fAvoidGage = fAvoidCoolTime;

        // charge character skill
        if (0 < btChargeMax)
        {
            fChargeGage += fValue;


            // Works like the multi-charge slots: going past fChargeCooltime banks a charge and
            // restarts the gauge at 0, or holds it at fChargeCooltime once the count reaches
            // btChargeMax.
            if(fChargeCooltime < fChargeGage && btChargeMax > btChargeCount)
            {
                ++btChargeCount;

                if (btChargeMax <= btChargeCount)
                        fChargeGage = fChargeCooltime;
                else
                    fChargeGage = 0.0f;
            }
        }
    }

    // reset skill gage
    public void ResetSkillGage()
    {
        for (byte i = 0; i < lstEquipSkill.Count; i++)
        {
            cEquipSkill pEquip = lstEquipSkill[i];
            if (pEquip != null)
                pEquip.fSkillGage = 0.0f;
        }
    }

    // Reset combo gage
    public void ResetComboGage()
    {
        fComboFireTime = 0.0f;
        btComboCount = 0;
        btMonsterKillComboCount = 0;
    }

    public cEquipSkill GetUseEquipSkill()
    {
        for (byte i = 0; i < lstEquipSkill.Count; i++)
        {
            cEquipSkill pEquip = lstEquipSkill[i];
            // Finds the slot recorded in btUseSkillSlot, first match only.
            if (pEquip != null && pEquip.btSlot == btUseSkillSlot)
                return pEquip;
        }

        return null;
    }
    /// 현재 적용중인 스킬의 리스트를 정리한다
    public void ClearPlayerSKill()
    {
        CPlayerSkill pPlayerSkill = null;
        // The index does not advance after RemoveAt, because later entries shift down into it;
        // null entries are stepped over and removed by the Clear that follows.
        for (int i = 0; i < lstPlayerSkill.Count; )
        {
            pPlayerSkill = lstPlayerSkill[i];
            if (pPlayerSkill != null)
            {
                // The entry is taken off the list before OnDestroy runs on it.
                lstPlayerSkill.RemoveAt(i);
                pPlayerSkill.OnDestroy();
                pPlayerSkill = null;
            }
            else ++i;
        }

        lstPlayerSkill.Clear();
    }
    
    /// 현재 플레이어가 스킬 사용중인지 체크
    /// 가지고 있는 인덱스의 스킬을 사용중이라면 사용중인 스킬을 리턴
    public CPlayerSkill GetHavePlayerSkill(int iIndex)
    {
        CPlayerSkill pPlayerSkill = null;
        for (int i = 0; i < lstPlayerSkill.Count; i++)
        {
            pPlayerSkill = lstPlayerSkill[i];
            if (pPlayerSkill == null) continue;

            // Matches on the equipped skill's index, not its slot, and returns the first match.
            if (pPlayerSkill.pEquipSkill.iIndex == iIndex)
                return pPlayerSkill;
        }

        return null;
    }
    //플레이어가 스킬을 사용중인가?
    public bool ActivePlayerSkill()
    {
        // True for any non-empty list, even one that holds only nulls.
        return (lstPlayerSkill.Count == 0) == false;
    }

    public CPlayerSkill GetActivePlayerSkill()
    {
        CPlayerSkill pPlayerSkill = null;
        for (int i = 0; i < lstPlayerSkill.Count; i++)
        {
            pPlayerSkill = lstPlayerSkill[i];
            if (pPlayerSkill == null) continue;

            // Returns the first non-null entry, which is the oldest one in effect.
            return pPlayerSkill;
        }
        return null;
    }
    /// 현재 적용중인 스킬을 체크
    /// 사용하고 있는 스킬중 슬롯이 일치할때 사용중으로 간주
    public CPlayerSkill GetHavePlayerSkill(byte btSlot)
    {
        CPlayerSkill pPlayerSkill = null;
        for (int i = 0; i < lstPlayerSkill.Count; i++)
        {
            pPlayerSkill = lstPlayerSkill[i];
            if (pPlayerSkill == null) continue;

            if (pPlayerSkill.pEquipSkill.btSlot == btSlot)
                return pPlayerSkill;
        }

        return null;
    }
    
    /// 현재 장착중인 스킬정보를 리턴
    /// 스킬 슬롯번호의 인덱스로 리턴
    public cEquipSkill GetEquipSkillInfo(byte btSlot)
    {
        // Unlike the other lookups there is no null check on entries; the first matching slot
        // wins.
        for (int i = 0; i < lstEquipSkill.Count; i++)
            if (lstEquipSkill[i].btSlot == btSlot)
                return lstEquipSkill[i];

        return null;
    }

    /// 현재 장착중인 스킬 중에서 슬롯번호에 해당하는 스킬을 사용할 수 있는지 체크
    public bool IsPossibleActiveSkill(byte btSlot)
    {
        // A slot may fire only when no skill at all is in effect; then it needs a full gauge or
        // one banked charge, so max 10, gauge 4, btChargeMax 3, count 1 gives true.
        if (IsPossibleUseSkill(btSlot) == null)
        {
            for (byte i = 0; i < lstEquipSkill.Count; i++)
            {
                cEquipSkill pEquip = lstEquipSkill[i];
                if (pEquip != null)
                {
                    if (pEquip.btSlot == btSlot)
                    {
                        return (pEquip.fMaxSkillGage <= pEquip.fSkillGage)
                            || (0 < pEquip.btChargeMax && 0 < pEquip.btChargeCount);
                    }
                }
            }
        }

        return false;
    }

    /// 현재 장착중인 스킬 중에서 슬롯번호에 해당하는 스킬이 충전이 되었는지 체크
    /// 마스터리 스킬 활성화의 변동사항 예외처리를 위한 추가
    public bool IsSkillGaugeActive(byte btSlot)
    {
        for (byte i = 0; i < lstEquipSkill.Count; i++)
        {
            cEquipSkill pEquip = lstEquipSkill[i];
            if (pEquip != null)
            {
                if (pEquip.btSlot == btSlot)
                    return pEquip.fMaxSkillGage <= pEquip.fSkillGage;
            }
        }

        return false;
    }

    /// <summary>
    /// The slot argument is not consulted; this returns the first non-null active skill of any
    /// slot, just as GetActivePlayerSkill does.
    /// </summary>
    public CPlayerSkill IsPossibleUseSkill(byte btSlot)
    {
        CPlayerSkill pPlayerSkill = null;
        for (int i = 0; i < lstPlayerSkill.Count; i++)
        {
            pPlayerSkill = lstPlayerSkill[i];
            if (pPlayerSkill == null) continue;

            return pPlayerSkill;
        }

        return null;
    }
    //스킬리스트에 있는 스킬리스트가 최대 개수를 넘어서면 제일 오래된 것 부터 제거
    public void RemoveSkillLeaveMaxSkillSlot()
    {
        // Drops one oldest skill, with OnDestroy, only when more than three are in effect, so a
        // list of five becomes four per call.
        if (3 < lstPlayerSkill.Count)
        {
            lstPlayerSkill[0].OnDestroy();
            lstPlayerSkill.RemoveAt(0);
        }    
    }
    // 스킬 사용중 리스트에서 해당 스킬을 제거
    // 실제 대상 객체 삭제는 별도 루틴 필요(고정형 스킬 삭제 처리 방식에 의존)
    public void RemoveSkill(CPlayerSkill pPlayerSkill)
    {
        // OnDestroy is not called here, so the caller stays responsible for destroying the object.
        lstPlayerSkill.Remove(pPlayerSkill);
    }

    public void AddSkill(CPlayerSkill pPlayerSkill)
    {
        lstPlayerSkill.Add(pPlayerSkill);
    }

    public void AddKillMonster(int iMonster)
    {
        // The first kill of a monster index stores 1; later kills add one.
        if (m_dicKillMonster.ContainsKey(iMonster) == false)
        {
            m_dicKillMonster.Add(iMonster, 1);
        }
        else m_dicKillMonster[iMonster]++;
    }

    public void AddKillPoint(int iIndex, int iCount)
    {
        if (m_dicKillPoint.ContainsKey(iIndex) == false)
        {
            // A new index starts at iCount, and later calls add to it.
            m_dicKillPoint.Add(iIndex, iCount);
        }
        else m_dicKillPoint[iIndex] += iCount;
    }

    public int GetKillPoint(int iIndex)
    {
        // Example: points {5: 2, 7: 3} give 5 for index 0, 3 for index 7 and 0 for an index that
        // is not present.
        if (iIndex == 0)
        {
            int iTotalCount = 0;
            foreach (int iKey in m_dicKillPoint.Keys)
            {
                iTotalCount += m_dicKillPoint[iKey];
            }
            return iTotalCount;
        }
        
        
        if (m_dicKillPoint.ContainsKey(iIndex))
            return m_dicKillPoint[iIndex];

        return 0;
    }

    public void ClearKillPoint()
    {
        m_dicKillPoint.Clear();
    }

    public Dictionary<int, int> GetKillMonster()
    {
        // The live internal dictionary is returned, so changes the caller makes alter this
        // player's counts.
        return m_dicKillMonster;
    }

    public void ClearKillMonster()
    {
        m_dicKillMonster.Clear();
    }

    // 패시브 스킬 수행 리스트에서 해당 조건과 일치하는 스킬의 정보를 리턴
    public stSkillPassive SkillRunPassive(e_InvokeType eInvokeType, int iCondition)
    {
        // Returns the first passive whose invoke type matches and whose iInvokeCondition is at
        // least iCondition; with no match a default struct comes back, which callers must tell
        // apart by its field values.
        for (int i = 0; i < lstPassiveSkill.Count; i++)
        {
            if (lstPassiveSkill[i].eInvokeType == eInvokeType)
            {
                if (lstPassiveSkill[i].iInvokeCondition >= iCondition)
                    return lstPassiveSkill[i];
            }
        }

        return new stSkillPassive();
    }

    //프로퍼티 경유 값 반환
    public int iRewardGold
    {
        // Example: setting 100 stores the constant plus 100, and the getter subtracts the constant
        // again to give 100; ClearHitCount's set of 0 stores the constant itself.
        get { return m_iRewardGold - CDefine.ANTI_CHEAT_I; }
        set { m_iRewardGold = CDefine.ANTI_CHEAT_I + value; }
    }

    //프로퍼티 경유 값 반환
    public int iPrevHunterGold
    {
        get { return m_iPrevHunterGold - CDefine.ANTI_CHEAT_I; }
        set { m_iPrevHunterGold = CDefine.ANTI_CHEAT_I + value; }
    }

    //프로퍼티 경유 값 반환
    public float fAvoidGage
    {
        get { return m_fAvoidGage - CDefine.ANTI_CHEAT_F; }
        // ChargeSkillGage reads and writes this on every call; float addition and subtraction
        // through the offset can shift the value slightly.
        set { m_fAvoidGage = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public int iRewardExp
    {
        get { return m_iRewardExp - CDefine.ANTI_CHEAT_I; }
        set { m_iRewardExp = CDefine.ANTI_CHEAT_I + value; }
    }

    //프로퍼티 경유 값 반환
    public float fAimSpeed
    {
        get { return m_fAimSpeed - CDefine.ANTI_CHEAT_F; }
        set { m_fAimSpeed = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fAttackSpeed
    {
        get { return m_fAttackSpeed - CDefine.ANTI_CHEAT_F; }
        set { m_fAttackSpeed = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fMoveSpeed
    {
        get { return m_fMoveSpeed - CDefine.ANTI_CHEAT_F; }
        set { m_fMoveSpeed = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fCritical
    {
        get { return m_fCritical - CDefine.ANTI_CHEAT_F; }
        set { m_fCritical = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fCriticalDamage
    {
        get { return m_fCriticalDamage - CDefine.ANTI_CHEAT_F; }
        set { m_fCriticalDamage = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fSkillDamage
    {
        get { return m_fSkillDamage - CDefine.ANTI_CHEAT_F; }
        set { m_fSkillDamage = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fSkillCoolTimeReduce
    {
        get { return m_fSkillCoolTimeReduce - CDefine.ANTI_CHEAT_F; }
        set { m_fSkillCoolTimeReduce = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fDamageReduce
    {
        get { return m_fDamageReduce - CDefine.ANTI_CHEAT_F; }
        set { m_fDamageReduce = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fMeleeDamageReduce
    {
        get { return m_fMeleeDamageReduce - CDefine.ANTI_CHEAT_F; }
        set { m_fMeleeDamageReduce = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRangeDamageReduce
    {
        get { return m_fRangeDamageReduce - CDefine.ANTI_CHEAT_F; }
        set { m_fRangeDamageReduce = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fHPBlood
    {
        get { return m_fHPBlood - CDefine.ANTI_CHEAT_F; }
        set { m_fHPBlood = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fStateTimeReduce
    {
        get { return m_fStateTimeReduce - CDefine.ANTI_CHEAT_F; }
        set { m_fStateTimeReduce = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fAvoidDistance
    {
        get { return m_fAvoidDistance - CDefine.ANTI_CHEAT_F; }
        set { m_fAvoidDistance = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fAvoidCoolTime
    {
        get { return m_fAvoidCoolTime - CDefine.ANTI_CHEAT_F; }
        // Caps fAvoidGage in ChargeSkillGage.
        set { m_fAvoidCoolTime = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRegistFire
    {
        get { return m_fRegistFire - CDefine.ANTI_CHEAT_F; }
        set { m_fRegistFire = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRegistWater
    {
        get { return m_fRegistWater - CDefine.ANTI_CHEAT_F; }
        set { m_fRegistWater = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRegistEarth
    {
        get { return m_fRegistEarth - CDefine.ANTI_CHEAT_F; }
        set { m_fRegistEarth = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRegistWind
    {
        get { return m_fRegistWind - CDefine.ANTI_CHEAT_F; }
        set { m_fRegistWind = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRegistHoly
    {
        get { return m_fRegistHoly - CDefine.ANTI_CHEAT_F; }
        set { m_fRegistHoly = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fRegistDark
    {
        get { return m_fRegistDark - CDefine.ANTI_CHEAT_F; }
        set { m_fRegistDark = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fAddMoveSpeed
    {
        get { return m_fAddMoveSpeed - CDefine.ANTI_CHEAT_F; }
        set { m_fAddMoveSpeed = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fOpHP
    {
        get { return m_fOpHP - CDefine.ANTI_CHEAT_F; }
        set { m_fOpHP = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fOpAttack
    {
        get { return m_fOpAttack - CDefine.ANTI_CHEAT_F; }
        set { m_fOpAttack = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fOpDeffence
    {
        get { return m_fOpDeffence - CDefine.ANTI_CHEAT_F; }
        set { m_fOpDeffence = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fOpHPInc
    {
        get { return m_fOpHPInc - CDefine.ANTI_CHEAT_F; }
        set { m_fOpHPInc = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fOpAttackInc
    {
        get { return m_fOpAttackInc - CDefine.ANTI_CHEAT_F; }
        set { m_fOpAttackInc = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fOpDeffenceInc
    {
        get { return m_fOpDeffenceInc - CDefine.ANTI_CHEAT_F; }
        set { m_fOpDeffenceInc = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fSearchRange
    {
        get { return m_fSearchRange - CDefine.ANTI_CHEAT_F; }
        set { m_fSearchRange = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fChargeGage
    {
        get { return m_fChargeGage - CDefine.ANTI_CHEAT_F; }
        // Compared with fChargeCooltime in ChargeSkillGage and set to 0 by ClearHitCount.
        set { m_fChargeGage = CDefine.ANTI_CHEAT_F + value; }
    }

    //프로퍼티 경유 값 반환
    public float fDamageReflect
    {
        get { return m_fDamageReflect - CDefine.ANTI_CHEAT_F; }
        set { m_fDamageReflect = CDefine.ANTI_CHEAT_F + value; }
    }
}
