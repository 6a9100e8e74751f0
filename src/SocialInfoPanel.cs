/*
 * Panel parts that MainTestScene fills with a player's id, name and profile texture.
 */
using UnityEngine;

public class SocialInfoPanel : MonoBehaviour
{
    public UISprite BackgroundSprite;

    public UILabel IdLabel;

    public UILabel NameLabel;

    public UITexture ProfileTexture;
}
