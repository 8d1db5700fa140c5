/*
 * Connects the purchase flow to the Amazon in-app purchasing plugin. Initialize creates the
 * plugin's manager object under the purchase manager and subscribes to the plugin's static events,
 * and Destroy removes the same handlers. RequestProductList starts an item-data request. Its
 * finished event copies prices into the shop items, sets the returned flag and keeps the item
 * list. PurchaseProduct forwards a request only when that list exists and contains the SKU, and
 * successful purchases and entitled receipts from purchase updates are reported back to the
 * purchase manager by SKU.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AmazonPurchaseHandler : PurchaseHandler
{
	public List<AmazonItem> m_productList;
	
	public override void Initialize( PurchaseManager purchaseManager )
	{
		base.Initialize ( purchaseManager );
		
		// Create Amazon Manager.
		Transform amazonManager = (Transform)Object.Instantiate ( purchaseManager.m_amazonManagerPrefab, Vector3.zero, Quaternion.identity );
		amazonManager.parent = purchaseManager.transform;
		
		// Support is reported at once rather than on the SDK-available event, and
		// OnPurchasingSupported can still lower it to UnableToSave when files can't be written.
		OnPurchasingSupported ( true );
		
		// These are static events, so each subscription must be undone in Destroy, or the handler
		// stays referenced and keeps receiving callbacks after teardown.
		AmazonIAPManager.itemDataRequestFailedEvent += ItemDataRequestFailedHandler;
		AmazonIAPManager.itemDataRequestFinishedEvent += ItemDataRequestFinishedHandler;
		AmazonIAPManager.purchaseFailedEvent += PurchaseFailedHandler;
		AmazonIAPManager.purchaseSuccessfulEvent += PurchaseSuccessfulHandler;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent += PurchaseUpdatesRequestFailedHandler;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += PurchaseUpdatesRequestSuccessfulHandler;
		AmazonIAPManager.onSdkAvailableEvent += SdkAvailableHandler;
		AmazonIAPManager.onGetUserIdResponseEvent += GetUserIdResponseHandler;
	}
	
	public override void Destroy()
	{
		AmazonIAPManager.itemDataRequestFailedEvent -= ItemDataRequestFailedHandler;
		AmazonIAPManager.itemDataRequestFinishedEvent -= ItemDataRequestFinishedHandler;
		AmazonIAPManager.purchaseFailedEvent -= PurchaseFailedHandler;
		AmazonIAPManager.purchaseSuccessfulEvent -= PurchaseSuccessfulHandler;
		AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= PurchaseUpdatesRequestFailedHandler;
		AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= PurchaseUpdatesRequestSuccessfulHandler;
		AmazonIAPManager.onSdkAvailableEvent -= SdkAvailableHandler;
		AmazonIAPManager.onGetUserIdResponseEvent -= GetUserIdResponseHandler;
	}
	
	public override void PurchaseProduct( string productId )
	{
		// Both are checked because ResetProductList clears the flag and the list together, and
		// only a finished item-data request sets them again.
		if ( !m_productListReturned || null == m_productList )
		{
			Debug.Log ( "PurchaseProduct failed: products can't be purchased before RequestProductList completes" );
			return;
		}
				
		List<AmazonItem> tempList = m_productList;
		float num = tempList.Count;
		bool valid = false;
		// Linear search by SKU that skips null SKUs so Equals is never called on null; for SKUs
		// "a" and "b" and productId "b", the match is found at i = 1.
		for ( int i = 0; i < num; i++ )
		{
		    if ( tempList[i].sku != null && tempList[i].sku.Equals ( productId ) )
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
		
		AmazonIAP.initiatePurchaseRequest ( productId );
	}

	public override void RequestProductList( string[] productIdList )
	{
		AmazonIAP.initiateItemDataRequest ( productIdList );
	}
	
	public virtual void ItemDataRequestFailedHandler()
	{
		m_purchaseManager.OnProductListRequestFailed ( "Unable to retrieve product listings. Please try again later!" );
	}

	public virtual void ItemDataRequestFinishedHandler( List<string> unavailableSKUs, List<AmazonItem> items )
	{
		// For each returned item, the first shop item with the same product id takes the item's
		// price string, and shop items missing from the response keep their old price.
		IAPShopItem[] shopItems = m_purchaseManager.GetShopItems();
        if ( null != shopItems )
		{
			IAPShopItem shopItem = null;
	        foreach( AmazonItem lookup in items )
			{
				for ( int i = 0; i < shopItems.Length; i++ )
				{
					shopItem = shopItems[i];
					if ( shopItem.m_productId.Equals(lookup.sku) )
					{
						shopItem.m_price = lookup.price;
						break;
					}
				}
			}
		}
		
		// From here on, the list stored below becomes the set of SKUs that PurchaseProduct
		// accepts.
		m_productListReturned = true;
		
		// Save for use when verifying purchases
		m_productList = items;
	}
	
	public virtual void PurchaseFailedHandler()
    {
	}

	public virtual void PurchaseSuccessfulHandler( AmazonReceipt receipt )
	{
		m_purchaseManager.OnPurchaseSucceeded ( receipt.sku );
	}

	public virtual void PurchaseUpdatesRequestFailedHandler()
	{
	}
	
	public virtual void PurchaseUpdatesRequestSuccessfulHandler( List<string> revokedSKUs, List<AmazonReceipt> validReceipts )
	{
		// Only receipts of type "ENTITLED" are replayed as successful purchases, and revokedSKUs
		// is not examined here.
		for ( int i = 0; i < validReceipts.Count; i++ )
		{
			if ( validReceipts[i].type.Equals("ENTITLED") )
			{
				m_purchaseManager.OnPurchaseSucceeded ( validReceipts[i].sku );
			}
		}
	}

	public virtual void SdkAvailableHandler( bool available )
	{
	}

	public virtual void GetUserIdResponseHandler( string userId )
	{
	}
	
	public override void ResetProductList()
	{
		base.ResetProductList();
		
		// The base clears the flag and this clears the list, so PurchaseProduct rejects everything
		// until a new item-data request finishes.
		m_productList = null;
	}
}
