// Stand-in for NGUI's UISlider: a 0..1 value, snapped to numberOfSteps when set; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public static UISlider current;

	public float mValue = 1f;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get
		{
			float v = Mathf.Clamp01(mValue);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return v;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (this.value == before) return;
			UISlider prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}
