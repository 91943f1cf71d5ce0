// Stands in for NGUI's UISlider (NGUI 2.x): it keeps its value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1f;
}
