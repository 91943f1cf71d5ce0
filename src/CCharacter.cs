/*
 * Holds one character's progression (experience, level, skill points, skill option levels,
 * equipment upgrades, passives) and rebuilds that character's combat figures on a shared
 * CPlayerInfo. Many int, byte and float values live in private backing fields offset by a CDefine
 * constant; their properties subtract the constant on read and add it on write, so the backing
 * fields must only be touched through those properties. During a hunt, AddHunterInfo,
 * AddHunterGold and AddSkillGold add reward experience, gold and catch counts to pPlayer and
 * dicHunterInfo. ResultLevelUp then folds the reward experience into iExperience, capped at the
 * level-100 amount, and on a level gain calls ResetStatsPoint. ResetStatsPoint first runs
 * InitCharacter to reload base stats for the new level, then layers equipment upgrades and
 * cleared-map relic bonuses onto pPlayer. ResetExperience clears the per-hunt totals afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 캐릭터 정보
/// </summary>
public partial class CCharacter
{
    // 일부 정보 암호화

    private int m_iExperience = CDefine.ANTI_CHEAT_I;           // 경험치
    /// <summary>
    /// Each m_ field starts at its ANTI_CHEAT constant, so its property reads 0 until something is
    /// assigned.
    /// </summary>
    private int m_iRewardExp = CDefine.ANTI_CHEAT_I;            // 지급받은 경험치
    private int m_iRewardGold = CDefine.ANTI_CHEAT_I;           // 지급받은 골드
    /// <summary>
    /// Number of levels gained in the last ResultLevelUp; ResetExperience sets it back to 0.
    /// </summary>
    private byte m_btPlusLevel = CDefine.ANTI_CHEAT_BT;         // 획득레벨
    /// <summary>
    /// Recomputed from iExperience each time InitCharacter runs.
    /// </summary>
    private byte m_btLevel = CDefine.ANTI_CHEAT_BT;             // 레벨
    /// <summary>
    /// Filled by SetHunterRank from the number of cleared maps.
    /// </summary>
    private byte m_btHunterRank = CDefine.ANTI_CHEAT_BT;        // 헌터랭크
    private byte m_btSkillPoint = CDefine.ANTI_CHEAT_BT;        // 스킬포인트
    /// <summary>
    /// AddSkillOption raises it by one per option level and ResetSkill zeroes it; GetRestSkillPoint
    /// subtracts it from btSkillPoint.
    /// </summary>
    private byte m_btUseSkillPoint = CDefine.ANTI_CHEAT_BT;     // 사용한 스킬포인트

    /// <summary>
    /// Replaced with the table name whenever InitCharacter runs.
    /// </summary>
    public string strName = "이름없음";                        // 이름
    public short sMaxInvenSize = 30;                            // 인벤토리 사이즈

    /// <summary>
    /// Flat table of option levels indexed as (position of the skill in the character's active
    /// list) * 6 + (position of the option in that skill's list), as computed by GetOptionNo and
    /// GetOptionLevel. The 18 slots cover three skills of six options each; the third skill's fifth
    /// option maps to 2 * 6 + 4 = 16.
    /// </summary>
    public byte[] arrSkillOptionLevel = new byte[18];

    // 일부 정보 암호화
    private float m_fBaseHP = CDefine.ANTI_CHEAT_F;
    /// <summary>
    /// The base stats below are loaded per level by InitCharacter and copied into pPlayer by
    /// ResetStatsPoint before any bonuses are added.
    /// </summary>
    private float m_fBaseAttack = CDefine.ANTI_CHEAT_F;
    private float m_fBaseDeffence = CDefine.ANTI_CHEAT_F;
    private float m_fAttackSpeed = CDefine.ANTI_CHEAT_F;    // 공격속도
    private float m_fCritical = CDefine.ANTI_CHEAT_F;       // 치명타 확률 ( 1/m_fCritical )
    private float m_fMoveSpeed = CDefine.ANTI_CHEAT_F;      // 이동속도
    private float m_fAvoidDistance = CDefine.ANTI_CHEAT_F;  // 회피 거리
    private float m_fAvoidCoolTime = CDefine.ANTI_CHEAT_F;  // 회피 쿨타임
    /// <summary>
    /// This field and the next are a snapshot of pPlayer's HP, taken by SetHpLog.
    /// </summary>
    private float m_fLogHpNow = CDefine.ANTI_CHEAT_F;       // 미션시작전 로그 Hp
    private float m_fLogHpMax = CDefine.ANTI_CHEAT_F;       // 미션시작전 로그 MaxHp
    private float m_fSearchRange = CDefine.ANTI_CHEAT_F;    // 시야거리
    /// <summary>
    /// Unlike the other base stats, this comes from the character entry itself, not from the
    /// per-level status row.
    /// </summary>
    private float m_fChargeCooltime = CDefine.ANTI_CHEAT_F; // Charge 스킬 시간
    public List<int> lstConsume = new List<int>();          // 소모품

    /// <summary>
    /// Appended to by AddSkillPassive with no duplicate indexes. ResetStatsPoint hands this same
    /// list object to pPlayer, so later additions are visible there too.
    /// </summary>
    public List<stSkillPassive> lstPassive = new List<stSkillPassive>();  // 장착 패시브 인덱스
    public byte btSkillSlot = 3;                            // 스킬 슬롯 갯수
    /// <summary>
    /// Holds at most one entry per item index while it is changed only through SetUpgradeItem.
    /// ResetStatsPoint turns each entry into stat bonuses.
    /// </summary>
    public List<stItemUpgrade> lstItemUpgrade = new List<stItemUpgrade>();  // 장착 아이템 업그레이드 단계
    /// <summary>
    /// Maps a caught card index to how many were caught this hunt. AddHunterInfo fills it,
    /// ResetExperience clears it, and GetHuntMonster returns the live object.
    /// </summary>
    private Dictionary<int, int> dicHunterInfo = new Dictionary<int, int>(); // 헌팅 정보
    /// <summary>
    /// Skill index to level. SetDefaultSkillLevel replaces it wholesale through the dicSkillLevel
    /// property.
    /// </summary>
    private Dictionary<int, byte> m_dicSkillLevel = new Dictionary<int, byte>();  // Key : 스킬인덱스 Value : 레벨

    /// <summary>
    /// The single CPlayerInfo that GetMainPlayer and GetPlayer return, and that all reward and stat
    /// code writes to.
    /// </summary>
    public CPlayerInfo pPlayer = new CPlayerInfo();

    public CInput.e_JoypadType eJoypadType = CInput.e_JoypadType.F;

    #region 인터페이스.
    /// <summary>
    /// 캐릭터 생성자
    /// </summary>
    public CCharacter()
    {

    }

    public void OnDestroy()
    {

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {

    }

    #endregion




    #region 캐릭터 정보 교환 함수(인터페이스, 프로퍼티)

    /// <summary>
    /// 스킬 레벨 업
    /// </summary>
    public void AddSkillOption(byte btOption)
    {
        // An out-of-range option index is ignored completely, so no skill point is counted. No
        // check against the remaining points is made here. The byte level wraps past 255.
        if (btOption < arrSkillOptionLevel.Length)
        {
            // 스킬포인트를 하나 더 사용했다고 처리.
            btUseSkillPoint += 1;

            arrSkillOptionLevel[btOption] += 1;
        }
    }

    /// <summary>
    /// 스킬 초기화
    /// </summary>
    public void ResetSkill()
    {
        // 스킬포인트 복원
        btUseSkillPoint = 0;

        // btSkillPoint is left unchanged, so after the reset every point shows up again in
        // GetRestSkillPoint.
        for (byte i = 0; i < arrSkillOptionLevel.Length; i++)
        {
            arrSkillOptionLevel[i] = 0;
        }
    }

    /// <summary>
    /// 기본 스킬 1 레벨
    /// </summary>
    public void SetDefaultSkillLevel()
    {
        // Reads this character's entry from the character table by iCharacterIndex.
        CCharacterControl controlCharacter = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo createCharInfo = controlCharacter.GetCharacterInfo(iCharacterIndex);
        // A fresh dictionary drops every level set earlier. Dictionary.Add throws if the
        // active-skill list repeats an index.
        dicSkillLevel = new Dictionary<int, byte>();
        // 캐릭터 스킬 초기화
        for (byte i = 0; i < createCharInfo.lstSkillActive.Count; i++)
        {
            dicSkillLevel.Add(createCharInfo.lstSkillActive[i], 0);
        }
    }

    /// <summary>
    /// 스킬 레벨 반환
    /// </summary>
    public byte GetSkillLevel(int iSkillIndex)
    {
        // An unknown skill index reads as level 0, the same as a known skill at level 0.
        if (dicSkillLevel.ContainsKey(iSkillIndex))
        {
            return dicSkillLevel[iSkillIndex];
        }
        return 0;
    }

    /// <summary>
    /// 스킬 레벨 설정
    /// </summary>
    public void SetSkillLevel(int iSkillIndex, byte btLevel)
    {
        // Inserts or overwrites, so it never throws on an existing key.
        if (dicSkillLevel.ContainsKey(iSkillIndex))
        {
            dicSkillLevel[iSkillIndex] = btLevel;
        }
        else
        {
            dicSkillLevel.Add(iSkillIndex, btLevel);
        }
    }

    /// <summary>
    /// 스텟 모든 포인트 리셋.
    /// </summary>
    public bool ResetStatsPoint()
    {
        // Must run first: it refreshes btLevel and the base stats that the copies below read.
        // Without it, a level-up would keep the old level's numbers.
        InitCharacter();

        // The base values are copied in first, and every bonus accumulator is then zeroed, so the
        // upgrade and relic loops below start from a clean slate. Repeated calls therefore do not
        // stack bonuses.
        CPlayerInfo pPlayerInfo = GetMainPlayer();
        pPlayerInfo.fAimSpeed = 1.0f;
        pPlayerInfo.fHP = fBaseHP;
        pPlayerInfo.fAttack = fBaseAttack;
        pPlayerInfo.fDeffence = fBaseDeffence;
        pPlayerInfo.fAttackSpeed = fAttackSpeed;
        pPlayerInfo.fCritical = fCritical;
        pPlayerInfo.fMoveSpeed = fMoveSpeed;
        pPlayerInfo.fAvoidDistance = fAvoidDistance;
        pPlayerInfo.fAvoidCoolTime = fAvoidCoolTime;
        pPlayerInfo.fSearchRange = fSearchRange;
        pPlayerInfo.fChargeCooltime = fChargeCooltime;
        pPlayerInfo.btChargeMax = btChargeMax;

        pPlayerInfo.fCriticalDamage = 0.0f;
        pPlayerInfo.btChargeCount = 0;
        pPlayerInfo.fRecoverHP = 0.0f;
        pPlayerInfo.fSkillDamage = 0.0f;
        pPlayerInfo.fSkillCoolTimeReduce = 0.0f;
        pPlayerInfo.fDamageReduce = 0.0f;
        pPlayerInfo.fMeleeDamageReduce = 0.0f;
        pPlayerInfo.fRangeDamageReduce = 0.0f;
        pPlayerInfo.fStateTimeReduce = 0.0f;
        pPlayerInfo.fHPBlood = 0.0f;
        pPlayerInfo.fRegistFire = 0.0f;        // 화속성 저항력
        pPlayerInfo.fRegistWater = 0.0f;       // 수속성 저항력
        pPlayerInfo.fRegistEarth = 0.0f;       // 지속성 저항력
        pPlayerInfo.fRegistWind = 0.0f;        // 풍속성 저항력
        pPlayerInfo.fRegistHoly = 0.0f;        // 신속성 저항력
        pPlayerInfo.fRegistDark = 0.0f;        // 암속성 저항력
        pPlayerInfo.fAddMoveSpeed = 0.0f;
        pPlayerInfo.fOpHP = 0.0f;
        pPlayerInfo.fOpAttack = 0.0f;
        pPlayerInfo.fOpDeffence = 0.0f;
        pPlayerInfo.fOpHPInc = 0.0f;
        pPlayerInfo.fOpAttackInc = 0.0f;
        pPlayerInfo.fOpDeffenceInc = 0.0f;
        pPlayerInfo.fDamageReflect = 0.0f;      // 데미지 redirect
        pPlayerInfo.bHitted = false;
        pPlayerInfo.bMotionStop = false;
        pPlayerInfo.iAttackedUnitIndex = 0;
        pPlayerInfo.iAttackedSkillIndex = 0;
        // An invulnerability time equal to float.MaxValue is left as it is; any other value is
        // cleared. The same rule applies to the next line.
        if (pPlayerInfo.fUnBeatableTime != float.MaxValue) { pPlayerInfo.fUnBeatableTime = 0.0f; }
        if (pPlayerInfo.fUnBeatableFinalShot != float.MaxValue) { pPlayerInfo.fUnBeatableFinalShot = 0.0f; }
        pPlayerInfo.btUseSkillSlot = 0;
        pPlayerInfo.bConsumeMagicShield = false;
        pPlayerInfo.bConsumeEagleEye = false;
        pPlayerInfo.bAutoFireForce = false;
        pPlayerInfo.bAutoFireSkill = false;

        // Each upgrade entry's per-level values are read from the shop's gacha entry with the same
        // index.
        CShopControl controlShop = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        // 장비 업그레이드
        if (lstItemUpgrade.Count > 0)
        {
            foreach (stItemUpgrade itemUpgrade in lstItemUpgrade)
            {
                // 상점 데이타.
                stShopPrice rShopPrice = controlShop.GetShopGacha(itemUpgrade.iIndex);

                // The last two decimal digits of the item index choose the stat pair. Index 1203
                // gives 3, the charge-shot branch. Remainders outside 1–5 add nothing. Each bonus
                // is the upgrade level times the shop value, so level 4 with fValue1 0.5 adds 2.
                int iState = itemUpgrade.iIndex % 100;
                switch (iState)
                {
                case 1: // Attack                    
                    pPlayerInfo.fOpAttack += itemUpgrade.btUpgrade * rShopPrice.fValue1;
                    pPlayerInfo.fCritical += itemUpgrade.btUpgrade * rShopPrice.fValue2;
                    break;
                case 2: // HP
                    pPlayerInfo.fOpDeffence += itemUpgrade.btUpgrade * rShopPrice.fValue1;
                    pPlayerInfo.fOpHP += itemUpgrade.btUpgrade * rShopPrice.fValue2;
                    break;
                case 3: // ChargeShot
                    pPlayerInfo.fOpDeffence += itemUpgrade.btUpgrade * rShopPrice.fValue1;
                    pPlayerInfo.fAttackSpeed += itemUpgrade.btUpgrade * rShopPrice.fValue2;
                    // Cuts the current charge cooldown by the fraction level * fValue2. With
                    // cooldown 10, level 2 and fValue2 0.05, it becomes 10 - 10 * 0.1 = 9. Because
                    // it scales the running value, several such entries compound.
                    pPlayerInfo.fChargeCooltime -= pPlayerInfo.fChargeCooltime * (itemUpgrade.btUpgrade * rShopPrice.fValue2);
                    break;
                case 4: // Speed
                    pPlayerInfo.fOpDeffence += itemUpgrade.btUpgrade * rShopPrice.fValue1;
                    pPlayerInfo.fMoveSpeed += itemUpgrade.btUpgrade * rShopPrice.fValue2;
                    break;
                case 5: // Skill
                    pPlayerInfo.fSkillDamage += itemUpgrade.btUpgrade * rShopPrice.fValue1;
                    pPlayerInfo.fSkillCoolTimeReduce += itemUpgrade.btUpgrade * rShopPrice.fValue2;
                    break;
                }
            }
        }

        CItemControl controlItem = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
        CMapControl controlMap = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // For each cleared map, the relic is looked up first by map ID and then by that map's
        // result as a byte. Maps with no relic table, or no entry for that result, add nothing.
        foreach (int iMapID in controlMap.dicClearMapInfo.Keys)
        {
            int iData = (int)iMapID;
            if (controlItem.dicRelicItem.ContainsKey(iData))
            {
                if (controlItem.dicRelicItem[iData].ContainsKey((byte)controlMap.dicClearMapInfo[iMapID].eMapResult))
                {
                    stRelic rRelic = controlItem.dicRelicItem[iData][(byte)controlMap.dicClearMapInfo[iMapID].eMapResult];
                    switch (rRelic.eType)
                    {
                        case CItem.e_RelicType.RangeDamageReduce:
                            pPlayerInfo.fRangeDamageReduce += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.AvoidCoolDown:
                            pPlayerInfo.fAvoidCoolTime += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.BloodHp:
                            pPlayerInfo.fHPBlood += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.HpMaxUp:
                            pPlayerInfo.fOpHPInc += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.MeleeDamageReduce:
                            pPlayerInfo.fMeleeDamageReduce += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.CriticalUp:
                            pPlayerInfo.fCritical += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.SkillDamageUp:
                            pPlayerInfo.fSkillDamage += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.CriticalDamageUp:
                            pPlayerInfo.fCriticalDamage += rRelic.fValue;
                            break;
                        case CItem.e_RelicType.DamageReflect:
                            // Reflect is stored as the relic value times 100; every other relic
                            // adds its value unscaled.
                            pPlayerInfo.fDamageReflect += (rRelic.fValue * 100.0f);
                            break;
                        case CItem.e_RelicType.AttackUp:
                            pPlayerInfo.fOpAttackInc += rRelic.fValue;
                            break;
                    }
                }
            }
        }
        // Flat Op bonuses are added first, and the Inc fractions then multiply the raised totals.
        // Base HP 100 with fOpHP 20 and fOpHPInc 0.1 gives 120, then 132. fOpDeffenceInc was
        // zeroed above and nothing here adds to it.
        pPlayerInfo.fHP += pPlayerInfo.fOpHP;
        pPlayerInfo.fAttack += pPlayerInfo.fOpAttack;
        pPlayerInfo.fDeffence += pPlayerInfo.fOpDeffence;
        pPlayerInfo.fHP += pPlayerInfo.fHP * pPlayerInfo.fOpHPInc;
        pPlayerInfo.fAttack += pPlayerInfo.fAttack * pPlayerInfo.fOpAttackInc;
        pPlayerInfo.fDeffence += pPlayerInfo.fDeffence * pPlayerInfo.fOpDeffenceInc;
        // Max HP is set to the final HP, so a recalculation also leaves the character at full
        // health.
        pPlayerInfo.fMaxHP = pPlayerInfo.fHP;
        // Passes the list reference, not a copy.
        pPlayerInfo.lstPassiveSkill = lstPassive;

        // The reset flag is raised, and the method returns true on every path.
        m_bResetState = true;
        return true;
    }

    /// <summary>
    /// 메인 플레이어 정보 반환
    /// </summary>
    public CPlayerInfo GetMainPlayer()
    {
        return pPlayer;
    }

    /// <summary>
    /// 부캐 정보 반환
    /// </summary>
    public CPlayerInfo GetPlayer(int iSlot)
    {
        return pPlayer;
    }

    /// <summary>
    /// Inventory 크기 설정
    /// </summary>
    public void SetMaxInvenSize(short sInvenSize)
    {
        sMaxInvenSize = sInvenSize;
    }

    /// <summary>
    /// Inventory 크기 추가
    /// </summary>
    public void AddMaxInvenSize(short sInvenSize)
    {
        sMaxInvenSize += sInvenSize;
    }

    /// <summary>
    /// 경험치를 인수로 전달받아 레벨을 반환한다.
    /// </summary>
    /// <param name="iExp">경험치</param>
    public byte GetLevel(int iExp)
    {
        // Converts experience to a level through CUnitControl's ExpToLevel.
        CUnitControl controlUnit = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        return controlUnit.ExpToLevel(iExp);
    }

    /// <summary>
    /// 현재 경험치로 레벨을 반환한다.
    /// </summary>
    public byte GetLevel()
    {
        // Uses the decoded iExperience property, not the offset backing field.
        CUnitControl controlUnit = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        return controlUnit.ExpToLevel(iExperience);
    }

    /// <summary>
    /// 캐릭터 기본 설정 초기화.
    /// </summary>
    public void InitCharacter()
    {
        // 레벨
        btLevel = GetLevel();
        // 플레이어 칭호 구하기.
        SetHunterRank();

        // btLevel and the hunter rank are refreshed above before this lookup. If the table has no
        // status row for btLevel, the base stats and charge values keep their previous values;
        // only the name is updated.
        CCharacterControl controlChar = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo infoChar = controlChar.GetCharacterInfo(iCharacterIndex);
        strName = infoChar.strName;
        if (infoChar.dicStatus.ContainsKey(btLevel))
        {
            stStatus statusInfo = infoChar.dicStatus[btLevel];
            fBaseHP = statusInfo.fBaseHP;
            fBaseAttack = statusInfo.fBaseAttack;
            fBaseDeffence = statusInfo.fBaseDeffence;
            fAttackSpeed = statusInfo.fAttackSpeed;
            fCritical = statusInfo.fCritical;
            fMoveSpeed = statusInfo.fMoveSpeed;
            fAvoidDistance = statusInfo.fAvoidDistance;
            fAvoidCoolTime = statusInfo.fAvoidCoolTime;
            fSearchRange = statusInfo.fSearchRange;
            fChargeCooltime = infoChar.fChargeCoolTime;
            btChargeMax = infoChar.btChargeMax;
        }
    }

    /// <summary>
    /// 옵션 번호 반환
    /// </summary>
    public byte GetOptionNo(int iSkill, int iOption)
    {
        // Returns (position of iSkill in the character's active list) * 6 + (position of iOption
        // in that skill's option list). With the skill at position 1 and the option at position 3,
        // that is 9. When no match is found it returns 0, which is the same as the first option of
        // the first skill.
        CSkillControl controlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        CCharacterControl controlCharacter = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo createCharInfo = controlCharacter.GetCharacterInfo(iCharacterIndex);

        for (byte i = 0; i < createCharInfo.lstSkillActive.Count; i++)
        {
            if (createCharInfo.lstSkillActive[i] == iSkill)
            {
                stSkillInfo infoSkill = controlSkill.GetSkillInfo(iSkill);
                for (byte j = 0; j < infoSkill.lstOption.Count; j++)
                {
                    if (infoSkill.lstOption[j] == iOption)
                    {
                        return (byte)((i * 6) + j);
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 옵션 레벨 반환
    /// </summary>
    public byte GetOptionLevel(int iSkill, int iOption)
    {
        // Finds the slot the same way as GetOptionNo and reads that slot from arrSkillOptionLevel.
        // It returns 0 when the skill or option is not found.
        CSkillControl controlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        CCharacterControl controlCharacter = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo createCharInfo = controlCharacter.GetCharacterInfo(iCharacterIndex);

        for (byte i = 0; i < createCharInfo.lstSkillActive.Count; i++)
        {
            if (createCharInfo.lstSkillActive[i] == iSkill)
            {
                stSkillInfo infoSkill = controlSkill.GetSkillInfo(iSkill);
                for (byte j = 0; j < infoSkill.lstOption.Count; j++)
                {
                    if (infoSkill.lstOption[j] == iOption)
                    {
                        return arrSkillOptionLevel[(byte)((i * 6) + j)];
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 쿨타임 감소량 ( 퍼센트 100.0f )
    /// </summary>
    public float SkillCoolTimeReduce(int iSkill)
    {
        // 쿨타임 감소 옵션 검사.
        CSkillControl controlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        // Only the first option of a cooldown type decides the result, even when that option's
        // level is 0; later options are not checked. Level 1 gives fBaseValue1, and each further
        // level adds fLevelValue1. The 0.01 turns percent into a fraction: base 10, step 2, level
        // 3 gives (10 + 4) * 0.01 = 0.14. If no option has a cooldown type, the result is 0.
        stSkillInfo infoSkill = controlSkill.GetSkillInfo(iSkill);
        for (byte j = 0; j < infoSkill.lstOption.Count; j++)
        {
            byte btLevel = GetOptionLevel(iSkill, infoSkill.lstOption[j]);
            stSkillOption rSkillOption = controlSkill.GetSkillOption(infoSkill.lstOption[j]);
            switch (rSkillOption.eType)
            {
                case stSkillOption.e_Type.flareLoad_coolTime:
                case stSkillOption.e_Type.silverArrow_coolTime:
                case stSkillOption.e_Type.holyCross_coolTime:
                case stSkillOption.e_Type.godsRevenge_coolTime:
                case stSkillOption.e_Type.godsFury_coolTime:
                case stSkillOption.e_Type.godsJudge_coolTime:
                    if (btLevel == 0)
                    {
                        return 0.0f;
                    }
                    else
                    {
                        return (rSkillOption.fBaseValue1 + (rSkillOption.fLevelValue1 * (btLevel - 1))) * 0.01f;
                    }
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// 스킬 보상 골드 증가
    /// </summary>
    public void AddSkillGold(byte btGold)
    {
        // 최소값이 2 이상은 되야 전체 값이 나옴 1이라면 0으로 나옴
        if (btGold < 2) { return; }

        // This local is the same object as the pPlayer field.
        CPlayerInfo pPlayer = GetMainPlayer();

        // 절반 반올림한 값을 뺸다.
        int iMin = btGold - Mathf.FloorToInt(btGold / 2);
        // 그 이상, 그 이하를 랜덤하게 생성하여 값을 설정한다.
        int iMax = btGold + Mathf.FloorToInt(btGold / 2) + 1;
        // btGold / 2 is integer division, so the FloorToInt calls see whole numbers. For btGold 5,
        // half is 2 and the bounds passed are 3 and 8. The field keeps only the latest roll, while
        // pPlayer.iRewardGold accumulates and iPrevHunterGold keeps the total from before this
        // addition.
        iRewardGold = CDefine.randSeed.Next(iMin, iMax);
        pPlayer.iPrevHunterGold = pPlayer.iRewardGold;
        pPlayer.iRewardGold += iRewardGold;
    }

    /// <summary>
    /// 몬스터 보상 정보 추가
    /// </summary>
    /// <param name="sCardInfo">잡은 몬스터 카드 정보</param>
    /// <param name="bGoldUp">true일 경우 골드 x 2</param>
    /// <param name="bExpUp">true일 경우 경험치 x 2</param>
    /// <returns>골드 지급 여부</returns>
    public bool AddHunterInfo(stCardInfo sCardInfo, bool bGoldUp = false, bool bExpUp = false)
    {
        // The card's experience is added, doubled when bExpUp is true.
        CPlayerInfo pPlayer = GetMainPlayer();

        // 경험치
        if (bExpUp)
        {
            pPlayer.iRewardExp += sCardInfo.iExperience * 2;
        }
        else
        {
            pPlayer.iRewardExp += sCardInfo.iExperience;
        }

        // 담은 카드 인덱스
        if (dicHunterInfo.ContainsKey(sCardInfo.iIndex))
        {
            dicHunterInfo[sCardInfo.iIndex]++;
        }
        else
        {
            dicHunterInfo.Add(sCardInfo.iIndex, 1);
        }

        // 골드
        bool bGoldOut = false;
        // Gold is granted only when btGoldPer is non-zero and at least this roll. With btGoldPer
        // 30, a roll of 30 still pays and a roll of 31 does not.
        int iPercent = CDefine.randSeed.Next(0, 100);
        int iAddGold = 0;
        // 골드지급을 받도록 수치를 가지고 있다면 % 계산
        if (sCardInfo.btGoldPer >= iPercent && sCardInfo.btGoldPer > 0)
        {
            // 증가량 계산.
            iAddGold = CDefine.randSeed.Next(sCardInfo.sGoldMin, sCardInfo.sGoldMax);
            // 골드 보상이 좋다면
            if (bGoldUp)
            {
                iAddGold *= 2;
            }

            // The total is saved before adding, so GetPrevHunterGold returns the gold from before
            // the latest grant.
            pPlayer.iPrevHunterGold = pPlayer.iRewardGold;
            pPlayer.iRewardGold += iAddGold;

            bGoldOut = true;
        }

        return bGoldOut;
    }


    /// <summary>
    /// 획득 정보 레벨업까지만 계산.
    /// </summary>
    public bool ResultLevelUp()
    {
        // The starting level is read before the experience is added, so the two GetLevel calls
        // bracket this hunt's gain. iRewardExp is not cleared here, so a second call before
        // ResetExperience adds it again.
        bLevelUp = false;

        byte btCurrentLevel = GetLevel();
        // 경험치 누적
        iExperience += pPlayer.iRewardExp;

        // 레벨 100에 해당하는 경험치와 비교.
        CUnitControl controlArmy = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        // Experience is capped at the amount for level 100, and the overflow is taken off the
        // reported reward. With cap 10000, experience 9800 and reward 500, the total 10300 becomes
        // 10000 and the reward becomes 200. The reward is floored at 0.
        int iLvExp = controlArmy.LevelToExp(100);
        // 예상되는 경험치가 더 크다면
        if (iLvExp <= iExperience)
        {
            // 초과된 경험치.
            pPlayer.iRewardExp -= (iExperience - iLvExp);

            // 만약 초과 경험치가 마이너스가 되었을 경우 0으로 바꿔준다.
            if (pPlayer.iRewardExp < 0)
            {
                pPlayer.iRewardExp = 0;
            }

            // 경험치 셋팅
            iExperience = iLvExp;
        }

        // A gain recalculates all stats for the new level and records how many levels were gained;
        // 12 to 14 gives btPlusLevel 2. When no level is gained, bLevelUp stays false.
        byte btResultLevel = GetLevel();
        if (btCurrentLevel < btResultLevel)
        {
            // 스텟 모든 포인트 리셋.
            ResetStatsPoint();
            btPlusLevel = (byte)(btResultLevel - btCurrentLevel);
            bLevelUp = true;
        }

        return bLevelUp;
    }

    /// <summary>
    /// 획득 정보 리셋
    /// </summary>
    public void ResetExperience()
    {
        // 획득 경험치
        pPlayer.iRewardExp = 0;
        // 획득 골드
        pPlayer.iPrevHunterGold = 0;
        // Only the per-hunt values on pPlayer, btPlusLevel and the catch counts are cleared.
        // iExperience and the iRewardGold field are untouched.
        pPlayer.iRewardGold = 0;
        btPlusLevel = 0;
        dicHunterInfo.Clear();
    }

    /// <summary>
    /// 얻은 경험치가져오기
    /// </summary>
    public int GetHunterExp()
    {
        // Returns the reward experience, which ResultLevelUp may have reduced at the level cap.
        return pPlayer.iRewardExp;
    }

    /// <summary>
    /// 데이터에 얻은 골드를 추가합니다.
    /// </summary>
    /// <param name="iGold">추가할 골드</param>
    /// <param name="bGoldUp">true일 경우 골드 x 2</param>
    public void AddHunterGold(int iGold, bool bGoldUp = false)
    {
        // Same pattern as AddHunterInfo: doubling, then the previous-total snapshot, then the
        // addition.
        CPlayerInfo pPlayer = GetMainPlayer();
        if (bGoldUp)
        {
            iGold *= 2;
        }
        pPlayer.iPrevHunterGold = pPlayer.iRewardGold;
        pPlayer.iRewardGold += iGold;
    }

    /// <summary>
    /// 획득 이전 골드 구하기
    /// </summary>
    public int GetPrevHunterGold()
    {
        CPlayerInfo pPlayer = GetMainPlayer();
        return pPlayer.iPrevHunterGold;
    }

    /// <summary>
    /// 현재 골드 구하기
    /// </summary>
    public int GetHunterGold()
    {
        CPlayerInfo pPlayer = GetMainPlayer();
        return pPlayer.iRewardGold;
    }

    /// <summary>
    /// 올라간 레벨 구하기
    /// </summary>
    public byte GetPlusLevel()
    {
        return btPlusLevel;
    }

    /// <summary>
    /// 잡은 몬스터의 정보를 구한다.
    /// </summary>
    public Dictionary<int, int> GetHuntMonster()
    {
        // The live dictionary is returned, so changes made by the caller affect this character.
        return dicHunterInfo;
    }

    /// <summary>
    /// 교체 될 캐릭터의 장착 아이템 업그레이드 단계 설정
    /// </summary>
    public void SetUpgradeItem(int iIndex, byte btItemLevel)
    {
        // 업그레이드 횟수를 파악하는 변수.
        bool bFind = false;
        // 해당하는 아이템의 업그레이드 횟수가 없다면
        int iFindIndex = 0;
        // The loop does not stop at a match, so the last matching entry is removed. The new entry
        // is appended at the end, so the item moves to the back of the list.
        if (lstItemUpgrade.Count > 0)
        {
            for (int i = 0; i < lstItemUpgrade.Count; i++)
            {
                if (lstItemUpgrade[i].iIndex == iIndex)
                {
                    bFind = true;
                    iFindIndex = i;
                }
            }

            if (bFind)
            {
                lstItemUpgrade.RemoveAt(iFindIndex);
            }
        }

        stItemUpgrade itemUpgrade = new stItemUpgrade();
        itemUpgrade.iIndex = iIndex;
        itemUpgrade.btUpgrade = btItemLevel;
        lstItemUpgrade.Add(itemUpgrade);
    }

    /// <summary>
    /// Works like the byte overload, but the new level is the old one plus one. An item not in the
    /// list starts at 0 and becomes 1, and a level of 255 wraps to 0. When bResetStat is true,
    /// stats are recalculated right away so the upgrade takes effect.
    /// </summary>
    public void SetUpgradeItem(int iIndex, bool bResetStat)
    {
        // 업그레이드 횟수를 파악하는 변수.
        bool bFind = false;
        // 해당하는 아이템의 업그레이드 횟수가 없다면
        int iFindIndex = 0;
        byte btItemLevel = 0;
        if (lstItemUpgrade.Count > 0)
        {
            for (int i = 0; i < lstItemUpgrade.Count; i++)
            {
                if (lstItemUpgrade[i].iIndex == iIndex)
                {
                    bFind = true;
                    iFindIndex = i;
                    btItemLevel = lstItemUpgrade[i].btUpgrade;
                }
            }

            if (bFind)
            {
                lstItemUpgrade.RemoveAt(iFindIndex);
            }
        }

        btItemLevel++;
        stItemUpgrade itemUpgrade = new stItemUpgrade();
        itemUpgrade.iIndex = iIndex;
        itemUpgrade.btUpgrade = btItemLevel;
        lstItemUpgrade.Add(itemUpgrade);

        if (bResetStat)
        {
            ResetStatsPoint();
        }
    }

    /// <summary>
    /// 아이템 업그레이드 단계 구하기
    /// </summary>
    public byte GetUpgradeLevel(int iIndex)
    {
        // Returns the first matching entry's level, or 0 for an item that has never been upgraded.
        byte btItemLevel = 0;

        for (int i = 0; i < lstItemUpgrade.Count; i++)
        {
            if (lstItemUpgrade[i].iIndex == iIndex)
            {
                btItemLevel = lstItemUpgrade[i].btUpgrade;
                break;
            }
        }

        return btItemLevel;
    }

    /// <summary>
    /// 미션 시작전 로그 HP 저장
    /// </summary>
    public void SetHpLog()
    {
        // Copies pPlayer's current and max HP into the offset log fields.
        fLogHpNow = pPlayer.fHP;
        fLogHpMax = pPlayer.fMaxHP;
    }

    /// <summary>
    /// 플레이어 계급 셋팅. UI 갱신을 위한 함수
    /// </summary>
    public void SetHunterRank()
    {
        // 클리어 갯수
        CMapControl controlMap = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // 튜토리얼 제외 총 10개중에 몇개를 클리어 했는지
        btHunterRank = (byte)controlMap.GetCountClearMap();
    }

    /// <summary>
    /// 전용 동상 설정
    /// </summary>
    public void SetStatue(ushort usIndex)
    {
        // Only raises the value: setting 3 and then 2 keeps 3.
        if (usStatue < usIndex)
        {
            usStatue = usIndex;
        }
    }

    /// <summary>
    /// 패시브 스킬 추가
    /// </summary>
    public bool AddSkillPassive(int iIndex)
    {
        // bAdd becomes true when the index is already present. In that case nothing is added and
        // the method returns false; otherwise the definition is fetched from CSkillControl and
        // appended, and the method returns true.
        bool bAdd = false;
        bool bEquip = false;

        for (int i = 0; i < lstPassive.Count; i++)
        {
            if (lstPassive[i].iIndex == iIndex)
            {
                bAdd = true;
                break;
            }
        }

        if (bAdd == false)
        {
            CSkillControl controlSkill = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
            stSkillPassive rSkill = controlSkill.GetSkillPassive(iIndex);
            lstPassive.Add(rSkill);
            bEquip = true;
        }

        return bEquip;
    }

    #endregion
}

/// <summary>
/// 멤버 변수 ( getter, setter 포함 )
/// </summary>
public partial class CCharacter
{
    public bool bSelected;

    /// <summary>
    /// 캐릭터 인덱스.
    /// </summary>
    public int iCharacterIndex;

    /// <summary>
    /// 미션 마크. 특정 미션이 생성 되었을 경우에 살아나는 마크
    /// </summary>
    public bool bOnAlarmMissionMark;

    /// <summary>
    /// 챠지 최대 횟수.
    /// </summary>
    public byte btChargeMax;

    /// <summary>
    /// 맵 인덱스.
    /// </summary>
    public int iMapIndex;

    /// <summary>
    /// 전용 동상.
    /// </summary>
    public ushort usStatue;

    /// <summary>
    /// 스킨.
    /// </summary>
    public byte btSkin;

    /// <summary>
    /// 레벨업 여부.
    /// </summary>
    public bool bLevelUp;

    /// <summary>
    /// 스텟 리셋 여부.
    /// </summary>
    public bool m_bResetState;

    /// <summary>
    /// 경험치. ( public 함수 GetLevel 로 레벨 반환 가능. MissionResult - Level UP 반영 여부 확인  ) 
    /// </summary>
    public int iExperience
    {
        // Each offset property adds the constant when writing and subtracts it when reading.
        // Unchecked int arithmetic wraps both ways, so any value comes back unchanged.
        get { return m_iExperience - CDefine.ANTI_CHEAT_I; }
        set { m_iExperience = CDefine.ANTI_CHEAT_I + value; }
    }

    /// <summary>
    /// 경험치.
    /// </summary>
    public int iRewardExp
    {
        get { return m_iRewardExp - CDefine.ANTI_CHEAT_I; }
        set { m_iRewardExp = CDefine.ANTI_CHEAT_I + value; }
    }

    /// <summary>
    /// 튜토리얼에서 획득한 골드
    /// </summary>
    public int iRewardGold
    {
        get { return m_iRewardGold - CDefine.ANTI_CHEAT_I; }
        set { m_iRewardGold = CDefine.ANTI_CHEAT_I + value; }
    }

    /// <summary>
    /// 올라간 레벨
    /// </summary>
    public byte btPlusLevel
    {
        // The byte casts wrap modulo 256, so every byte value still comes back unchanged.
        get { return (byte)(m_btPlusLevel - CDefine.ANTI_CHEAT_BT); }
        set { m_btPlusLevel = (byte)(CDefine.ANTI_CHEAT_BT + value); }
    }

    /// <summary>
    /// 레벨.
    /// </summary>
    public byte btLevel
    {
        get { return (byte)(m_btLevel - CDefine.ANTI_CHEAT_BT); }
        set { m_btLevel = (byte)(CDefine.ANTI_CHEAT_BT + value); }
    }

    /// <summary>
    /// 칭호.
    /// </summary>
    public byte btHunterRank
    {
        get { return (byte)(m_btHunterRank - CDefine.ANTI_CHEAT_BT); }
        set { m_btHunterRank = (byte)(CDefine.ANTI_CHEAT_BT + value); }
    }

    /// <summary>
    /// 스킬 포인트.
    /// </summary>
    public byte btSkillPoint
    {
        get { return (byte)(m_btSkillPoint - CDefine.ANTI_CHEAT_BT); }
        set { m_btSkillPoint = (byte)(CDefine.ANTI_CHEAT_BT + value); }
    }

    /// <summary>
    /// 사용한 스킬 포인트.
    /// </summary>
    public byte btUseSkillPoint
    {
        get { return (byte)(m_btUseSkillPoint - CDefine.ANTI_CHEAT_BT); }
        set { m_btUseSkillPoint = (byte)(CDefine.ANTI_CHEAT_BT + value); }
    }

    /// <summary>
    /// The result is cast to byte, so using more points than were granted wraps: 2 - 3 gives 255.
    /// </summary>
    public byte GetRestSkillPoint() { return (byte)(btSkillPoint - btUseSkillPoint); }

    /// <summary>
    /// HP
    /// </summary>
    public float fBaseHP
    {
        get { return m_fBaseHP - CDefine.ANTI_CHEAT_F; }
        set { m_fBaseHP = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 공격
    /// </summary>
    public float fBaseAttack
    {
        get { return m_fBaseAttack - CDefine.ANTI_CHEAT_F; }
        set { m_fBaseAttack = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 방어.
    /// </summary>
    public float fBaseDeffence
    {
        get { return m_fBaseDeffence - CDefine.ANTI_CHEAT_F; }
        set { m_fBaseDeffence = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 공격속도.
    /// </summary>
    public float fAttackSpeed
    {
        get { return m_fAttackSpeed - CDefine.ANTI_CHEAT_F; }
        set { m_fAttackSpeed = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 치명타 확률 ( 1/m_fCritical ).
    /// </summary>
    public float fCritical
    {
        get { return m_fCritical - CDefine.ANTI_CHEAT_F; }
        set { m_fCritical = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 이동속도.
    /// </summary>
    public float fMoveSpeed
    {
        get { return m_fMoveSpeed - CDefine.ANTI_CHEAT_F; }
        set { m_fMoveSpeed = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 회피 거리
    /// </summary>
    public float fAvoidDistance
    {
        get { return m_fAvoidDistance - CDefine.ANTI_CHEAT_F; }
        set { m_fAvoidDistance = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 회피 쿨타임
    /// </summary>
    public float fAvoidCoolTime
    {
        get { return m_fAvoidCoolTime - CDefine.ANTI_CHEAT_F; }
        set { m_fAvoidCoolTime = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 미션 시작전 로그 Hp
    /// </summary>
    public float fLogHpNow
    {
        get { return m_fLogHpNow - CDefine.ANTI_CHEAT_F; }
        set { m_fLogHpNow = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 미션 시작전 로그 MaxHp
    /// </summary>
    public float fLogHpMax
    {
        get { return m_fLogHpMax - CDefine.ANTI_CHEAT_F; }
        set { m_fLogHpMax = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// 시야거리
    /// </summary>
    public float fSearchRange
    {
        get { return m_fSearchRange - CDefine.ANTI_CHEAT_F; }
        set { m_fSearchRange = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// Charge cooldown, stored with the float offset like the stats above it.
    /// </summary>
    public float fChargeCooltime
    {
        get { return m_fChargeCooltime - CDefine.ANTI_CHEAT_F; }
        set { m_fChargeCooltime = CDefine.ANTI_CHEAT_F + value; }
    }

    /// <summary>
    /// Exposes the same dictionary as the field, with no copy. The setter is how
    /// SetDefaultSkillLevel swaps in a new one.
    /// </summary>
    public Dictionary<int, byte> dicSkillLevel
    {
        get { return m_dicSkillLevel; }
        set { m_dicSkillLevel = value; }
    }

    /// <summary>
    /// A reference type, so entries in lstItemUpgrade are shared objects. SetUpgradeItem replaces
    /// an entry with a new instance instead of changing the old one.
    /// </summary>
    public class stItemUpgrade
    {
        public int iIndex;
        /// <summary>
        /// Offset like the other byte fields, so a new instance reads level 0.
        /// </summary>
        private byte m_btUpgrade = CDefine.ANTI_CHEAT_BT;

        public byte btUpgrade
        {
            get { return (byte)(m_btUpgrade - CDefine.ANTI_CHEAT_BT); }
            set { m_btUpgrade = (byte)(CDefine.ANTI_CHEAT_BT + value); }
        }
    }

    /// <summary>
    /// 장비 추가 타입
    /// </summary>
    public enum E_EDIT_TYPE
    {
        /// <summary>
        /// 추가
        /// </summary>
        EDIT_TYPE_ADD = 0,
        /// <summary>
        /// 변경
        /// </summary>
        EDIT_TYPE_EDIT = 1,
        /// <summary>
        /// 삭제
        /// </summary>
        EDIT_TYPE_REMOVE = 2,
    }
}
