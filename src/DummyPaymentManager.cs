/*
 * Implements IPaymentManager with no store behind it. It reports itself initialized, loaded and
 * purchase-enabled, yet every purchase and restore immediately reports failure. Nothing is ever
 * purchased, and the price is a fixed string.
 */
using System;
using UnityEngine;

public class DummyPaymentManager : IPaymentManager
{
    public bool IsInitialized()
    {
        return true;
    }

    public bool IsLoaded()
    {
        return true;
    }

    public bool IsPurchaseEnabled()
    {
        return true;
    }

    public void Init()
    {
        Debug.Log("DummyPaymentManager: Init");
    }

    /// <summary>
    /// The callback runs synchronously, before BuyItem returns, always with IsSuccess false.
    /// </summary>
    public void BuyItem(string productKey, string developerPayload, Action<PaymentResult> resultAction = null)
    {
        if(resultAction != null)
        {
            resultAction(new PaymentResult() { IsSuccess = false });
        }

        Debug.Log("DummyPaymentManager: BuyItem");
    }

    /// <summary>
    /// Only the overall result is reported; restoreAction is never called.
    /// </summary>
    public void Restore(Action<RestoreResult> resultAction = null, Action<RestoreProductParam> restoreAction = null)
    {
        if(resultAction != null)
        {
            resultAction(new RestoreResult() { IsSuccess = false });
        }

        Debug.Log("DummyPaymentManager: Restore");
    }

    public bool CheckPurchased(string productKey)
    {
        return false;
    }

    public string[] GetPurchasedKeys()
    {
        return new string[0];
    }

    public string GetLocalizedPrice(string productKey)
    {
        return "0.99$";
    }
}
