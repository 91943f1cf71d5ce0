/*
 * Drops an area attack on a ground point chosen from the aim. Shoot looks up the skill's missile
 * data, plays its launch sound and takes the unit manager's hit point; when that is zero it walks
 * the aim ray to find where the ray dips below the nav mesh. It then places an area visual at that
 * point and schedules two triggers: a visual trigger and a circular damage area. HitAfterProcess
 * runs per unit struck: it tints that unit's shader and slows it for one second, then shows a
 * floating "slow" label. Update abandons the skill as soon as the owning unit starts rolling.
 */
using UnityEngine;

public class CPlayerSkillArrowShower : CPlayerSkill
{
    public CPlayerSkillArrowShower() : base()
    {

    }

    public override void Start()
    {

    }

    public override void Update()
    {
        // A roll cancels the skill through OnDestroy, so no shot goes off while the unit is
        // rolling.
        if (m_pUnit.pUnitInfo.bRoll)
        {           
            OnDestroy();
            return;
        }        
    }

    public override bool Shoot(Ray ray)
    {
        CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        stMissileInfo MissileInfo = pMissileManager.GetMissileInfo(sSkillInfo.iMissileIndex);
        // A missile info with index zero means the lookup found nothing, so the skill fails before
        // any sound or effect.
        if (MissileInfo.iIndex == 0)
            return false;

        CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        pSoundManager.AddPlay(MissileInfo.strLaunchSound);

        CUnitManager pUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        Vector3 v3ShowerPoint = pUnitManager.GetHitPoint();

        // A zero vector is treated as no hit point, so the ground point is searched for along the
        // aim ray instead.
        if (v3ShowerPoint == Vector3.zero)
        {            
            // The ray is stepped one unit at a time up to 100 units. The first step whose ray
            // point lies below the nearest nav mesh point is taken, so the point is where the ray
            // has just passed under walkable ground.
            for (int i = 1; i <= 100; ++i)
            {
                CDefine.v3Temp = ray.GetPoint(i);
                if (NavMesh.SamplePosition(CDefine.v3Temp, out CDefine.pNavMeshHit, 100.0f, NavMesh.AllAreas))
                {
                    if (CDefine.v3Temp.y < CDefine.pNavMeshHit.position.y)
                    {                        
                        v3ShowerPoint = CDefine.pNavMeshHit.position;
                        break;
                    }
                }
            }            
        }

        // If neither the hit point nor the ray search found ground, the shot fails. The launch
        // sound has already been played by then.
        if (v3ShowerPoint == Vector3.zero)
            return false;

        // Snaps the chosen point onto the nav mesh, searching within 100 units, so the area sits
        // on walkable ground.
        if (NavMesh.SamplePosition(v3ShowerPoint, out CDefine.pNavMeshHit, 100.0f, NavMesh.AllAreas))
            v3ShowerPoint = CDefine.pNavMeshHit.position;

        CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
        CVisual pVisual = pVisualManager.AddNotUseVisual("Prefabs/Missile/Fx_Arrow_Shower_area");
        pVisual.pTransform.localScale = pVisual.v3Scale;
        // A nonzero fValue2 overrides the prefab's own scale with a uniform one. The same fValue2
        // is also passed to the damage area, so one value drives both the visual and the damage
        // circle.
        if (sSkillInfo.fValue2 != 0)
        {
            pVisual.pTransform.localScale = new Vector3(sSkillInfo.fValue2, sSkillInfo.fValue2, sSkillInfo.fValue2);
        }

        pVisual.pTransform.position = v3ShowerPoint;
        CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        // This trigger fires at half of fValue1 after now. For example, fValue1 = 6 schedules it
        // three seconds out.
        CTrigger pTrigger = pTriggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time+ sSkillInfo.fValue1/2.0f
                                                                                 , 0.0f
                                                                                 , pVisual.sVisualIndex
                                                                                 , false));

        // The damage area starts now and takes fValue1 / 2 as its second timing argument, the same
        // value used for the visual trigger. It carries the caster's index and the equipped
        // skill's index.
        pTrigger = pTriggerManager.CreateTrigger(new CTriggerDamageAreaCircle(Time.time
                                                                            , sSkillInfo.fValue1/2.0f
                                                                            , m_pUnit.iIndex
                                                                            , v3ShowerPoint
                                                                            , m_pEquipSkill.iIndex
                                                                            , sSkillInfo.fValue2));

        return true;
    }

    public override void DamageAfterProcess()
    {
    }

    public override void HitAfterProcess(Vector3 v3Point, float SLOW_PERCENT = 0)
    {
        // Nothing is applied when no other unit was hit.
        if (pOtherUnit == null)
            return;

        // fTerm is the one-second span shared by the color change and the speed trigger below.
        float fTerm = 1.0f;
        CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        CTrigger pTrigger = pTriggerManager.CreateTrigger(new CTriggerChangeShaderColor(Time.time
                                                                            , fTerm
                                                                            , pOtherUnit.sVisualIndex
                                                                            , "Toony Gooch/Toony Gooch RimLight"
                                                                            , "_Color"
                                                                            , new Color(0, 200.0f / 255.0f, 1.0f, 1.0f)
                                                                            , "_RimColor"
                                                                            , Color.blue));
                       

        // User units get a slow trigger and all other unit types get a monster speed trigger. Both
        // receive the value CDefine.CalPercent derives from fValue1.
        if (pOtherUnit.eUnitType == CUnit.e_UnitType.user)
        {
            pTrigger = pTriggerManager.CreateTrigger(new CTriggerUserSlow(Time.time
                                            , fTerm
                                            , pOtherUnit.iIndex
                                            , CDefine.CalPercent(100.0f, sSkillInfo.fValue1)));
        }
        else
        {
            pTrigger = pTriggerManager.CreateTrigger(new CTriggerMonsterAddSpeed(Time.time
                                                        , fTerm
                                                        , pOtherUnit.iIndex
                                                        , CDefine.CalPercent(100.0f, sSkillInfo.fValue1)));            
        }

        // v3Point is a Vector3 struct passed by value, so raising it 1.5 units to place the label
        // above the hit does not move the caller's point.
        v3Point.y += 1.5f;

        CUIManager p3DUI = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        p3DUI.Add3DText("Prefabs/UI/UISprite_txt_set", v3Point, "slow", false);
    }
}
