// Stands in for NGUI's UIFont (NGUI 2.x): a font that can point to a replacement font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}
