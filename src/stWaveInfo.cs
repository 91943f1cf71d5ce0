using System.Collections.Generic;

/// <summary>
/// One wave of a stage script: which monsters appear where, how often and how many times.
/// </summary>
public struct stWaveInfo
{
	public enum e_RandomPlace
	{
		locked,
		random,
		random_place,
	}

	public enum e_RemoveMonster
	{
		dieAll,
		remove,
	}

	public byte btMonsterCount;
	public List<int> lstMonsterIndex;
	public List<string> lstRegenPoint;
	public e_RandomPlace eRandomPlace;
	public byte btSpin;
	public float fFirstDelay;
	public float fRegenDelay;
	public ushort usWaveCount;
	public e_RemoveMonster eRemoveMonster;
}
