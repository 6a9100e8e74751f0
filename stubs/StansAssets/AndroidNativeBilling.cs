// Stand-in for Stan's Assets Android Native's Google Play billing (AndroidInAppPurchaseManager and its client,
// inventory and result types). The store answers unpaid: a purchase ends as not paid and nothing is owned, unless a
// test's own call to MarkPaid(sku) lets the next purchase of that SKU go through (and its Unavailable switch makes
// Connect fail). Events come on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;

public enum GooglePurchaseState
{
    Purchased,
    Cancelled,
    Refunded
}

public class GooglePurchaseTemplate
{
    public string OrderId;
    public string PackageName;
    public string SKU;
    public string DeveloperPayload;
    public string Signature;
    public string Token;
    public long Time;
    public string OriginalJson;
    public GooglePurchaseState State;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string Title;
    public string LocalizedPrice;
    public string OriginalJson;
}

public class BillingResult
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
    public const int BILLING_RESPONSE_RESULT_ERROR = 6;
    public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

    public int Response;
    public string Message;
    public GooglePurchaseTemplate Purchase;

    public bool IsSuccess
    {
        get { return Response == BILLING_RESPONSE_RESULT_OK; }
    }
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();

    public void removePurchase(GooglePurchaseTemplate purchase)
    {
        Purchases.Remove(purchase);
    }

    public bool IsProductPurchased(string sku)
    {
        return Purchases.Any(p => p.SKU == sku && p.State == GooglePurchaseState.Purchased);
    }

    public GoogleProductTemplate GetProductDetails(string sku)
    {
        return Products.FirstOrDefault(p => p.SKU == sku);
    }
}

public class AndroidNativeSettings
{
    public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

    public string base64EncodedPublicKey;
}

public class AndroidInAppPurchaseManager : SA.Common.Pattern.Singleton<AndroidInAppPurchaseManager>
{
    private static readonly HashSet<string> PaidSkus = new HashSet<string>();
    private readonly List<string> _productIds = new List<string>();
    private bool _isConnected;
    private int _orderCount;

    static AndroidInAppPurchaseManager()
    {
        // Clearing the paid SKUs, the Unavailable switch and every subscriber on each device reset
        // keeps one run's purchases and handlers from reaching the next.
        SdkRunner.DeviceReset += () =>
        {
            PaidSkus.Clear();
            Unavailable = false;
            ActionProductPurchased = null;
            ActionProductConsumed = null;
            ActionBillingSetupFinished = null;
            ActionRetrieveProducsFinished = null;
        };
    }

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public AndroidInventory Inventory { get; private set; }

    public static AndroidInAppPurchaseManager Client
    {
        get { return Instance; }
    }

    /// <summary>Tests only: while set, Connect answers that billing is unavailable (as on a device without Google Play).</summary>
    public static bool Unavailable;

    /// <summary>Tests only: the next purchase of sku is paid (it is owned until consumed).</summary>
    public static void MarkPaid(string sku)
    {
        PaidSkus.Add(sku);
    }

    private void Awake()
    {
        Inventory = new AndroidInventory();
    }

    public void AddProduct(string sku)
    {
        if (!_productIds.Contains(sku))
            _productIds.Add(sku);
    }

    public void Connect()
    {
        SdkRunner.Post(() =>
        {
            if (Unavailable)
            {
                Raise(ActionBillingSetupFinished, new BillingResult { Response = BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, Message = "Billing unavailable" });
                return;
            }
            _isConnected = true;
            Raise(ActionBillingSetupFinished, new BillingResult { Message = "Setup successful." });
        });
    }

    public void RetrieveProducDetails()
    {
        SdkRunner.Post(() =>
        {
            if (!_isConnected)
            {
                Raise(ActionRetrieveProducsFinished, new BillingResult { Response = BillingResult.BILLING_RESPONSE_RESULT_ERROR, Message = "Billing not connected" });
                return;
            }
            // Products come only from AddProduct, with the SKU as the title and an empty price; on
            // a device, Google Play supplies each product's title and localized price.
            Inventory.Products = _productIds.Select(sku => new GoogleProductTemplate
            {
                SKU = sku,
                Title = sku,
                LocalizedPrice = "",
                OriginalJson = "{\"productId\":\"" + sku + "\"}",
            }).ToList();
            Raise(ActionRetrieveProducsFinished, new BillingResult { Message = "Inventory refresh done." });
        });
    }

    public void Purchase(string sku)
    {
        Purchase(sku, "");
    }

    public void Purchase(string sku, string developerPayload)
    {
        SdkRunner.Post(() =>
        {
            // A purchase without a connection or a MarkPaid entry fails with the user-cancelled
            // code, so callers cannot tell it from a real cancel. Remove uses up the entry, so
            // each MarkPaid pays for one purchase only.
            if (!_isConnected || !PaidSkus.Remove(sku))
            {
                Debug.Log("[GooglePlayBilling] purchase of " + sku + " not paid");
                Raise(ActionProductPurchased, new BillingResult { Response = BillingResult.BILLING_RESPONSE_RESULT_USER_CANCELED, Message = "Payment not made" });
                return;
            }
            var orderId = "GPA.0000-" + (++_orderCount);
            var purchase = new GooglePurchaseTemplate
            {
                OrderId = orderId,
                PackageName = "local",
                SKU = sku,
                DeveloperPayload = developerPayload,
                Signature = "",
                Token = Guid.NewGuid().ToString("N"),
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                State = GooglePurchaseState.Purchased,
            };
            // The signature stays empty, so checking this purchase against the app's public key
            // would fail here.
            purchase.OriginalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"" + purchase.Token + "\"}";
            Inventory.Purchases.Add(purchase);
            Debug.Log("[GooglePlayBilling] purchased " + sku + " (" + orderId + ")");
            Raise(ActionProductPurchased, new BillingResult { Message = "Success", Purchase = purchase });
        });
    }

    public void Consume(string sku)
    {
        SdkRunner.Post(() =>
        {
            var purchase = Inventory.Purchases.FirstOrDefault(p => p.SKU == sku);
            if (purchase == null)
            {
                Raise(ActionProductConsumed, new BillingResult { Response = BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, Message = "Item not owned" });
                return;
            }
            Inventory.removePurchase(purchase);
            Debug.Log("[GooglePlayBilling] consumed " + sku);
            Raise(ActionProductConsumed, new BillingResult { Message = "Consumed", Purchase = purchase });
        });
    }

    private static void Raise(Action<BillingResult> action, BillingResult result)
    {
        if (action != null)
            action(result);
    }
}
