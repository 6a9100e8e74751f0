// Stand-in for NGUI's UIWidget: a drawn element keeping its colour, alpha and pixel size.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int mWidth = 100;
	public int mHeight = 100;

	public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }

	// Asks for the widget to be drawn again; nothing is drawn here.
	public void MarkAsChanged() { }
}
