// Stands in for the Prime31 Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). No store is reached: billing is reported supported (unless a test says otherwise), the
// inventory lists the requested products that the catalogue holds, with their prices, and nothing owned;
// a purchase fails. Only a test's own call (SetTestPurchases) makes purchases go through or items owned.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
    public string productId;
    public string orderId;
    public GooglePurchase(string productId) { this.productId = productId; orderId = "order-" + productId; }
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;
    public GoogleSkuInfo(string productId, string price) { this.productId = productId; this.price = price; }
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void BillingNotSupported(string error) { billingNotSupportedEvent?.Invoke(error); }
    internal static void InventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
    internal static void PurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
    internal static void PurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
    internal static void ConsumeSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
    internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public static class GoogleIAB
{
    /// <summary>The store's products and their prices, as the store would list them.</summary>
    public static readonly Dictionary<string, string> catalogue = new Dictionary<string, string>();
    static readonly List<string> s_owned = new List<string>();
    static bool s_purchasesSucceed;
    public static bool isBound { get; private set; }

    static GoogleIAB() { UnityEngine.Host.ResetHooks += () => { catalogue.Clear(); s_owned.Clear(); s_purchasesSucceed = false; isBound = false; s_billingSupported = true; }; }

    /// <summary>For tests only: lets purchases succeed, or marks products as already owned.</summary>
    public static void SetTestPurchases(bool purchasesSucceed, params string[] owned)
    {
        s_purchasesSucceed = purchasesSucceed;
        s_owned.Clear();
        s_owned.AddRange(owned);
    }

    static bool s_billingSupported = true;

    /// <summary>For tests only: the device reports that it cannot bill.</summary>
    public static void SetTestBillingSupported(bool supported) { s_billingSupported = supported; }

    public static void init(string publicKey)
    {
        isBound = true;
        if (s_billingSupported) GoogleIABManager.BillingSupported();
        else GoogleIABManager.BillingNotSupported("Billing is not available on this device");
    }
    public static void unbindService() { isBound = false; }

    public static void queryInventory(string[] skus)
    {
        var purchases = new List<GooglePurchase>();
        var infos = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
        {
            string price;
            if (!catalogue.TryGetValue(sku, out price)) continue;
            infos.Add(new GoogleSkuInfo(sku, price));
            if (s_owned.Contains(sku)) purchases.Add(new GooglePurchase(sku));
        }
        GoogleIABManager.InventorySucceeded(purchases, infos);
    }

    public static void purchaseProduct(string sku)
    {
        if (!s_purchasesSucceed || !catalogue.ContainsKey(sku)) { GoogleIABManager.PurchaseFailed("Purchase failed: " + sku); return; }
        if (!s_owned.Contains(sku)) s_owned.Add(sku);
        GoogleIABManager.PurchaseSucceeded(new GooglePurchase(sku));
    }

    /// <summary>Consuming uses up an owned product so it can be bought again.</summary>
    public static void consumeProduct(string sku)
    {
        if (!s_owned.Remove(sku)) { GoogleIABManager.ConsumeFailed("Item not owned: " + sku); return; }
        GoogleIABManager.ConsumeSucceeded(new GooglePurchase(sku));
    }
}
