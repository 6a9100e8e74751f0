/*
 * Inspector-set parts of a native banner ad view (title, icon, message, action button and
 * ad-choices badge), handed to FbNativeAdObject.Attach.
 */
using UnityEngine;

public class FbNativeAdBanner : MonoBehaviour
{
    public GameObject View;

    public UISprite BackgroundSprite;

    public UILabel TitleLabel;

    public UITexture IconTexture;

    public UILabel MessageLabel;

    public UIButton ActionButton;

    public UILabel ActionButtonLabel;

    public UIButton AdChoicesButton;

    public UITexture AdChoicesTexture;
}
