// Stands in for NGUI's UILabel (NGUI 2.x, with the game's languageCode and Copy): it keeps its text; its printed size counts half a font size a character and one a line.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public UIFont font;
	public int languageCode;
	public int lineWidth;

	// Size in font sizes: the longest line and the number of lines.
	public Vector2 relativeSize
	{
		get
		{
			string[] strLines = (text ?? string.Empty).Split('\n');
			int iLongest = 0;
			foreach (string strLine in strLines)
			{
				if (strLine.Length > iLongest)
				{
					iLongest = strLine.Length;
				}
			}
			return new Vector2(iLongest * 0.5f, strLines.Length);
		}
	}

	public float width
	{
		get { return relativeSize.x * transform.localScale.x; }
	}

	public float height
	{
		get { return relativeSize.y * transform.localScale.y; }
	}

	public void Copy(UILabel pLabel)
	{
		text = pLabel.text;
		font = pLabel.font;
		languageCode = pLabel.languageCode;
		lineWidth = pLabel.lineWidth;
		color = pLabel.color;
		depth = pLabel.depth;
		pivot = pLabel.pivot;
	}
}
