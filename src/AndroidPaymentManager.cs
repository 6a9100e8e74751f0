/*
 * Connects the game's in-app products to a Google Play billing plugin and routes each purchase,
 * consume and restore through a server verification call before the caller gets a result. Init
 * builds a table keyed by GoogleSku, registers the SKUs, subscribes to the plugin's events and
 * connects. After a successful connect, product details are requested, which sets the readiness
 * flags. A purchase event goes through a consume step for consumables, then through
 * ProcessVerification, and ends in InvokePaymentResultAction, which answers and clears the single
 * pending callback. Restore reuses that same callback field to wait for each consumable in turn,
 * and all coroutines run on G.Pay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AndroidPaymentManager : IPaymentManager
{
    /// <summary>
    /// Holds only one pending purchase callback at a time. BuyItem overwrites it,
    /// InvokePaymentResultAction clears it after one call, and Restore refuses to run while it is
    /// set.
    /// </summary>
    private Action<PaymentResult> _paymentResultAction;

    /// <summary>
    /// Set once the connection or the product retrieval answers, even on failure, so it means
    /// "attempt finished" rather than "usable".
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// True only after product details were retrieved successfully; while false, a repeat Init
    /// reconnects.
    /// </summary>
    private bool _isLoaded;

    /// <summary>
    /// Null until the first Init, which uses it as its "already ran" marker. Purchase and restore
    /// handlers use it to map a store SKU back to its product.
    /// </summary>
    private Dictionary<string, InAppProductTemplate> _googleInAppProductTable;

    public bool IsInitialized()
    {
        return _isInitialized;
    }

    public bool IsLoaded()
    {
        return _isLoaded;
    }

    public bool IsPurchaseEnabled()
    {
        return true;
    }

    /// <summary>
    /// A second call only reconnects, and only when products never loaded. Handlers are added once,
    /// on the first call (even before its connection answers), so repeat calls do not
    /// double-subscribe. The setup handler unsubscribes itself, so each reconnect adds it again.
    /// </summary>
    public void Init()
    {
        if(_googleInAppProductTable != null)
        {
            if(_isLoaded == false)
            {
               AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
               AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
               AndroidInAppPurchaseManager.Client.Connect();
            }

            return;

        }

        // Dictionary.Add throws on a repeated key, so every configured GoogleSku must be unique.
        // The table is filled before Connect so that later events can look up any purchase.
        _googleInAppProductTable = new Dictionary<string, InAppProductTemplate>();
        foreach(var product in G.GameSettings.InAppProducts)
        {
            _googleInAppProductTable.Add(product.GoogleSku, product);
        }

        // The public key is set before Connect, so it is in place before any purchase arrives.
        AndroidNativeSettings.Instance.base64EncodedPublicKey = G.GameSettings.Base64EncodedPublicKey;

        foreach (InAppProductTemplate product in G.GameSettings.InAppProducts)
        {
            AndroidInAppPurchaseManager.Client.AddProduct(product.GoogleSku);
        }

        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        AndroidInAppPurchaseManager.Client.Connect();

    }

    /// <summary>
    /// Handles a one-shot setup answer. On success it chains to the product-detail request. On
    /// failure it marks the manager initialized but not loaded, which makes the next Init call
    /// reconnect.
    /// </summary>
    private void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.IsSuccess)
        {
            Debug.Log("Connected");
            // Subscribing before the request makes sure the answer is not missed.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += this.OnRetrieveProductFinished;
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
        else
        {
            _isInitialized = true;
            Debug.Log("Connection failed");
        }
    }
    /// <summary>
    /// On success both flags are set. On failure only _isInitialized is set, so IsLoaded stays
    /// false and Init can retry.
    /// </summary>
    private void OnRetrieveProductFinished(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductFinished;

        if(result.IsSuccess)
        {
            _isInitialized = true;
            _isLoaded = true;
            Debug.Log("Success || Billing init complete inventory contains: " + AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count + " products");
            foreach(GoogleProductTemplate template in AndroidInAppPurchaseManager.Client.Inventory.Products)
            {
                Debug.Log(template.Title);
                Debug.Log(template.OriginalJson);
            }
        }
        else
        {
            _isInitialized = true;
            Debug.Log("Connection Response || " + result.Response.ToString() + " " + result.Message);
        }

        Debug.Log("Connection Response: " + result.Response.ToString() + " " + result.Message);
    }

    /// <summary>
    /// Only the callback from the latest call is kept. An empty or null payload uses the plugin's
    /// payload-free Purchase overload.
    /// </summary>
    public void BuyItem(string productKey, string developerPayload = "", Action<PaymentResult> resultAction = null)
    {
        _paymentResultAction = resultAction;
        InAppProductTemplate product = G.GameSettings.InAppProductTable[productKey];
        if (string.IsNullOrEmpty(developerPayload))
        {
            AndroidInAppPurchaseManager.Client.Purchase(product.GoogleSku);
        }
        else
        {
            AndroidInAppPurchaseManager.Client.Purchase(product.GoogleSku, developerPayload);
        }
    }

    /// <summary>
    /// While a purchase callback is pending, failure is reported to resultAction and the restore
    /// does not run, so the pending callback is kept.
    /// </summary>
    public void Restore(Action<RestoreResult> resultAction = null, Action<RestoreProductParam> restoreAction = null)
    {
        if(_paymentResultAction != null)
        {
            if(resultAction != null)
            {
                resultAction(new RestoreResult() { IsSuccess = false });
            }

            return;
        }

        // An inventory that is null or has no purchases counts as a successful restore with
        // nothing to do.
        if(AndroidInAppPurchaseManager.Client.Inventory.Purchases == null ||
           AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count == 0)
        {
            if(resultAction != null)
            {
                resultAction(new RestoreResult() { IsSuccess = true });
            }

            return;
        }

        // Results for each product go only through restoreAction, one call per purchase handled in
        // ProcessRestore.
        if (restoreAction != null)
        {
            G.Pay.StartCoroutine(ProcessRestore(restoreAction));
        }
    }

    /// <summary>
    /// Walks the inventory from the last index down, because removePurchase can shrink the list
    /// mid-loop. Going backwards keeps the indexes of unvisited purchases valid. Every inventory
    /// SKU must be in _googleInAppProductTable, or the Dictionary indexer throws.
    /// </summary>
    private IEnumerator ProcessRestore(Action<RestoreProductParam> restoreAction = null)
    {
        if (restoreAction != null)
        {
            for (int i = AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count - 1; i >= 0; --i)
            {
                GooglePurchaseTemplate purchase = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i];
                InAppProductTemplate product = _googleInAppProductTable[purchase.SKU];

                // A cancelled purchase is dropped from the inventory and reported as a failed
                // restore, with no server call.
                if (purchase.State == GooglePurchaseState.Cancelled)
                {
                    AndroidInAppPurchaseManager.Client.Inventory.removePurchase(purchase);
                    restoreAction(new RestoreProductParam() { IsSuccess = false, InAppProductKey = product.Key });
                }
                else if (product.Type == ProductBuyType.Consumable)
                {
                    // Consumables borrow the purchase-callback path. The consume event later leads
                    // to InvokePaymentResultAction, which turns the PaymentResult into a
                    // RestoreProductParam and clears the field.
                    _paymentResultAction = (PaymentResult result) =>
                    {
                        restoreAction(new RestoreProductParam() { IsSuccess = result.IsSuccess, InAppProductKey = product.Key });
                    };

                    AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);

                    // Yields once a frame until the field is cleared, so consumables are consumed
                    // and verified strictly one at a time.
                    while (_paymentResultAction != null)
                    {
                        yield return null;
                    }
                }
                else if (product.Type == ProductBuyType.NonConsumable)
                {
                    // Non-consumables are only verified, not consumed. If verification fails,
                    // ProcessVerification removes them from the inventory.
                    yield return G.Pay.StartCoroutine(ProcessRestoreComplete(purchase, true, restoreAction));
                }
            }
        }
    }

    /// <summary>
    /// Maps the product key to its GoogleSku and asks the plugin inventory whether that SKU is
    /// purchased.
    /// </summary>
    public bool CheckPurchased(string productKey)
    {
        InAppProductTemplate product = G.GameSettings.InAppProductTable[productKey];
        return AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(product.GoogleSku);
    }

    /// <summary>
    /// Keys come out in the order of G.GameSettings.InAppProducts, and each key appears once
    /// however many matching purchases exist.
    /// </summary>
    public string[] GetPurchasedKeys()
    {
        // Returns the product Keys of every configured product that has a purchase in the
        // inventory.
        return G.GameSettings.InAppProducts.Where(p => AndroidInAppPurchaseManager.Client.Inventory.Purchases.Any(p2 => p2.SKU == p.GoogleSku))
            .Select(p => p.Key).ToArray();
    }

    /// <summary>
    /// Reads the localized price string from the inventory's details for the product's GoogleSku.
    /// </summary>
    public string GetLocalizedPrice(string productKey)
    {
        InAppProductTemplate product = G.GameSettings.InAppProductTable[productKey];
        return AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(product.GoogleSku).LocalizedPrice;
    }

    /// <summary>
    /// A failed purchase is reported straight to the callback without a server call. A success
    /// continues to the consume or verification step.
    /// </summary>
    private void OnProductPurchased(BillingResult result)
    {
        Debug.Log("Purchased Response: " + result.Response.ToString() + " " + result.Message);
        
        if (result.IsSuccess)
        {
            Debug.Log("Product Purchased || " + result.Purchase.SKU + "\n Full Response: " + result.Purchase.OriginalJson);
            G.Pay.StartCoroutine(ProcessPurchasedProduct(result));
        }
        else
        {
            Debug.Log("Product Purchase Failed || " + result.Response.ToString() + " " + result.Message);
            G.Pay.StartCoroutine(ProcessPurchaseComplete(result, false));
        }
    }

    /// <summary>
    /// For consumables the callback is not answered here; it waits for OnProductConsumed after
    /// Consume. Non-consumables go straight to verification.
    /// </summary>
    private IEnumerator ProcessPurchasedProduct(BillingResult result)
    {
        InAppProductTemplate product = _googleInAppProductTable[result.Purchase.SKU];
        if(product.Type == ProductBuyType.Consumable)
        {
            AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
        }
        else
        {
            yield return G.Pay.StartCoroutine(ProcessPurchaseComplete(result, true));
        }
    }

    private void OnProductConsumed(BillingResult result)
    {
        G.Pay.StartCoroutine(ProcessProductConsumed(result));
    }

    /// <summary>
    /// This is the only path that completes consumables, both for new purchases and for restores,
    /// because ProcessRestore also consumes. A successful consume is verified; a failed one is
    /// reported as failure.
    /// </summary>
    private IEnumerator ProcessProductConsumed(BillingResult result)
    {
        if (result.IsSuccess)
        {
            Debug.Log("Product Consumed || " + result.Purchase.SKU + "\n Full Response: " + result.Purchase.OriginalJson);
            yield return G.Pay.StartCoroutine(ProcessPurchaseComplete(result, true));
        }
        else
        {
            Debug.Log("Product Consume Failed || " + result.Response.ToString() + " " + result.Message);
            yield return G.Pay.StartCoroutine(ProcessPurchaseComplete(result, false));
        }

        Debug.Log("Consumed Response: " + result.Response.ToString() + " " + result.Message);
    }

    /// <summary>
    /// IsSuccess needs both store success and server verification; for example, a successful
    /// purchase whose verification fails reports false. The callback is cleared after it runs,
    /// which ends the wait loop in ProcessRestore.
    /// </summary>
    private void InvokePaymentResultAction(BillingResult result, bool isVerificationSuccess)
    {
        if (_paymentResultAction != null)
        {
            PaymentResult intermediateResult = new PaymentResult()
            {
                IsSuccess = result.IsSuccess && isVerificationSuccess,
                Message = result.Message,
            };

            // Failure results may have no Purchase, in which case only IsSuccess and Message are
            // filled.
            if (result.Purchase != null)
            {
                intermediateResult.OrderId = result.Purchase.OrderId;
                intermediateResult.PackageName = result.Purchase.PackageName;
                intermediateResult.Sku = result.Purchase.SKU;
                intermediateResult.DeveloperPayload = result.Purchase.DeveloperPayload;
                intermediateResult.Signature = result.Purchase.Signature;
                intermediateResult.Token = result.Purchase.Token;
                intermediateResult.Time = result.Purchase.Time;
                intermediateResult.OriginalJson = result.Purchase.OriginalJson;

                // A purchase state other than these three leaves State at its default value.
                switch (result.Purchase.State)
                {
                    case GooglePurchaseState.Purchased:
                        {
                            intermediateResult.State = PaymentState.Purchased;
                            break;
                        }
                    case GooglePurchaseState.Cancelled:
                        {
                            intermediateResult.State = PaymentState.Cancelled;
                            break;
                        }
                    case GooglePurchaseState.Refunded:
                        {
                            intermediateResult.State = PaymentState.Refunded;
                            break;
                        }
                }
            }

            _paymentResultAction(intermediateResult);
            _paymentResultAction = null;
        }
    }

    /// <summary>
    /// Called from ProcessRestore only with isSuccess true, so in practice it always goes through
    /// server verification. The product key reported comes from the SKU table.
    /// </summary>
    private IEnumerator ProcessRestoreComplete(GooglePurchaseTemplate purchase, bool isSuccess, Action<RestoreProductParam> restoreAction)
    {
        InAppProductTemplate product = _googleInAppProductTable[purchase.SKU];
        if (!isSuccess)
        {
            if(restoreAction != null)
            {
                restoreAction(new RestoreProductParam() { IsSuccess = false, InAppProductKey = product.Key });
            }
            yield break;
        }

        yield return G.Pay.StartCoroutine(ProcessVerification(purchase, (bool isVerificationSuccess) =>
        {
            if(restoreAction != null)
            {
                restoreAction(new RestoreProductParam() { IsSuccess = isVerificationSuccess, InAppProductKey = product.Key });
            }
        }));
    }

    /// <summary>
    /// A failure is reported right away. A success waits for the server verification, and the
    /// callback gets its outcome.
    /// </summary>
    private IEnumerator ProcessPurchaseComplete(BillingResult result, bool isSuccess)
    {
        if (!isSuccess)
        {
            InvokePaymentResultAction(result, false);
            yield break;
        }

        yield return G.Pay.StartCoroutine(ProcessVerification(result.Purchase, (bool isVerificationSuccess) =>
        {
            InvokePaymentResultAction(result, isVerificationSuccess);
        }));
    }

    /// <summary>
    /// Sends the SKU, the KRW price from settings, the signature, the original JSON and the payload
    /// to the server pay log, then waits for Receive_Coroutine to fill netResult. Any error type
    /// other than NONE counts as failure.
    /// </summary>
    private IEnumerator ProcessVerification(GooglePurchaseTemplate purchase, Action<bool> resultAction)
    {
        InAppProductTemplate product = _googleInAppProductTable[purchase.SKU];
        
        Net_ST.QueueObj netResult = new Net_ST.QueueObj();

        Net_ST.I.Call_PayLog(G.Pay, purchase.SKU, product.PriceKrw, purchase.Signature, purchase.OriginalJson, purchase.DeveloperPayload, G.Platform.StoreType);

        yield return G.Pay.StartCoroutine(Net_ST.I.Receive_Coroutine(G.Pay, netResult));

        if (netResult.IsError != Net_Util.ERROR_TYPE.NONE)
        {
            // Removing a failed non-consumable from the local inventory keeps CheckPurchased and
            // GetPurchasedKeys from reporting it.
            if (product.Type == ProductBuyType.NonConsumable)
            {
                AndroidInAppPurchaseManager.Client.Inventory.removePurchase(purchase);
            }

            if (resultAction != null)
            {
                resultAction(false);
            }

            yield break;
        }

        resultAction(true);
    }
}
