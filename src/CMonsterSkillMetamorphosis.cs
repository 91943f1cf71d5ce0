/*
 * Replaces a monster's model with another card's model during play. If the skill names an
 * animation, Update first drives the unit into that state. Once the state has begun and then
 * ended, SetMetamorVisual swaps in the new visual, animator and NavMeshAgent, reinitialises the
 * unit and plays a spawn effect. For one second afterwards, the old model mirrors the new one and,
 * when bMetamorAlpha is set, the two flicker. The old visual is then released, the agent
 * re-enabled and the skill destroyed.
 */
using UnityEngine;

public class CMonsterSkillMetamorphosis : CMonsterSkill
{
	/// <summary>
	/// State parsed from strAnimation; it stays at its default when no animation is named.
	/// </summary>
	private CAnimatorController.e_State m_eStartState;

	/// <summary>
	/// The old animator controller, detached from the unit and kept so its Animator can mirror the
	/// new one during the swap.
	/// </summary>
	private CAnimatorController m_pTempAnimatorController;

	/// <summary>
	/// Holds the old visual after the swap; the instance created here is replaced in
	/// SetMetamorVisual.
	/// </summary>
	private CVisual m_pTempVisual = new CVisual();

	/// <summary>
	/// The old agent, which copies the new agent's settings each frame of the swap.
	/// </summary>
	private NavMeshAgent m_pTempNavMeshAgent;

	/// <summary>
	/// Becomes true once the unit is in the skill state, or immediately when no animation is named.
	/// </summary>
	private bool m_bAnimStart;

	/// <summary>
	/// Set before SetMetamorVisual is called, so the swap runs only once.
	/// </summary>
	private bool m_bMetamorVisual;

	/// <summary>
	/// True during the one-second window after the swap.
	/// </summary>
	private bool m_bSwapVisual;

	/// <summary>
	/// Selects which model shows in the flicker phase; it is flipped each frame.
	/// </summary>
	private bool m_bVisualTured;

	/// <summary>
	/// Time.time at the swap; it starts the one-second window.
	/// </summary>
	private float m_fTime;

	public CMonsterSkillMetamorphosis()
	{
	}

	public override void Start()
	{
		if (!string.IsNullOrEmpty(m_sMonsterSkill.strAnimation))
		{
			CVisualControl cVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
			m_eStartState = cVisualControl.GetAnimAtString(m_sMonsterSkill.strAnimation);
		}
		else
		{
			m_bAnimStart = true;
		}
	}

	public override void Update()
	{
		if (!m_bAnimStart)
		{
			CAnimatorController.e_State animState = m_pUnit.GetAnimState();
			if (animState == m_eStartState)
			{
				m_bAnimStart = true;
			}
			else
			{
				// SetSkillAnimation is called every frame until the unit reports the start state.
				SetSkillAnimation();
			}
		}
		else
		{
			CAnimatorController.e_State animState2 = m_pUnit.GetAnimState();
			// The swap waits until the unit has left the state it was seen in, that is, until the
			// skill animation ends.
			if (animState2 != m_eStartState && !m_bMetamorVisual)
			{
				m_bMetamorVisual = true;
				SetMetamorVisual();
			}
		}
		// Swapping both renderers every frame makes the models flicker. With m_bVisualTured false,
		// frame one shows only the old model and frame two only the new one.
		if (m_bSwapVisual && Time.time - m_fTime < 1f && m_sMonsterSkill.bMetamorAlpha)
		{
			CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			cVisualManager.RendererEnable(m_pUnit.sVisualIndex, m_bVisualTured);
			cVisualManager.RendererEnable(m_pTempVisual.sVisualIndex, !m_bVisualTured);
			m_bVisualTured = !m_bVisualTured;
		}
		else if (m_bSwapVisual && Time.time - m_fTime >= 1f)
		{
			// After one second the new model stays visible, the old visual is released and the
			// unit regains its agent; weapon collision is switched off.
			m_bSwapVisual = false;
			CVisualManager cVisualManager2 = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
			cVisualManager2.RendererEnable(m_pUnit.sVisualIndex, true);
			cVisualManager2.SetUseVisual(m_pTempVisual.sVisualIndex, false);
			m_pUnit.NavMeshAgentEnable(true);
			m_pUnit.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false, 0);
			OnDestroy();
		}
		// The hidden old model keeps copying the new one's animator parameters, state, time,
		// transform and agent, so it stays in step whenever the flicker shows it.
		if (m_bMetamorVisual && m_bSwapVisual)
		{
			Animator animator = m_pUnit.pAnimatorController.GetAnimator();
			if (animator != null && animator.gameObject.activeInHierarchy)
			{
				AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
				Animator animator2 = m_pTempAnimatorController.GetAnimator();
				if (animator2 != null && animator2.gameObject.activeInHierarchy)
				{
					animator2.SetInteger("iState", animator.GetInteger("iState"));
					animator2.SetFloat("fSubState", animator.GetFloat("fSubState"));
					animator2.SetFloat("fMotionIndex", animator.GetFloat("fMotionIndex"));
					animator2.SetFloat("fMoveSpeed", animator.GetFloat("fMoveSpeed"));
					animator2.SetFloat("fMoveX", animator.GetFloat("fMoveX"));
					animator2.SetFloat("fMoveY", animator.GetFloat("fMoveY"));
					animator2.SetFloat("fMoveZ", animator.GetFloat("fMoveZ"));
					// Play with the source hash and normalizedTime puts the old model on the same
					// frame as the new one.
					animator2.Play(currentAnimatorStateInfo.nameHash, 0, currentAnimatorStateInfo.normalizedTime);
				}
			}
			m_pTempVisual.pTransform.position = m_pUnit.pVisual.pTransform.position;
			m_pTempVisual.pTransform.rotation = m_pUnit.pVisual.pTransform.rotation;
			m_pTempNavMeshAgent.acceleration = m_pUnit.pNavMeshAgent.acceleration;
			m_pTempNavMeshAgent.angularSpeed = m_pUnit.pNavMeshAgent.angularSpeed;
			m_pTempNavMeshAgent.autoBraking = m_pUnit.pNavMeshAgent.autoBraking;
			m_pTempNavMeshAgent.autoRepath = m_pUnit.pNavMeshAgent.autoRepath;
			m_pTempNavMeshAgent.autoTraverseOffMeshLink = m_pUnit.pNavMeshAgent.autoTraverseOffMeshLink;
			m_pTempNavMeshAgent.avoidancePriority = m_pUnit.pNavMeshAgent.avoidancePriority;
			m_pTempNavMeshAgent.baseOffset = m_pUnit.pNavMeshAgent.baseOffset;
			m_pTempNavMeshAgent.height = m_pUnit.pNavMeshAgent.height;
			m_pTempNavMeshAgent.nextPosition = m_pUnit.pNavMeshAgent.nextPosition;
			m_pTempNavMeshAgent.obstacleAvoidanceType = m_pUnit.pNavMeshAgent.obstacleAvoidanceType;
			m_pTempNavMeshAgent.radius = m_pUnit.pNavMeshAgent.radius;
			m_pTempNavMeshAgent.speed = m_pUnit.pNavMeshAgent.speed;
			m_pTempNavMeshAgent.stoppingDistance = m_pUnit.pNavMeshAgent.stoppingDistance;
			m_pTempNavMeshAgent.updatePosition = m_pUnit.pNavMeshAgent.updatePosition;
			m_pTempNavMeshAgent.updateRotation = m_pUnit.pNavMeshAgent.updateRotation;
			m_pTempNavMeshAgent.velocity = m_pUnit.pNavMeshAgent.velocity;
			m_pTempNavMeshAgent.walkableMask = m_pUnit.pNavMeshAgent.walkableMask;
		}
	}

	private void SetMetamorVisual()
	{
		CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		CVisualManager cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		// The unit's current visual, animator and agent become the old set. The old animator is
		// unbound from the unit before a new one is bound.
		m_pTempVisual = m_pUnit.pVisual;
		m_pTempAnimatorController = m_pUnit.pAnimatorController;
		m_pTempAnimatorController.SetUnit(null);
		m_pTempNavMeshAgent = m_pUnit.pNavMeshAgent;
		// The old model is hidden and its agent stopped before the new model is created.
		cVisualManager.RendererEnable(m_pUnit.sVisualIndex, false);
		m_pUnit.NavMeshAgentEnable(false);
		stCardInfo cardInfo = cCardControl.GetCardInfo(m_sMonsterSkill.iMetamorIndex);
		Vector3 position = m_pUnit.pVisual.pTransform.position;
		Quaternion rotation = m_pUnit.pVisual.pTransform.rotation;
		CVisual cVisual = new CVisual();
		cVisual = cVisualManager.AddNotUseVisual(cardInfo.strModelFile, true, position, Quaternion.identity, false);
		cVisual.pTransform.localScale = cVisual.v3Scale;
		cVisualManager.RestoreMonsterPartTexture(cVisual.sVisualIndex);
		cVisualManager.SetMonsterPartTexture(cVisual.sVisualIndex, cardInfo.dicTexturePart);
		// The new model uses its own v3Scale, multiplied by fModelSize only when that is non-zero,
		// e.g. 1 with fModelSize 1.5 gives 1.5.
		if (cardInfo.fModelSize != 0f)
		{
			cVisual.pTransform.localScale = cVisual.v3Scale * cardInfo.fModelSize;
		}
		cVisual.pTransform.position = position;
		cVisual.pTransform.rotation = rotation;
		cVisual.pGameObject.name = m_pUnit.iIndex + " : " + cVisual.pGameObject.name;
		cUnitManager.AddParentModelPlayer(cVisual);
		// Rendering stays off while InitUnit runs with the new visual and card info, then is
		// turned back on and the shader restored.
		cVisualManager.RendererEnable(cVisual.sVisualIndex, false);
		m_pUnit.pVisual = cVisual;
		m_pUnit.sVisualIndex = cVisual.sVisualIndex;
		m_pUnit.pMonsterInfo.sCardInfo = cardInfo;
		m_pUnit.InitUnit(false);
		cVisualManager.RendererEnable(cVisual.sVisualIndex, true);
		cVisualManager.RestoreShader(cVisual.sVisualIndex);
		// The animator and agent come from the new model's children and are wired to the unit. The
		// new agent stays disabled until the window ends.
		m_pUnit.pAnimatorController = cVisual.pGameObject.GetComponentInChildren<CAnimatorController>();
		CAnimatorMonster animatorMonster = m_pUnit.GetAnimatorMonster();
		NavMeshAgent componentInChildren = cVisual.pGameObject.GetComponentInChildren<NavMeshAgent>();
		m_pUnit.pNavMeshAgent = componentInChildren;
		animatorMonster.pNavMeshAgent = componentInChildren;
		m_pUnit.NavMeshAgentEnable(false);
		// Only with an animator is the new model put in the old model's state and given the old
		// position and rotation before AnimatorMonsterStart.
		if (m_pUnit.pAnimatorController != null)
		{
			m_pUnit.pAnimatorController.SetUnit(m_pUnit);
			m_pUnit.pAnimatorController.SetAnimState((int)m_pTempAnimatorController.GetAnimState(), false);
			m_pUnit.pMonsterInfo.bCreatePosition = true;
			m_pUnit.pMonsterInfo.v3CreatePosition = position;
			m_pUnit.pMonsterInfo.v3CreateRotation = rotation.eulerAngles;
			m_pUnit.AnimatorMonsterStart();
		}
		m_pUnit.InitCollision();
		CAIManager cAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
		// Page 0 is used for the new passive skills and for the skill set read from the unit's
		// sCardInfo. A creation skill index of 0 means none is cast.
		m_pUnit.pMonsterInfo.iDoSkillPage = 0;
		cAIManager.CreateMonsterPassiveSkill(m_pUnit, false);
		stMonsterSkillSet monsterSkillSet = cCardControl.GetMonsterSkillSet(m_pUnit.sCardInfo.iIndex, m_pUnit.pMonsterInfo.iDoSkillPage);
		if (monsterSkillSet.iCreateUseSkill != 0)
		{
			cAIManager.CreateMonsterSkill(m_pUnit, monsterSkillSet.iCreateUseSkill, true, true, true, false);
		}
		// Starts the one-second window handled in Update.
		m_bSwapVisual = true;
		m_fTime = Time.time;
		// With no configured effect, the default resurrection effect is attached and animated.
		// Either effect is released by a CTriggerSetUseVisual 2 seconds later.
		if (string.IsNullOrEmpty(m_sMonsterSkill.strEffect))
		{
			CVisual cVisual2 = cVisualManager.AddNotUseVisual("Prefabs/FX/Resurrection", false, position, default(Quaternion), false);
			if (cVisual2 != null)
			{
				cVisualManager.Attach(m_pUnit.pVisual.sVisualIndex, cVisual2.sVisualIndex, m_pUnit.pVisual.pGameObject.name);
				cVisualManager.AnimationPlay(cVisual2.sVisualIndex, "Resurrection");
				cTriggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + 2f, 0f, cVisual2.sVisualIndex, false));
			}
		}
		else
		{
			CVisual cVisual3 = cVisualManager.AddNotUseVisual(m_sMonsterSkill.strEffect, false, position, default(Quaternion), false);
			if (cVisual3 != null)
			{
				cVisualManager.Attach(m_pUnit.pVisual.sVisualIndex, cVisual3.sVisualIndex, m_pUnit.pVisual.pGameObject.name);
				cTriggerManager.CreateTrigger(new CTriggerSetUseVisual(Time.time + 2f, 0f, cVisual3.sVisualIndex, false));
			}
		}
	}
}
