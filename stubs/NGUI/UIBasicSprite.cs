// Stand-in for NGUI's UIBasicSprite: the base of sprite-like widgets, with their flip setting.
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally }

	public Flip mFlip = Flip.Nothing;
	public Flip flip { get { return mFlip; } set { mFlip = value; MarkAsChanged(); } }
}
