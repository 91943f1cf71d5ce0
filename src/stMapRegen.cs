using UnityEngine;

/// <summary>
/// A named point of a stage where monsters appear; a list of them under one name is also the
/// path the monsters walk.
/// </summary>
public struct stMapRegen
{
	// 이동AI in monster_table (mon_skill) is this enum as a byte: 0 moveDown, 1 path.
	public enum e_MoveAI
	{
		moveDown,
		path,
	}

	public enum e_RegenType
	{
		once,
		spawn,
	}

	public string strIndex;
	public Vector3 v3Position;
	public e_MoveAI eMoveAI;
	public float fRoamingRange;
	public string strRegenEffect;

	public void Copy(stMapRegen sMapRegen)
	{
		strIndex = sMapRegen.strIndex;
		v3Position = sMapRegen.v3Position;
		eMoveAI = sMapRegen.eMoveAI;
		fRoamingRange = sMapRegen.fRoamingRange;
		strRegenEffect = sMapRegen.strRegenEffect;
	}
}
