// Stands in for the WebMediator in-app web view plug-in: the view keeps its URL, margins and shown/hidden state; nothing is loaded.
using UnityEngine;

public class WebMediator
{
	public static string strUrl = string.Empty;
	public static bool bShown;
	public static int iLeft, iTop, iRight, iBottom;

	public static void Install()
	{
	}

	public static void LoadUrl(string url)
	{
		strUrl = url;
		Debug.Log("WebMediator: load " + url);
	}

	public static void SetMargin(int left, int top, int right, int bottom)
	{
		iLeft = left;
		iTop = top;
		iRight = right;
		iBottom = bottom;
	}

	public static void Show()
	{
		bShown = true;
	}

	public static void Hide()
	{
		bShown = false;
	}

	// The page sends no messages.
	public static object PollMessage()
	{
		return null;
	}
}
