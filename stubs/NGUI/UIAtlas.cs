// Stand-in for NGUI's UIAtlas: the list of sprites a UISprite can name (loaded from a prefab file).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }
}
