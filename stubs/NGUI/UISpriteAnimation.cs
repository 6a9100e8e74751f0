// Stand-in for NGUI's UISpriteAnimation: shows, at framesPerSecond, each sprite of the UISprite's atlas
// whose name starts with namePrefix (in name order), once or in a loop.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mSpriteNames = new List<string>();
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	protected void Start() { RebuildSpriteList(); }

	protected void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData s in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix)) mSpriteNames.Add(s.name);
		// Sorts ordinally, so case and culture never change the frame order; NGUI sorts this list
		// with the default, culture-aware string comparison.
		mSpriteNames.Sort(System.StringComparer.Ordinal);
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite == null) RebuildSpriteList();
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
