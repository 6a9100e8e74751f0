// Stand-in for NGUI's UISprite: a widget showing the sprite named spriteName from its atlas.
public class UISprite : UIBasicSprite
{
	public UIAtlas mAtlas;
	public string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; MarkAsChanged(); } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; MarkAsChanged(); } }
}
