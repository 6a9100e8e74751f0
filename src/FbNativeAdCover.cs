/*
 * The same view parts as the banner plus a CoverTexture; MainTestScene hands it to
 * FbNativeAdObject.Attach.
 */
using UnityEngine;

public class FbNativeAdCover : MonoBehaviour
{
    public GameObject View;

    public UISprite BackgroundSprite;

    public UILabel TitleLabel;

    public UITexture IconTexture;

    public UITexture CoverTexture;

    public UILabel MessageLabel;

    public UIButton ActionButton;

    public UILabel ActionButtonLabel;

    public UIButton AdChoicesButton;

    public UITexture AdChoicesTexture;
}
