/*
 * Contract for an in-app payment backend: initialise it, buy and restore products by key with
 * results sent to optional callbacks, and query purchase state and localized prices.
 */
using System;

/// <summary>
/// An in-app payment backend; PaymentManager forwards to one.
/// </summary>
public interface IPaymentManager
{
    bool IsInitialized();

    bool IsLoaded();

    bool IsPurchaseEnabled();

    void Init();

    void BuyItem(string productKey, string developerPayload, Action<PaymentResult> resultAction = null);

    void Restore(Action<RestoreResult> resultAction = null, Action<RestoreProductParam> restoreAction = null);

    bool CheckPurchased(string productKey);

    string[] GetPurchasedKeys();

    string GetLocalizedPrice(string productKey);
}
