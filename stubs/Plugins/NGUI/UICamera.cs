// Stands in for NGUI's UICamera (NGUI 2.x): it makes its camera the current UI camera, and Notify sends an event message to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	private void Awake()
	{
		currentCamera = GetComponent<Camera>();
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
