using System.Collections.Generic;

/// <summary>
/// The sounds of one character or monster animation set, by motion name.
/// </summary>
public struct stSoundTable
{
	public int iIndex;
	public Dictionary<string, string> dicMotion;
}
