// Stands in for NGUI's UIButtonMessage (NGUI 2.x, with the game's data and OnLongPress): when its trigger fires it sends functionName to target with its own GameObject.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnLongPress,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;
	public object data;

	private void OnHover(bool bIsOver)
	{
		if ((bIsOver && trigger == Trigger.OnMouseOver) || (!bIsOver && trigger == Trigger.OnMouseOut))
		{
			Send();
		}
	}

	private void OnPress(bool bIsPressed)
	{
		if ((bIsPressed && trigger == Trigger.OnPress) || (!bIsPressed && trigger == Trigger.OnRelease))
		{
			Send();
		}
	}

	private void OnClick()
	{
		if (trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	private void OnDoubleClick()
	{
		if (trigger == Trigger.OnDoubleClick)
		{
			Send();
		}
	}

	private void OnLongPress()
	{
		if (trigger == Trigger.OnLongPress)
		{
			Send();
		}
	}

	private void Send()
	{
		if (enabled == false || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		if (target == null)
		{
			target = gameObject;
		}
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
