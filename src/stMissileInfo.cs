/*
 * Describes one missile as plain fields, plus small enums for how it aims, flies, is destroyed,
 * stays, deals damage and triggers its special effect; as a struct, a copy gets its own field
 * values but shares lstSpecialValue.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One missile of missile_table. The table stores each enum below as a number in this order; 0 of
/// e_KeepType and e_SpecialType is a plain missile, and 0 of e_SpecialInvoke makes a force field
/// pull every fSpecialInterval.
/// </summary>
public struct stMissileInfo
{
	public enum e_Direction
	{
		player,
		front,
		target,
		selfPosition,
		targetPosition,
	}

	/// <summary>
	/// straight is 0 and turnguided is 10; a stored number past 10 casts to a value that names no
	/// member.
	/// </summary>
	public enum e_Type
	{
		straight,
		trajectory,
		bezier,
		bezierTrajectory,
		cluster,
		spriral,
		arrowShower,
		boomerang,
		guided,
		follow,
		turnguided,
	}

	public enum e_Destroy
	{
		possible,
		immuneMissile,
		impossibleImmuneWall,
	}

	/// <summary>
	/// Starts at 1, like e_SpecialType and e_SpecialInvoke, so a new stMissileInfo holds 0 in each
	/// of the three, a value with no name.
	/// </summary>
	public enum e_KeepType
	{
		ground = 1,
		keep2x,
	}

	public enum e_damageType
	{
		NONE,
		POISON,
	}

	public enum e_SpecialType
	{
		forceField = 1,
		summonWave,
	}

	/// <summary>
	/// These are plain numbers, not flags: summonWave_parabolicGroundAndHit is 4, not
	/// summonWave_parabolicGround (2) combined with summonWave_parabolicHit (3).
	/// </summary>
	public enum e_SpecialInvoke
	{
		foceField_start = 1,
		summonWave_parabolicGround,
		summonWave_parabolicHit,
		summonWave_parabolicGroundAndHit,
	}

	public enum MISSILEVELTYPE
	{
		NORMAL,
		ADD,
		SUB,
		ADD2,
		SUB2,
	}

	public int iIndex;
	public e_Direction eDirection;
	public e_Type eType;
	public e_Destroy eDestroy;
	public e_KeepType eKeepType;
	public float fGroundPosition;
	public string strName;
	public string strModelFile;
	public float fModelSize;
	public string strTextureFile;
	public byte btCount;
	public float fDiffDelayTime;
	public Vector3 v3Interval;
	public Vector3 v3Target;
	public float fAttackFactor;
	public float fHitRange;
	public float fRandPos;
	public float fSpeedS;
	public float fSpeedMS;
	public float fHitTime;
	public float fWarningTime;
	public float fWarningScale;
	public float fDegree;
	public float fOffSet;
	public Vector3 v3AddRotation;
	public string strExplosionFile;
	public float fExplosionScale;
	public string strLaunchSound;
	public string strExplosionSound;
	public string strStartBipPosition;
	public float fFirstDelayTime;
	public Vector3 v3StartPosition;
	public float fShadowScale;
	public int iExplosionMissile;
	public float fExplosionTime;
	public e_damageType eDamageType;
	public bool bDirectAttack;
	public e_SpecialType eSpecialType;
	public e_SpecialInvoke eSpecialInvoke;
	public float fSpecialInterval;
	public string strSpecialEffect;
	/// <summary>
	/// Null in a default stMissileInfo until a list is assigned.
	/// </summary>
	public List<float> lstSpecialValue;
	public MISSILEVELTYPE eMissileLevelType;
}
