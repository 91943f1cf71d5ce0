// Stands in for NGUI's UICheckbox (NGUI 2.x): it keeps whether it is checked; a click toggles it.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
	public float checkSpriteTweenTime;

	private void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}
