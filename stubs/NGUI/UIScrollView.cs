// Stand-in for NGUI's UIScrollView: ResetPosition scrolls its content back to where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector3 mStartPosition;
	bool mStarted = false;

	protected void Awake()
	{
		mStartPosition = transform.localPosition;
		mStarted = true;
	}

	public void ResetPosition()
	{
		if (!mStarted) Awake();
		transform.localPosition = mStartPosition;
	}
}
