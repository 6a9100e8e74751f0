// Stand-in for NGUI's UITexture: a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; MarkAsChanged(); } }
}
