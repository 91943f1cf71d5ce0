// Stands in for NGUI's UIGrid (NGUI 2.x): it lays its active children in cells of cellWidth x cellHeight.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public bool sorted;
	public bool hideInactive = true;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Unlike NGUI's, this refreshes no draggable panel holding the grid.
	/// </summary>
	public void Reposition()
	{
		List<Transform> lstChild = new List<Transform>();
		foreach (Transform t in transform)
		{
			if (hideInactive == false || t.gameObject.activeInHierarchy)
			{
				lstChild.Add(t);
			}
		}
		if (sorted)
		{
			lstChild.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		int x = 0;
		int y = 0;
		foreach (Transform t in lstChild)
		{
			float fDepth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, fDepth) :
				new Vector3(cellWidth * y, -cellHeight * x, fDepth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
