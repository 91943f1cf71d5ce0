/*
 * Holds per-animation-set lookup tables keyed by animator state: for each e_State, one map from
 * motion name to a motion index and another from motion name to a playback speed.
 * CAnimatorController reads the first entry of these maps through GetAnimIndex and GetAnimSpeed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAnimInfo
{
	public struct stAnimMotion
	{
		public CAnimatorController.e_State	eState;
		public List<string>					lstMotion;
	}

	public	int											iIndex;
	public	string										strName;
	public	Dictionary< CAnimatorController.e_State, Dictionary< string, int > >	dicAnimIndex	= new Dictionary< CAnimatorController.e_State, Dictionary< string, int > >();
	public	Dictionary< CAnimatorController.e_State, Dictionary< string, float > >	dicAnimSpeed	= new Dictionary< CAnimatorController.e_State, Dictionary< string, float > >();
	
	public void OnDestroy()
	{
	}
	
	/// <summary>
	/// Returns null, not an empty map, when the state has no entry; CAnimatorController treats null
	/// as nothing to apply.
	/// </summary>
	public Dictionary< string, int > GetAnimIndex( CAnimatorController.e_State eState )
	{
		if( dicAnimIndex.ContainsKey( eState ) == true ) {
			return dicAnimIndex[ eState ];
		}
		return null;
	}

	public Dictionary< string, float > GetAnimSpeed( CAnimatorController.e_State eState )
	{
		if( dicAnimSpeed.ContainsKey( eState ) == true ) {
			return dicAnimSpeed[ eState ];
			
		}
		return null;
	}
}
