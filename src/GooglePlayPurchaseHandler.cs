/*
 * Connects the purchase flow to the Google Play billing plugin. Initialize subscribes to the
 * plugin's static events, and Destroy unsubscribes them and unbinds the service, which
 * StartAndroidBillingService starts with the manager's public key. A successful inventory query
 * prices the shop items, stores the SKU list that PurchaseProduct checks against, and replays
 * owned purchases. Consumable products are consumed first and reported to the purchase manager
 * only when consumption succeeds, while other products are reported at once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GooglePlayPurchaseHandler : PurchaseHandler
{
	public List<GoogleSkuInfo> m_productList;
	
	public override void Initialize( PurchaseManager purchaseManager )
	{
		base.Initialize ( purchaseManager );
	
		//
		// Billing Services Events
		//
		GoogleIABManager.billingSupportedEvent += BillingSupportedHandler;
		// The string-taking plugin event goes through a private adapter, so the overridable
		// BillingNotSupportedHandler keeps a parameterless signature.
		GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedErrorHandler;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededHandler;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedHandler;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededHandler;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedHandler;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationHandler;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededHandler;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedHandler;
	}
	
	public override void Destroy()
	{
		GoogleIABManager.billingSupportedEvent -= BillingSupportedHandler;
		GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedErrorHandler;
		GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededHandler;
		GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedHandler;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededHandler;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailedHandler;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationHandler;
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededHandler;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedHandler;
		
		// Destroying the handler therefore also releases the billing service, not just the event
		// subscriptions.
		StopAndroidBillingService();
	}
	
	public override void StartAndroidBillingService()
	{
		GoogleIAB.init ( m_purchaseManager.m_androidMarketPublicKey );
	}
	
	public override void StopAndroidBillingService()
	{
		GoogleIAB.unbindService();
	}
	
	public override void PurchaseProduct( string productId )
	{
		// Purchases are refused until a successful inventory query has set the flag and stored the
		// list, and after ResetProductList has cleared them.
		if ( !m_productListReturned || null == m_productList )
		{
			Debug.Log ( "PurchaseProduct failed: products can't be purchased before RequestProductList completes" );
			return;
		}
				
		List<GoogleSkuInfo> tempList = m_productList;
		float num = tempList.Count;
		bool valid = false;
		for ( int i = 0; i < num; i++ )
		{
		    // Matching is on productId, and null ids are skipped so Equals is never called on
		    // null.
		    if ( tempList[i].productId != null && tempList[i].productId.Equals ( productId ) )
		    {
		    	valid = true;
		        break;
		    }
		}
		if ( !valid )
		{
			Debug.Log ( "PurchaseProduct failed: only products retrieved through RequestProductList may be purchased" );
			return;
		}
		
		GoogleIAB.purchaseProduct ( productId );
	}

	public override void RequestProductList( string[] productIdList )
	{
		// Results come back asynchronously through QueryInventorySucceededHandler or
		// QueryInventoryFailedHandler.
		GoogleIAB.queryInventory ( productIdList );
	}
	
	public virtual void BillingSupportedHandler()
	{
		OnPurchasingSupported ( true );
	}
        	
	public virtual void BillingNotSupportedHandler()
	{
		OnPurchasingSupported ( false );
	}

	private void BillingNotSupportedErrorHandler( string error )
	{
		BillingNotSupportedHandler();
	}

	public virtual void QueryInventorySucceededHandler( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		IAPShopItem[] shopItems = m_purchaseManager.GetShopItems();
        if ( null != shopItems )
		{
			IAPShopItem shopItem = null;
	        foreach( GoogleSkuInfo lookup in skus )
			{
				for ( int i = 0; i < shopItems.Length; i++ )
				{
					shopItem = shopItems[i];
					// The first shop item with a matching id takes the SKU's price string, and
					// unmatched shop items keep their old price.
					if ( shopItem.m_productId.Equals(lookup.productId) )
					{
						shopItem.m_price = lookup.price;
						break;
					}
				}
			}
		}
		
		m_productListReturned = true;
		
		// Save for use when verifying purchases
		m_productList = skus;
		
		// Owned purchases are replayed only after the flag and list are set.
		RestorePreviousPurchases ( purchases );
	}
	
	public virtual void RestorePreviousPurchases( List<GooglePurchase> purchases )
	{
	    for ( int i = 0; i < purchases.Count; i++ )
	    {
	        GooglePurchase purchase = purchases[i];
	        // A consumable that is still owned is consumed instead of reported, and
	        // ConsumePurchaseSucceededHandler grants it later. A non-consumable is reported again
	        // on every inventory query, so OnPurchaseSucceeded can receive the same id more than
	        // once.
	        if ( m_purchaseManager.IsProductConsumable ( purchase.productId ) )  
	        {
	            GoogleIAB.consumeProduct ( purchase.productId );
	        }
	        else
	        {
	        	m_purchaseManager.OnPurchaseSucceeded ( purchase.productId );
	        }	        
	    }
	}
	
	public virtual void QueryInventoryFailedHandler( string error )
	{
		m_purchaseManager.OnProductListRequestFailed ( "Unable to retrieve product listings. Please try again later!" );
	}

	public virtual void PurchaseSucceededHandler( GooglePurchase purchase )
	{
	    string purchaseProductId = purchase.productId;
	    
	    // Consume product
	    if ( m_purchaseManager.IsProductConsumable ( purchaseProductId ) )  
	    {
	        GoogleIAB.consumeProduct ( purchaseProductId );
	    }
	    else
	    {
	        m_purchaseManager.OnPurchaseSucceeded ( purchaseProductId );
	    }
	}

	public virtual void PurchaseFailedHandler( string productId )
	{
	}

	public virtual void PurchaseCompleteAwaitingVerificationHandler( string signedData, string signature )
	{
	}

	public virtual void ConsumePurchaseSucceededHandler( GooglePurchase purchase )
	{
	    m_purchaseManager.OnPurchaseSucceeded ( purchase.productId );
	}

   	public virtual void ConsumePurchaseFailedHandler( string error )
   	{
	}
	
	public override bool ShouldRequeryProductsWhenOpeningStore()
	{
		// Overrides the base default of false.
		return true;
	}
	
	public override void ResetProductList()
	{
		base.ResetProductList();
		
		// Clearing the list after the base clears the flag blocks purchases until the next
		// successful query.
		m_productList = null;
	}
}
