// Stands in for NGUI's UIWidget (NGUI 2.x): the base of labels, sprites and textures; it keeps colour, alpha, depth, pivot and texture.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public Pivot pivot = Pivot.Center;
	public Texture mainTexture;

	public float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}
