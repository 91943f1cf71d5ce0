// Stands in for NGUI's UIRoot (NGUI 2.x): the root of a UI; it keeps its height settings.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}
