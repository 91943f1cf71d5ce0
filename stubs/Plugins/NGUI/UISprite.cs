// Stands in for NGUI's UISprite (NGUI 2.x): it keeps its atlas, sprite name, type and fill.
public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	public UIAtlas atlas;
	public string spriteName = string.Empty;
	public Type type;
	public FillDirection fillDirection = FillDirection.Radial360;
	public float fillAmount = 1f;
	public bool invert;
}
