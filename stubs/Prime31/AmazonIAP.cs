// Stands in for the Prime31 Amazon in-app purchasing plugin (AmazonIAP, AmazonIAPManager, AmazonItem,
// AmazonReceipt). No store is reached: item data lists the requested products that the catalogue holds,
// with their prices; a purchase fails and the purchase updates hold no receipts. Only a test's own call
// (SetTestPurchases) makes purchases go through or items owned.
using System;
using System.Collections.Generic;

public class AmazonItem
{
    public string sku;
    public string price;
    public AmazonItem(string sku, string price) { this.sku = sku; this.price = price; }
}

public class AmazonReceipt
{
    public string sku;
    /// <summary>CONSUMABLE, ENTITLED or SUBSCRIPTION.</summary>
    public string type;
    public AmazonReceipt(string sku, string type) { this.sku = sku; this.type = type; }
}

public static class AmazonIAPManager
{
    public static event Action itemDataRequestFailedEvent;
    public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
    public static event Action purchaseFailedEvent;
    public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
    public static event Action purchaseUpdatesRequestFailedEvent;
    public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
    public static event Action<bool> onSdkAvailableEvent;
    public static event Action<string> onGetUserIdResponseEvent;

    internal static void ItemData(List<string> unavailable, List<AmazonItem> items) { itemDataRequestFinishedEvent?.Invoke(unavailable, items); }
    internal static void PurchaseFailed() { purchaseFailedEvent?.Invoke(); }
    internal static void PurchaseSuccessful(AmazonReceipt r) { purchaseSuccessfulEvent?.Invoke(r); }
    internal static void Updates(List<string> revoked, List<AmazonReceipt> receipts) { purchaseUpdatesRequestSuccessfulEvent?.Invoke(revoked, receipts); }
}

public static class AmazonIAP
{
    /// <summary>The store's products and their prices, as the store would list them.</summary>
    public static readonly Dictionary<string, string> catalogue = new Dictionary<string, string>();
    static readonly List<string> s_owned = new List<string>();
    static bool s_purchasesSucceed;

    static AmazonIAP() { UnityEngine.Host.ResetHooks += () => { catalogue.Clear(); s_owned.Clear(); s_purchasesSucceed = false; }; }

    /// <summary>For tests only: lets purchases succeed, or marks products as already owned.</summary>
    public static void SetTestPurchases(bool purchasesSucceed, params string[] owned)
    {
        s_purchasesSucceed = purchasesSucceed;
        s_owned.Clear();
        s_owned.AddRange(owned);
    }

    public static void initiateItemDataRequest(string[] items)
    {
        var unavailable = new List<string>();
        var found = new List<AmazonItem>();
        foreach (string sku in items)
        {
            string price;
            if (catalogue.TryGetValue(sku, out price)) found.Add(new AmazonItem(sku, price)); else unavailable.Add(sku);
        }
        AmazonIAPManager.ItemData(unavailable, found);
    }

    public static void initiatePurchaseRequest(string sku)
    {
        if (!s_purchasesSucceed || !catalogue.ContainsKey(sku)) { AmazonIAPManager.PurchaseFailed(); return; }
        if (!s_owned.Contains(sku)) s_owned.Add(sku);
        AmazonIAPManager.PurchaseSuccessful(new AmazonReceipt(sku, "ENTITLED"));
    }

    /// <summary>Reports the owned entitlements.</summary>
    public static void initiatePurchaseUpdatesRequest()
    {
        AmazonIAPManager.Updates(new List<string>(), s_owned.ConvertAll(s => new AmazonReceipt(s, "ENTITLED")));
    }
}
