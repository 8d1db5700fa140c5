/*
 * Checks the PurchaseManager handlers for the Google and Amazon stores without the shop UI.
 * RecordingStore overrides the grant, consumable-check and list-failure hooks, so the tests read
 * what the handlers delivered from its granted list. Products come from the GoogleIAB and
 * AmazonIAP catalogues, which are set per test. Purchases only go through after
 * SetTestPurchases(true).
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A store front that records what the handlers grant.</summary>
public class RecordingStore : PurchaseManager
{
    /// <summary>
    /// Holds the product ids passed to OnPurchaseSucceeded, in the order the handlers grant them.
    /// </summary>
    public readonly List<string> granted = new List<string>();
    /// <summary>
    /// Only this id counts as consumable, and every other id is treated as a kept item.
    /// </summary>
    public string consumable = "points";
    /// <summary>
    /// Holds the last error passed to OnProductListRequestFailed, and stays null until one arrives.
    /// </summary>
    public string listFailure;
    public override void OnPurchaseSucceeded(string productId) { granted.Add(productId); }
    public override bool IsProductConsumable(string productId) { return productId == consumable; }
    public override void OnProductListRequestFailed(string error) { listFailure = error; }
}

public class StoreTests
{
    public StoreTests() { Host.Reset(); Save.Fresh(); }

    static RecordingStore OpenStore()
    {
        var store = new GameObject("store").AddComponent<RecordingStore>();
        // Billing is started right after AddComponent, so the store is set up before the test asks
        // it anything.
        store.StartAndroidBillingService();
        return store;
    }

    [Fact]
    public void GooglePlayStoreListsProductsButAPurchaseGrantsNothing()
    {
        GoogleIAB.catalogue["points"] = "$0.99";
        GoogleIAB.catalogue["noads"] = "$1.99";
        RecordingStore store = OpenStore();
        Assert.Equal(PurchasingSupported.True, store.GetPurchasingSupported());
        Assert.True(store.ShouldRequeryProductsWhenOpeningStore());
        // The list is not ready until RequestProductList answers.
        Assert.False(store.IsProductListReady());

        store.RequestProductList(new[] { "points", "noads" });
        Assert.True(store.IsProductListReady());
        store.PurchaseProduct("noads");
        store.PurchaseProduct("points");
        store.RestoreCompletedTransactions();
        Assert.Empty(store.granted);
    }

    [Fact]
    public void GooglePlayPurchaseBranches()
    {
        GoogleIAB.catalogue["points"] = "$0.99";
        GoogleIAB.catalogue["noads"] = "$1.99";
        RecordingStore store = OpenStore();
        GoogleIAB.SetTestPurchases(true);
        store.PurchaseProduct("noads");
        Assert.Empty(store.granted);                       // refused before the product list came

        store.RequestProductList(new[] { "points", "noads", "gone" });
        store.PurchaseProduct("gone");                     // not listed by the store
        Assert.Empty(store.granted);
        store.PurchaseProduct("noads");                    // kept: granted at once
        store.PurchaseProduct("points");                   // consumable: granted once consumed
        Assert.Equal(new[] { "noads", "points" }, store.granted);

        store.granted.Clear();
        // ResetProductList forgets the list so that the next request runs again. With no new
        // purchases allowed, the two owned products are granted back while the inventory is read.
        store.ResetProductList();
        GoogleIAB.SetTestPurchases(false, "noads", "points");
        store.RequestProductList(new[] { "points", "noads" });   // the inventory restores what is owned
        Assert.Equal(new[] { "points", "noads" }, store.granted);
    }

    [Fact]
    public void AmazonStoreAnswersUnpaidUnlessATestSaysOtherwise()
    {
        AmazonIAP.catalogue["noads"] = "$1.99";
        var store = new GameObject("store").AddComponent<RecordingStore>();
        store.m_amazonManagerPrefab = Host.MakePrefab(new GameObject("AmazonIAPManager")).transform;
        var handler = new AmazonPurchaseHandler();
        handler.Initialize(store);
        handler.RequestProductList(new[] { "noads", "gone" });
        // Of the two ids requested, only the one in the AmazonIAP catalogue comes back in the
        // list.
        Assert.True(handler.m_productListReturned);
        Assert.Single(handler.m_productList);
        handler.PurchaseProduct("noads");
        Assert.Empty(store.granted);

        AmazonIAP.SetTestPurchases(true);
        // The unlisted id grants nothing even with test purchases on, so only "noads" is granted.
        handler.PurchaseProduct("gone");
        handler.PurchaseProduct("noads");
        Assert.Equal(new[] { "noads" }, store.granted);
        handler.Destroy();
    }
}
