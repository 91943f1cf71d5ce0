// Stands in for ImmersiveModeEnabler, the Android full-screen helper: a desktop window has nothing to hide.
using UnityEngine;

public class ImmersiveModeEnabler : MonoBehaviour
{
	public void Init()
	{
	}
}
