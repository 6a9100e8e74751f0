// Stand-in for NGUI's UIPlayTween: Play starts the tweens on tweenTarget (reversed when playDirection is
// Reverse) and runs onFinished once all of them have ended.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public enum Direction { Reverse = -1, Forward = 1 }

	public static UIPlayTween current;

	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeSelf) go.SetActive(true);
		UITweener[] tweens = go.GetComponents<UITweener>();
		if (playDirection == Direction.Reverse) forward = !forward;
		mActive = tweens.Length;
		foreach (UITweener tw in tweens)
		{
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			tw.Play(forward);
		}
		if (mActive == 0) Finish();
	}

	void OnFinished()
	{
		if (--mActive == 0) Finish();
	}

	void Finish()
	{
		UIPlayTween prev = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = prev; }
	}
}
