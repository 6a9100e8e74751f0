/*
 * Connects to Tapjoy, shows its placement content, and turns the player's Tapjoy currency into a
 * game event. ShowPlacement and ProcessShowPlacement both run ProcessShowPlacementInternal. That
 * coroutine waits for a connection, creates or reuses TjPlacement, requests content with a
 * timeout, hides the banner ad and shows the content. When content is dismissed or currency is
 * earned, the balance is requested. The balance handler spends all of it and stores the amount in
 * _spendJewel, and the spend handler raises OnSpendTapjoyCurrency with that amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;

public class TapjoyManager : MonoBehaviour
{
    /// <summary>
    /// Amount spent by the last balance response, waiting for the spend confirmation; 0 means
    /// nothing is pending.
    /// </summary>
    private int _spendJewel;

    public TJPlacement TjPlacement { get; private set; }

    /// <summary>
    /// The SDK callbacks are static events, so the handlers are hooked here in Awake.
    /// </summary>
    private void Awake()
    {
        Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        TJPlacement.OnContentDismiss += HandleOnContentDismiss;
    }

    private void CheckConnect()
    {
        var sdkKey = G.AdsSettings.AndroidTapjoySdkKey;

        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect(sdkKey);
        }
    }

    private IEnumerator ProcessCheckConnect()
    {
        CheckConnect();
        // Waits one frame at a time, giving up after 10 seconds if the connection never succeeds.
        var timeout = Time.unscaledTime + 10f;
        while (!Tapjoy.IsConnected && Time.unscaledTime < timeout)
        {
            yield return null;
        }
    }

    public void Check()
    {
        // Connects with no key argument when not connected; otherwise it requests the balance,
        // which leads to the spend handlers below.
        if (!Tapjoy.IsConnected)
            Tapjoy.Connect();
        else
            Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// Shows a loading popup until the placement content is shown or the wait for it gives up, then
    /// destroys it.
    /// </summary>
    public IEnumerator ProcessShowPlacement(Transform _parent)
    {
        GameObject _loading = STM.I.PopupLoading(_parent);

        bool isShowPlacement = false;
        // isShowPlacement is flipped by the callback of the separately started coroutine; the loop
        // below checks it once per frame.
        StartCoroutine(ProcessShowPlacementInternal(() =>
        {
            isShowPlacement = true;
        }));

        while (true)
        {
            if (isShowPlacement) break;
            yield return null;
        }
        Destroy(_loading);
    }

    public void ShowPlacement()
    {
        StartCoroutine(ProcessShowPlacementInternal());
    }

    private IEnumerator ProcessShowPlacementInternal(Action endCallback = null)
    {
        Debug.Log("Tapjoy Check Start");
        yield return StartCoroutine(ProcessCheckConnect());

        string tapjoyPlacementName = G.AdsSettings.AndroidTapjoyPlacementName;
        Debug.Log(G.AdsSettings.TapjoyPlacementName);

        // Created on first use and reused on later calls.
        if (TjPlacement == null)
        {
            TjPlacement = TJPlacement.CreatePlacement(tapjoyPlacementName);
        }
        Debug.Log("Tapjoy TjPlacement Ready");
        
        if (!TjPlacement.IsContentReady())
        {
            TjPlacement.RequestContent();

            Debug.Log("Tapjoy TjPlacement RequestContent");
            // Polls every frame until content is ready. After 10 seconds (no content, offline or not
            // connected) it ends without showing, so the callback still fires.
            var timeout = Time.unscaledTime + 10f;
            while (!TjPlacement.IsContentReady())
            {
                if (timeout <= Time.unscaledTime)
                {
                    if (endCallback != null)
                    {
                        endCallback();
                    }

                    yield break;
                }

                yield return null;
            }
        }

        Debug.Log("Tapjoy TjPlacement ShowContent");

        // Hides the banner before showing; HandleOnContentDismiss shows it again.
        G.Ads.BannerAd.SetViewStateRef(false);

        TjPlacement.ShowContent();

        // Fires right after ShowContent, not on dismiss, so the loading popup closes once the
        // content has been asked to show.
        if (endCallback != null)
        {
            endCallback();
        }
    }

    private void HandleOnConnectSuccess()
    {
        Debug.Log("C#: TapjoyConnectSuccess");
    }

    private void HandleOnContentDismiss(TJPlacement placement)
    {
        G.Ads.BannerAd.SetViewStateRef(true);

        // Each dismissal checks the balance, so currency earned in the content gets spent and
        // reported.
        Tapjoy.GetCurrencyBalance();
    }

    private void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        // Spends the whole balance at once; e.g. a balance of 30 spends 30 and records 30 for the
        // spend handler.
        Tapjoy.SpendCurrency(balance);

        _spendJewel = balance; 

        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
    }

    private void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
    }

    private void HandleEarnedCurrency(string currencyName, int amount)
    {
        Tapjoy.GetCurrencyBalance();

        Debug.Log("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
    }

    private void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        // Zero means no positive balance was recorded; e.g. a balance of 0 stores 0, so spending
        // nothing raises no event.
        if (_spendJewel == 0)
        {
            return;
        }

        // PlacementName falls back to the configured Android placement name when no placement has
        // been created yet.
        G.EventSystem.Trigger(new OnSpendTapjoyCurrency
        {
            PlacementName = TjPlacement != null ? TjPlacement.GetName() : G.AdsSettings.AndroidTapjoyPlacementName,
            CurrencyName = currencyName,
            Balance = _spendJewel
        });
        
        // Cleared so that a repeated spend response does not report the same amount twice.
        _spendJewel = 0;

        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
    }

    private void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
    }

}
