// Stand-in for NGUI's UITweener: the base of tweens. An enabled tween moves its factor from 0 to 1
// (or back) over `duration` seconds, one step each frame, samples its value, and at the end disables
// itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;

	protected void Update()
	{
		float delta = Time.unscaledDeltaTime;
		if (!mStarted)
		{
			mStarted = true;
			Sample(mFactor, false);
		}
		mFactor += duration > 0f ? mDirection * delta / duration : mDirection;

		if (mFactor >= 1f && mDirection > 0f || mFactor <= 0f && mDirection < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = prev; }
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }

	public void Play(bool is_forward)
	{
		mDirection = is_forward ? 1f : -1f;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
	}

	// Puts the tween back at the start of the way it plays (0 forward, 1 in reverse).
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}
}
