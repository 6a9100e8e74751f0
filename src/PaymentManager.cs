/*
 * Unity component that exposes the payment API to the game and forwards every interface call to
 * the AndroidPaymentManager created in Awake, so none of them can be used before Awake has run. It
 * adds a BuyItem overload that shows a loading popup for the length of the purchase. It also adds
 * a coroutine that waits frame by frame for the purchase result. It also defines the result types
 * that the managers hand back to their callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

public class PaymentManager : MonoBehaviour, MonoBehaviour_Event, IPaymentManager
{
    private IPaymentManager _paymentManager;

    private void Awake()
    {
        _paymentManager = new AndroidPaymentManager();
    }

    public bool IsInitialized()
    {
        return _paymentManager.IsInitialized();
    }

    public bool IsLoaded()
    {
        return _paymentManager.IsLoaded();
    }

    public bool IsPurchaseEnabled()
    {
        return _paymentManager.IsPurchaseEnabled();
    }

    public void Init()
    {
        _paymentManager.Init();
    }

    /// <summary>
    /// The popup from STM.I.PopupLoading is destroyed only when the purchase callback fires, and
    /// the caller's callback runs first.
    /// </summary>
    public void BuyItem(string productKey, Transform tf, string developerPayload = "", Action<PaymentResult> resultAction = null)
    {
        var loading = STM.I.PopupLoading(tf);
        BuyItem(productKey, developerPayload, (PaymentResult p) => {
            if(resultAction != null)
            {
                resultAction(p);
            }

            Destroy(loading);
        });
    }

    public void BuyItem(string productKey, string developerPayload = "", Action<PaymentResult> resultAction = null)
    {
        _paymentManager.BuyItem(productKey, developerPayload, resultAction);
    }

    public void Restore(Action<RestoreResult> resultAction = null, Action<RestoreProductParam> restoreAction = null)
    {
        _paymentManager.Restore(resultAction, restoreAction);
    }

    public bool CheckPurchased(string productSku)
    {
        return _paymentManager.CheckPurchased(productSku);
    }

    public string[] GetPurchasedKeys()
    {
        return _paymentManager.GetPurchasedKeys();
    }

    public string GetLocalizedPrice(string productKey)
    {
        return _paymentManager.GetLocalizedPrice(productKey);
    }

    /// <summary>
    /// Keeps yielding each frame until the callback sets result, so it ends only after the purchase
    /// is answered.
    /// </summary>
    public IEnumerator ProcessBuyItem(string productKey, Transform transform, string developerPayload = "", Action<PaymentResult> resultAction = null)
    {
        PaymentResult result = null;
        BuyItem(productKey, transform, developerPayload, (PaymentResult pResult) => {
            result = pResult;
        });

        while(result == null)
        {
            yield return null;
        }

        if(resultAction != null)
        {
            resultAction(result);
        }
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }
}

/// <summary>
/// The Android manager fills every field when a purchase is attached, while the iOS manager fills
/// only IsSuccess, Message, OrderId and Signature.
/// </summary>
public class PaymentResult
{
    public bool IsSuccess;

    public string Message;

    public string OrderId;

    public string PackageName;

    public string Sku;

    public string DeveloperPayload;

    public string Signature;

    public string Token;

    public long Time;

    public string OriginalJson;

    /// <summary>
    /// Left at its default when the purchase state has no mapping or no purchase is attached.
    /// </summary>
    public PaymentState State;
}

/// <summary>
/// Overall outcome of a restore. Per-product outcomes arrive separately as RestoreProductParam.
/// </summary>
public class RestoreResult
{
    public bool IsSuccess;
}

/// <summary>
/// Restore outcome for one product, identified by its configured Key rather than a store SKU.
/// </summary>
public class RestoreProductParam
{
    public bool IsSuccess;

    public string InAppProductKey;
}
