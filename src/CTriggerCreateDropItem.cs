/*
 * Creates a drop item when the trigger starts. It spawns the item's model under a given parent
 * object and places it at an offset from a monster or at a plain local position. It then fills the
 * item's data from the drop table entry and registers the item with the item manager. Gold comes
 * from the caller when positive; otherwise it is a random amount from the current map's reward
 * range. Update and OnDestroy do nothing.
 */
using System;
using UnityEngine;

public class CTriggerCreateDropItem : CTrigger
{
    private int m_iMonsterIndex;
    private Vector3 m_v3localPosition;
    private Vector3 m_v3MovePosition;
    private stDropItem m_sDropItem;
    private int m_iGold;
    private GameObject m_goModelPlayer;

    public CTriggerCreateDropItem(float fStartTime, float fDurationTime, int iMonsterIndex, Vector3 v3localPosition, Vector3 v3MovePosition, stDropItem sDropItem, int iGold = 0, GameObject goModelPlayer = null) : base(fStartTime, fDurationTime)
    {
        m_iMonsterIndex = iMonsterIndex;
        m_v3localPosition = v3localPosition;
        m_v3MovePosition = v3MovePosition;
        m_sDropItem = sDropItem;
        m_iGold = iGold;
        m_goModelPlayer = goModelPlayer;
    }

    public override void Start()
    {
        CVisualManager visualManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;
        CUIManager uiManager = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;

        var visualItem = visualManager.AddNotUseVisual(m_sDropItem.strModel, true, Vector3.zero, default(Quaternion));
        visualManager.SetScale(visualItem.sVisualIndex, m_sDropItem.fModelSize);
        // goModelPlayer must be supplied. Its transform becomes the parent, so every position set
        // below is local to it.
        visualItem.pTransform.parent = m_goModelPlayer.transform;
        bool bSet = false;
        // Monster index 0 means there is no anchor monster. A monster that is missing or has no
        // visual also falls back to the plain offset, through bSet.
        if (m_iMonsterIndex != 0)
        {
            CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
            var unit = unitManager.GetUnit(m_iMonsterIndex);
            if(unit != null && unit.pVisual != null)
            {
                bSet = true;
                // Example: a monster at local (2,0,3) with offset (0,0,1) puts the item at
                // (2,0,4).
                visualManager.SetLocalPosition(visualItem.sVisualIndex, unit.pVisual.pTransform.localPosition + m_v3localPosition);
            }
        }
        if(!bSet)
        {
            visualManager.SetLocalPosition(visualItem.sVisualIndex, m_v3localPosition);
        }

        CItem item = visualItem.pGameObject.GetComponent<CItem>();
        item.pVisual = visualItem;
        item.pObjectShadowVisual = uiManager.CreateAttachShadow(null, null, m_sDropItem.fShadowSize);
        UISprite sprite = (UISprite)item.pObjectShadowVisual.pGameObject.GetComponentInChildren(typeof(UISprite));
        sprite.alpha = 1f;

        // Reset runs before the assignments below, so anything it changes in these fields is
        // overwritten by them.
        item.Reset();
        float fHP = CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.pPlayer.fMaxHP;
        item.fTime = Time.time;
        item.v3MovePosition = m_v3MovePosition;
        item.eSection = CItem.e_ItemSection.dropitem;
        item.eItemType = m_sDropItem.eType;
        item.fFeverTime = m_sDropItem.fFeverTime;
        // HP recovery is a percentage of the main character's max HP, rounded down: max HP 1000
        // with fRecoverHp 15 gives floor(1000 * 0.15) = 150.
        item.iRecoverHp = Mathf.FloorToInt(fHP * (m_sDropItem.fRecoverHp * 0.01f));
        item.iItemIndex = m_sDropItem.iItemIndex;
        item.fRecoverTime = m_sDropItem.fRecoverTime;
        if (m_iGold > 0)
        {
            item.iDropGold = m_iGold;
        }
        else
        {
            CMapControl mapControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT) as CMapControl;
            var stMapInfo = mapControl.GetMapInfo(CSingleton<CClient>.Instance.pGameMode.iSelectMap);
            // The integer overload of Random.Range excludes its max, so the +1 lets iRewardGoldMax
            // itself drop: min 10 and max 20 yield 10 to 20.
            item.iDropGold = UnityEngine.Random.Range(stMapInfo.iRewardGoldMin, stMapInfo.iRewardGoldMax + 1);
        }

        // The item is activated and registered only after every field has been filled in.
        item.SetTargetRay();
        item.bActive = true;

        CItemManager itemManager = Manager(CManager.EManagerID.MI_ITEM_MANAGER) as CItemManager;
        itemManager.AddItem(item);
    }

    public override void OnDestroy()
    {

    }

    public override void Update()
    {

    }
}
