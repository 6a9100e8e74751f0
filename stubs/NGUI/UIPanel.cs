// Stand-in for NGUI's UIPanel: groups the widgets under it, with its own draw depth and alpha.
public class UIPanel : UIRect
{
	public int mDepth = 0;
	public float mAlpha = 1f;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = UnityEngine.Mathf.Clamp01(value); } }
}
