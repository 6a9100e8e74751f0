// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	public Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; MarkAsChanged(); } }
}
