// Stand-in for NGUI's UITable: Reposition lays the active children out in rows of `columns` cells
// (0 = one row), each column as wide and each row as tall as its largest child, from the top left down.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 0;

	// A child's size: its own widget's, else the largest widget below it.
	static Vector2 SizeOf(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null) return new Vector2(w.width, w.height);
		Vector2 size = Vector2.zero;
		foreach (UIWidget c in t.GetComponentsInChildren<UIWidget>())
		{
			size.x = Mathf.Max(size.x, c.width);
			size.y = Mathf.Max(size.y, c.height);
		}
		return size;
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
			if (transform.GetChild(i).gameObject.activeSelf) children.Add(transform.GetChild(i));
		int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
		int rows = (children.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			Vector2 size = SizeOf(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < children.Count; ++c)
			{
				Transform t = children[r * cols + c];
				t.localPosition = new Vector3(x, -y, t.localPosition.z);
				x += colWidth[c];
			}
			y += rowHeight[r];
		}
	}
}
