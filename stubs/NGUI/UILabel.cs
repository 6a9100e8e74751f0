// Stand-in for NGUI's UILabel: a widget showing text.
public class UILabel : UIWidget
{
	public string mText = "";
	public int mMaxLineCount = 0;

	public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }
	// 0 = as many lines as fit.
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; MarkAsChanged(); } }
}
