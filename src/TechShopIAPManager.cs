/*
 * Supplies the store configuration and purchase handling for a PurchaseManager base: the product
 * ids, the item list shown in the IAP shop, and which products are consumable. A successful
 * purchase is matched by id and either removes ads or adds points to the persisted total, then is
 * logged to analytics. The scene's TechShopManager is looked up by its ShopManager tag each time
 * it is needed. It is told about new point totals, alerts and product list failures only when it
 * is present.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class TechShopIAPManager : PurchaseManager
{
	[NonSerialized] public static string PRODUCT_ID_REMOVE_ADS = "com.dalribex.fourdays.products.removeads";
	[NonSerialized] public static string PRODUCT_ID_POINTS_5000 = "com.dalribex.fourdays.products.techpoints.5000";
	[NonSerialized] public static string PRODUCT_ID_POINTS_40000 = "com.dalribex.fourdays.products.techpoints.40000";
	[NonSerialized] public static string PRODUCT_ID_POINTS_120000 = "com.dalribex.fourdays.products.techpoints.120000";
	[NonSerialized] public static string PRODUCT_ID_POINTS_300000 = "com.dalribex.fourdays.products.techpoints.300000";
	
	/// <summary>
	/// Sent by RequestProductList; its order matches the item array built in OnInitializeShopItems.
	/// </summary>
	[NonSerialized] public static string[] PRODUCT_ID_LIST = new string[ 5 ] { PRODUCT_ID_REMOVE_ADS, PRODUCT_ID_POINTS_5000, PRODUCT_ID_POINTS_40000, PRODUCT_ID_POINTS_120000, PRODUCT_ID_POINTS_300000 };
	
	public override void LogPurchase( string itemType )
	{
		Dictionary< string, string > parameters = new Dictionary< string, string >();
		parameters[ "ItemType" ] = itemType;
		AnalyticsManager.logEventWithParameters( "In-App Purchase", parameters, false );
	}
	
	public override void OnInitializeShopItems()
	{
		// Index order matches PRODUCT_ID_LIST; each item carries a display name, a price label and
		// the id sent on purchase.
		m_shopItems = new IAPShopItem[ 5 ];
		m_shopItems[ 0 ] = new IAPShopItem( "Remove Ads", "$0.99", PRODUCT_ID_REMOVE_ADS );
		m_shopItems[ 1 ] = new IAPShopItem( "5000 Points", "$0.99", PRODUCT_ID_POINTS_5000 );
		m_shopItems[ 2 ] = new IAPShopItem( "40000 Points", "$4.99", PRODUCT_ID_POINTS_40000 );
		m_shopItems[ 3 ] = new IAPShopItem( "120000 Points", "$9.99", PRODUCT_ID_POINTS_120000 );
		m_shopItems[ 4 ] = new IAPShopItem( "300000 Points", "$19.99", PRODUCT_ID_POINTS_300000 );
	}
	
	public override TechShopManager GetTechShopManager()
	{
		GameObject shopManagerObj = GameObject.FindWithTag( "ShopManager" );
		// Returns null when no object carries the tag, so callers check before use.
		return null != shopManagerObj ? (TechShopManager)shopManagerObj.GetComponent( typeof( TechShopManager ) ) : null;
	}
	
	public override void ShowAlert( string title, string message, string buttonText )
	{
		TechShopManager shopManager = GetTechShopManager();
		if ( null != shopManager )
		{
			shopManager.ShowAlert( title, message, buttonText );
		}
	}
	
	public override void RequestProductList()
	{
		base.RequestProductList( PRODUCT_ID_LIST );
	}

	public override bool IsProductConsumable( string productId )
	{
		// Every product except ad removal counts as consumable, so ad removal is the only one-time
		// purchase.
		return !productId.Equals( PRODUCT_ID_REMOVE_ADS );
	}

	public override void OnPurchaseSucceeded( string productId )
	{
		// Ids not matched below are ignored, with no points, no ad change and no log entry.
		if ( productId.Equals( PRODUCT_ID_REMOVE_ADS ) )
		{
			RemoveAds();
			LogPurchase( "Remove Ads" );
		}
		else if ( productId.Equals( PRODUCT_ID_POINTS_5000 ) )
		{
			AddPurchasedTechPoints( 5000 );
			LogPurchase( "5000 Tech Points" );
		}
		else if ( productId.Equals( PRODUCT_ID_POINTS_40000 ) )
		{
			AddPurchasedTechPoints( 40000 );
			LogPurchase( "40000 Tech Points" );
		}
		else if ( productId.Equals( PRODUCT_ID_POINTS_120000 ) )
		{
			AddPurchasedTechPoints( 120000 );
			LogPurchase( "120000 Tech Points" );
		}
		else if ( productId.Equals( PRODUCT_ID_POINTS_300000 ) )
		{
			AddPurchasedTechPoints( 300000 );
			LogPurchase( "300000 Tech Points" );
		}
	}

	public override void RemoveAds()
	{
		PersistentData realPersistentData = PersistentData.GetInstance();
		realPersistentData.SetAdsRemoved( true );
		
		AdManager.UserRemovedAds();
	}
	
	public override void AddPurchasedTechPoints( int numPoints )
	{
		PersistentData realPersistentData = PersistentData.GetInstance();
		// The new total is persisted before the shop is told. For example, 1200 stored points plus
		// a 5000 pack saves and reports 6200.
		int totalPoints = realPersistentData.GetTechPoints() + numPoints;
		realPersistentData.SetTechPoints( totalPoints );
		
		GameObject shopManagerObj = GameObject.FindWithTag( "ShopManager" );
		// When the shop manager is absent, the points are still saved, just not reported.
		if ( null != shopManagerObj )
		{
			TechShopManager shopManager = (TechShopManager)shopManagerObj.GetComponent( typeof( TechShopManager ) );
			shopManager.OnTechPointsUpdatedByIAP( totalPoints );
		}
	}

	public override void OnRestoreTransactionsComplete()
	{
		ShowAlert( "Success", "Previous purchases have been unlocked!", "Ok" );
	}
	
	public override void OnRestoreTransactionsFailed( string error )
	{
		ShowAlert( "Error", error, "Ok" );
	}
	
	public override void OnProductListRequestFailed( string error )
	{
		// Shows the alert first, then lets the shop manager, when present, react to the failure.
		ShowAlert( "Store unavailable", error, "Ok" );
		
		GameObject shopManagerObj = GameObject.FindWithTag( "ShopManager" );
		if ( null != shopManagerObj )
		{
			TechShopManager shopManager = (TechShopManager)shopManagerObj.GetComponent( typeof( TechShopManager ) );
			shopManager.OnProductListRequestFailed( error );
		}
	}
}
