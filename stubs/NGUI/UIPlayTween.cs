// Stand-in for NGUI's UIPlayTween: Play starts the tweens of tweenGroup on tweenTarget (and, with
// includeChildren, below it) and runs onFinished once all of them have ended.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }

	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeSelf) go.SetActive(true);
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		if (playDirection == Direction.Reverse) forward = !forward;
		mActive = 0;
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			if (playDirection == Direction.Toggle) tw.Toggle();
			else
			{
				tw.Play(forward);
				if (resetOnPlay) tw.ResetToBeginning();
			}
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
