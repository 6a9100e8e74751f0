/*
 * Payload classes sent through G.EventSystem: Tapjoy currency spends, ad show, reward and click
 * notices with their place, and network reachability changes.
 */
using UnityEngine;

public class OnSpendTapjoyCurrency
{
    public string PlacementName;
    public string CurrencyName;
    public int Balance;
}

public class OnShowAd
{
    public AdsType Type;
    public string Place;
    public bool IsFilled;
}

public class OnRewardAd
{
    public AdsType Type;
    public string Place;
}

public class OnClickAd
{
    public AdsType Type;
    public string Place;
}

public class OnInternetReachabilityChanged
{
    public NetworkReachability State;
}
