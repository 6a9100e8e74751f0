// Stand-in for NGUI's UIPopupList: a choice among items; a new value runs onChange. With no drop-down to
// show, a click picks the next item (after the last, the first).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public string mSelectedItem;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected void Start()
	{
		if (mSelectedItem == null && items.Count > 0) value = items[0];
	}

	protected void OnClick()
	{
		if (items.Count > 0) value = items[(items.IndexOf(mSelectedItem) + 1) % items.Count];
	}

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}
