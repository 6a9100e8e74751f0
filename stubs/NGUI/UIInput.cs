// Stand-in for NGUI's UIInput: a text field; a new value (typed) runs onChange. defaultText is the
// hint shown while it is empty.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public string mValue = "";
	public string mDefaultText = "";
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; } }
}
