// Stands in for UIJoystick, the game's on-screen stick script: it keeps the position and tap count of the touch the host
// gives it. The knob stays within its ring, so the position (the knob's offset over the ring's radius) is at most 1 long.
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
	public Vector2 position;
	public int tapCount;
	public bool centerOnPress;
	public float fadeOutAlpha;
	public float fadeOutDelay;

	// The host's touch: the knob dragged to a position in -1..1 on each axis and the touch count (0 when released).
	public void SetTouch(Vector2 v2Position, int iTapCount)
	{
		float fLength = v2Position.magnitude;
		position = fLength > 1f ? new Vector2(v2Position.x / fLength, v2Position.y / fLength) : v2Position;
		tapCount = iTapCount;
	}

	// NGUI's press on the stick: a touch counts one tap at the knob's rest; letting go puts the knob back.
	private void OnPress(bool bIsPressed)
	{
		SetTouch(Vector2.zero, bIsPressed ? 1 : 0);
	}
}
