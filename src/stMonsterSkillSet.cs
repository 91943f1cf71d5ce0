using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Record of the skills one monster skill set fires, grouped by trigger: elapsed time, always-on
/// passives, cyclic actives, HP thresholds, and single create, hit and die skills.
/// </summary>
public struct stMonsterSkillSet
{
    //스킬 셋 인덱스
    public int iIndex;

    //스킬 셋 페이지
    public int iPage;
    
    ///////////////////타입별 스킬////////////
    //시간 스스킬
    public List<stTimeSkill> lstTimeSkill;
    public struct stTimeSkill
    {
        //스킬 셋 인덱스
        public int iSkill;
        //시간
        public float fTime;

        //생성자
        public stTimeSkill(int _iSkill, float _fTime)
        {
            this.iSkill = _iSkill;
            this.fTime = _fTime;
        }
    }
    //패시브 스킬
    public List<int> lstPassive;

    //액티브 스킬
    public List<stActive> lstActive;
    /// <summary>
    /// Each active entry pairs a repeat cycle with the list of skill indexes used in that cycle.
    /// </summary>
    public struct stActive
    {
        public float fCycle;
        public List<int> lstSkill;
    }
    //HP 스킬
    public List<stHPSkill> lstHPSkill;
    public struct stHPSkill
    {
        //스킬 셋 인덱스
        public int iSkill;
        //HP
        public float fHP;

        //생성자
        public stHPSkill(int _iSkill, float _fHP)
        {
            this.iSkill = _iSkill;
            this.fHP = _fHP;
        }
    }
    //생성시 스킬
    public int iCreateUseSkill;
    //피격시 스킬
    public int iHitUseSkill;
    //사망시 스킬
    public int iDieUseSkill;
    //피격시 스킬
    public stHittedSkill[] sHittedSkill;
}
