/*
 * Connects the game's in-app products to an iOS StoreKit plugin and sends purchased and restored
 * transactions to server verification before reporting them. Init builds a table keyed by
 * AppleSku, registers the product ids and loads the store. A one-time init-complete handler sets
 * the readiness flags. BuyItem and Restore subscribe OnTransactionComplete; each transaction runs
 * a coroutine on G.Pay that verifies it and answers through one of three stored callbacks. A buy's
 * subscription ends with its own transaction, while a restore's lasts until OnRestoreComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using SA.IOSNative.StoreKit;

public class IosPaymentManager : IPaymentManager
{
    /// <summary>
    /// Answered once and cleared by InvokePaymentResultAction; a new BuyItem replaces it.
    /// </summary>
    private Action<PaymentResult> _paymentResultAction;
    /// <summary>
    /// Called once, then cleared, by OnRestoreComplete.
    /// </summary>
    private Action<RestoreResult> _restoreResultAction;
    /// <summary>
    /// Never cleared, because a single restore can report several products through it.
    /// </summary>
    private Action<RestoreProductParam> _restoreAction;

    /// <summary>
    /// Keyed by AppleSku and rebuilt on every Init call that does not return early.
    /// </summary>
    private Dictionary<string, InAppProductTemplate> _iosInAppProductTable;

    private bool _isInitialized;
    private bool _isLoaded;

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
        return SA.IOSNative.StoreKit.PaymentManager.Instance.IsInAppPurchasesEnabled;
    }

    /// <summary>
    /// Returns early only when the store is both initialized and loaded. Otherwise it rebuilds the
    /// table, registers the ids again and reloads the store. A duplicate AppleSku makes
    /// Dictionary.Add throw.
    /// </summary>
    public void Init()
    {
        if(_isInitialized && _isLoaded)
        {
            return;
        }

        _iosInAppProductTable = new Dictionary<string, InAppProductTemplate>();
        foreach(var product in G.GameSettings.InAppProducts)
        {
            _iosInAppProductTable.Add(product.AppleSku, product);
        }

        foreach (InAppProductTemplate product in G.GameSettings.InAppProducts)
        {
            SA.IOSNative.StoreKit.PaymentManager.Instance.AddProductId(product.AppleSku);
        }

        SA.IOSNative.StoreKit.PaymentManager.Instance.LoadStore(false);

        // The init-complete handler is never removed, so it is added only while not yet
        // initialized, which keeps a retry after a failed load from adding it twice.
        if(_isInitialized)
        {
            return;
        }

        SA.IOSNative.StoreKit.PaymentManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
    }

    /// <summary>
    /// Whatever the result, the manager is marked initialized and the loaded flag copies the
    /// plugin's IsStoreLoaded. A failed load therefore leaves IsLoaded false and lets the next Init
    /// try again. In Test builds it also logs the available product count or the error.
    /// </summary>
    private void OnStoreKitInitComplete(global::SA.Common.Models.Result result)
    {
        if (BuildSettings.Build == BuildType.Test)
        {
            if (result.IsSucceeded)
            {
                int availiableProductsCount = 0;

                foreach (SA.IOSNative.StoreKit.Product product in SA.IOSNative.StoreKit.PaymentManager.Instance.Products)
                {
                    if (product.IsAvailable)
                    {
                        availiableProductsCount++;
                    }

                    Debug.Log("Product: " + product.Id);
                }

                Debug.Log("Init Succeeded Available products count: " + availiableProductsCount);
            }
            else
            {
                Debug.Log("Init Failed:" + result.Error.Code + " / " + result.Error.Message);
            }
        }

        _isInitialized = true;
        _isLoaded = SA.IOSNative.StoreKit.PaymentManager.Instance.IsStoreLoaded;
    }

    /// <summary>
    /// Any pending callback is replaced. developerPayload is not passed to the store on this
    /// platform.
    /// </summary>
    public void BuyItem(string productKey, string developerPayload, Action<PaymentResult> resultAction = null)
    {
        _paymentResultAction = resultAction;
        InAppProductTemplate inAppProduct = G.GameSettings.InAppProductTable[productKey];

        SA.IOSNative.StoreKit.PaymentManager.OnTransactionComplete += OnTransactionComplete;
        SA.IOSNative.StoreKit.PaymentManager.Instance.BuyProduct(inAppProduct.AppleSku);
    }

    public void Restore(Action<RestoreResult> resultAction = null, Action<RestoreProductParam> restoreAction = null)
    {
        _restoreResultAction = resultAction;
        _restoreAction = restoreAction;

        // A restore can bring several transactions, so the handler stays subscribed for restored
        // ones; both handlers added here are removed in OnRestoreComplete.
        SA.IOSNative.StoreKit.PaymentManager.OnTransactionComplete += OnTransactionComplete;
        SA.IOSNative.StoreKit.PaymentManager.OnRestoreComplete += OnRestoreComplete;
        SA.IOSNative.StoreKit.PaymentManager.Instance.RestorePurchases();
    }

    /// <summary>
    /// Removes both restore subscriptions, then reports the overall result once and clears the
    /// callback. It does not wait for any verification coroutines still running for restored
    /// transactions.
    /// </summary>
    void OnRestoreComplete(SA.IOSNative.StoreKit.RestoreResult res)
    {
        SA.IOSNative.StoreKit.PaymentManager.OnRestoreComplete -= OnRestoreComplete;
        SA.IOSNative.StoreKit.PaymentManager.OnTransactionComplete -= OnTransactionComplete;

        if (BuildSettings.Build == BuildType.Test)
        {
            if (res.IsSucceeded)
            {
                IOSNativePopUpManager.showMessage("Success", "Restore Compleated");
            }
            else
            {
                IOSNativePopUpManager.showMessage("Error: " + res.Error.Code, res.Error.Message);
            }

            G.ShowNativeDialog("Restore", "Complete");
        }

        if(_restoreResultAction != null)
        {
            RestoreResult intermediateResult = new RestoreResult
            {
                IsSuccess = res.IsSucceeded,
            };

            _restoreResultAction(intermediateResult);
            _restoreResultAction = null;
        }
    }

    /// <summary>
    /// Runs the handling as a coroutine on G.Pay so that server verification can yield across
    /// frames.
    /// </summary>
    private void OnTransactionComplete(PurchaseResult result)
    {
        G.Pay.StartCoroutine(ProcessTransactionComplete(result));
    }

    /// <summary>
    /// Purchased and restored transactions go through verification. Deferred and failed ones are
    /// reported as failure at once. Any other state is only logged and shown in Test builds.
    /// </summary>
    private IEnumerator ProcessTransactionComplete(PurchaseResult result)
    {
        // A buy's subscription ends with its transaction; a restore's ends in OnRestoreComplete.
        if (result.State != PurchaseState.Restored)
        {
            SA.IOSNative.StoreKit.PaymentManager.OnTransactionComplete -= OnTransactionComplete;
        }

        if (BuildSettings.Build == BuildType.Test)
        {
            ISN_Logger.Log("OnTransactionComplete: " + result.ProductIdentifier);
            ISN_Logger.Log("OnTransactionComplete: state: " + result.State);
        }

        switch (result.State)
        {
            case PurchaseState.Purchased:
                {
                    yield return G.Pay.StartCoroutine(OnProcessingPurchasedProduct(result));
                    break;
                }
            case PurchaseState.Restored:
                {
                    yield return G.Pay.StartCoroutine(OnProcessingRestoredProduct(result));
                    break;
                }
            case PurchaseState.Deferred:
                {
                    InvokePaymentResultAction(result, false);
                    break;
                }
            case PurchaseState.Failed:
                {
                    if (BuildSettings.Build == BuildType.Test)
                    {
                        ISN_Logger.Log("Transaction failed with error, code: " + result.Error.Code);
                        ISN_Logger.Log("Transaction failed with error, description: " + result.Error.Message);
                    }

                    InvokePaymentResultAction(result, false);
                    break;
                }
        }

        if (result.State == PurchaseState.Failed)
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                IOSNativePopUpManager.showMessage("Transaction Failed", "Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
            }
        }
        else
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                IOSNativePopUpManager.showMessage("Store Kit Response", "product " + result.ProductIdentifier + " state: " + result.State);
            }
        }
    }
    
    /// <summary>
    /// The iOS data fills the same pay-log slots as on Android: Receipt goes where the signature
    /// goes, an empty string replaces the original JSON, and TransactionIdentifier takes the
    /// payload's place. Unlike on Android, a failure changes no local state.
    /// </summary>
    private IEnumerator ProcessVerification(PurchaseResult purchase, Action<bool> resultAction)
    {
        InAppProductTemplate product = _iosInAppProductTable[purchase.ProductIdentifier];
        
        Net_ST.QueueObj netResult = new Net_ST.QueueObj();

        Net_ST.I.Call_PayLog(G.Pay, purchase.ProductIdentifier, product.PriceKrw, purchase.Receipt, string.Empty, purchase.TransactionIdentifier, G.Platform.StoreType);

        yield return G.Pay.StartCoroutine(Net_ST.I.Receive_Coroutine(G.Pay, netResult));

        if (netResult.IsError != Net_Util.ERROR_TYPE.NONE)
        {
            if (resultAction != null)
            {
                resultAction(false);
            }

            yield break;
        }

        resultAction(true);
    }

    /// <summary>
    /// When the store reports failure, true is passed for verification, so IsSuccess is simply
    /// IsSucceeded (false &amp;&amp; true = false).
    /// </summary>
    private IEnumerator OnProcessingPurchasedProduct(PurchaseResult result)
    {
        if (result.IsSucceeded)
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Product Consumed || " + result.ProductIdentifier);
            }

            // Starts false, so if the verification callback never ran, the purchase counts as
            // unverified.
            bool isVerificationSuccess = false;
            yield return G.Pay.StartCoroutine(ProcessVerification(result, (bool isSuccess) => 
            {
                isVerificationSuccess = isSuccess;
            }));

            InvokePaymentResultAction(result, isVerificationSuccess);
        }
        else
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Product Consume Failed || " + result.TransactionErrorCode);
            }

            InvokePaymentResultAction(result, true);
        }

        if (BuildSettings.Build == BuildType.Test)
        {
            Debug.Log("Purchase State: " + result.State);
        }
    }

    /// <summary>
    /// Reports through the per-product restore callback instead of the purchase callback. A store
    /// failure skips verification and reports false.
    /// </summary>
    private IEnumerator OnProcessingRestoredProduct(PurchaseResult result)
    {
        if (result.IsSucceeded)
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Product Restored || " + result.ProductIdentifier);
            }

            bool isVerificationSuccess = false;
            yield return G.Pay.StartCoroutine(ProcessVerification(result, (bool isSuccess) => 
            {
                isVerificationSuccess = isSuccess;
            }));

            InvokeRestoreAction(result, isVerificationSuccess);
        }
        else
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Product Restore Failed || " + result.ProductIdentifier + " | " + result.TransactionErrorCode);
            }

            InvokeRestoreAction(result, false);
        }

        if (BuildSettings.Build == BuildType.Test)
        {
            G.ShowNativeDialog("Restore", result.ProductIdentifier);
            Debug.Log("Purchase State: " + result.State);
        }
    }

    /// <summary>
    /// Fills only IsSuccess, Message, OrderId and Signature. The other PaymentResult fields, which
    /// the Android path fills, stay at their defaults here.
    /// </summary>
    private void InvokePaymentResultAction(PurchaseResult result, bool isVerificationSuccess)
    {
        if (_paymentResultAction != null)
        {
            PaymentResult intermediateResult = new PaymentResult
            {
                IsSuccess = result.IsSucceeded && isVerificationSuccess,
                Message = result.TransactionErrorCode.ToString(),
                OrderId = result.TransactionIdentifier,
                Signature = result.Receipt,
            };

            _paymentResultAction(intermediateResult);
            _paymentResultAction = null;
        }
    }

    /// <summary>
    /// Finds the product through the settings list by AppleSku rather than the table. An unknown id
    /// is logged and nothing is reported for that transaction.
    /// </summary>
    private void InvokeRestoreAction(PurchaseResult result, bool isVerificationSuccess)
    {
        if(_restoreAction != null)
        {
            var product = G.GameSettings.InAppProducts.FirstOrDefault(p => p.AppleSku == result.ProductIdentifier);

            if (product == null)
            {
                Debug.LogError(result.ProductIdentifier + " not found !!!!!!!");
                return;
            }

            RestoreProductParam intermediateResult = new RestoreProductParam
            {
                IsSuccess = result.IsSucceeded && isVerificationSuccess,
                InAppProductKey = product.Key
            };

            _restoreAction(intermediateResult);
        }
    }

    public bool CheckPurchased(string productKey)
    {
        InAppProductTemplate product = G.GameSettings.InAppProductTable[productKey];
        return false;
    }

    public string[] GetPurchasedKeys()
    {
        return null;
    }

    /// <summary>
    /// Asks the StoreKit plugin for the product by its AppleSku and returns that product's
    /// localized price.
    /// </summary>
    public string GetLocalizedPrice(string productKey)
    {
        InAppProductTemplate product = G.GameSettings.InAppProductTable[productKey];
        return SA.IOSNative.StoreKit.PaymentManager.Instance.GetProductById(product.AppleSku).LocalizedPrice;
    }
}
