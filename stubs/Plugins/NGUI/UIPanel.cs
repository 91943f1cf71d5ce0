// Stands in for NGUI's UIPanel (NGUI 2.x): it keeps its alpha; it does not clip, so every point is visible.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	public bool IsVisible(Vector3 worldPos)
	{
		return true;
	}
}
