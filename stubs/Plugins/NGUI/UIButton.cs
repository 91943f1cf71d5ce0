// Stands in for NGUI's UIButton (NGUI 2.x, with the game's bPressed): it keeps enabled and pressed, and colours its widget grey when disabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public bool bPressed;
	public GameObject tweenTarget;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	private UIWidget m_pWidget;
	private Color m_colDefault;

	private void OnPress(bool bIsPressed)
	{
		if (isEnabled)
		{
			bPressed = bIsPressed;
		}
	}

	public void UpdateColor(bool bShouldBeEnabled, bool bImmediate)
	{
		if (m_pWidget == null)
		{
			GameObject goTarget = (tweenTarget != null) ? tweenTarget : gameObject;
			m_pWidget = (UIWidget)goTarget.GetComponentInChildren(typeof(UIWidget));
			if (m_pWidget == null)
			{
				return;
			}
			m_colDefault = m_pWidget.color;
		}
		m_pWidget.color = bShouldBeEnabled ? m_colDefault : disabledColor;
	}
}
