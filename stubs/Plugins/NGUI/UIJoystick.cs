// Stands in for UIJoystick, the game's on-screen stick script: it keeps the position and tap count the host gives it.
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
	public Vector2 position;
	public int tapCount;
	public bool centerOnPress;
	public float fadeOutAlpha;
	public float fadeOutDelay;

	// The host's touch: a position in -1..1 on each axis and the touch count (0 when released).
	public void SetTouch(Vector2 v2Position, int iTapCount)
	{
		position = new Vector2(System.Math.Clamp(v2Position.x, -1f, 1f), System.Math.Clamp(v2Position.y, -1f, 1f));
		tapCount = iTapCount;
	}
}
