/*
 * Keeps one purchase manager that lasts through the run and passes store calls on to a billing
 * handler chosen by the Android distribution channel. In Awake, the first instance registers
 * itself, survives scene loads, builds and initializes the handler, and then runs the shop-item
 * hook. Any later instance deactivates and destroys its own game object. Each forwarding method
 * first checks the handler; if it is null, the method logs a warning and returns a fallback such
 * as false or PurchasingSupported.False. The empty virtual methods are the points that subclasses
 * override.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchaseManager : MonoBehaviour
{
	public virtual void Awake()
	{
		// Only the first manager is kept, so s_singletonInstance never changes to a later copy.
		if ( ( null != s_singletonInstance ) )
		{
			gameObject.active = false;
			UnityEngine.Object.Destroy( gameObject );
		}
		else
		{
			s_singletonInstance = this;
			UnityEngine.Object.DontDestroyOnLoad( this );
			// The handler is built before OnInitializeShopItems runs, so an override of that hook
			// can already use it.
			InitializeHandler();
			OnInitializeShopItems();
		}
	}
	public virtual IAPShopItem[] GetShopItems()
	{
		return m_shopItems;
	}
	public virtual void DestroyHandler()
	{
		// A second call does nothing, because the field is cleared after Destroy.
		if ( null == m_purchaseHandler )                  { return; }
		m_purchaseHandler.Destroy();
		m_purchaseHandler = null;
	}
	public virtual void OnPurchaseSucceeded( string productId )
	{
	}
	public virtual void Main()
	{
	}
	public virtual bool ResetProductList()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: ResetProductList() called on a null PurchaseHandler!" );
			return false;
		}
		else
		{
			m_purchaseHandler.ResetProductList();
			return false;
		}
	}
	public virtual void OnDestroy()
	{
		// This also runs on a duplicate destroyed in Awake; that duplicate never built a handler,
		// so the kept instance's handler is untouched.
		DestroyHandler();
	}
	public virtual void OnInitializeShopItems()
	{
	}
	public virtual void StopAndroidBillingService()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: StopAndroidBillingService() called on a null PurchaseHandler!" );
		}
		else
		{
			m_purchaseHandler.StopAndroidBillingService();
		}
	}
	public virtual void RestoreCompletedTransactions()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: RestoreCompletedTransactions() called on a null PurchaseHandler!" );
		}
		else
		{
			m_purchaseHandler.RestoreCompletedTransactions();
		}
	}
	public virtual void RequestProductList( string[] productIdList )
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: RequestProductList() called on a null PurchaseHandler!" );
		}
		else
		{
			m_purchaseHandler.RequestProductList( productIdList );
		}
	}
	public virtual bool IsProductListReady()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: IsProductListReady() called on a null PurchaseHandler!" );
			return false;
		}
		else
		{
			return m_purchaseHandler.m_productListReturned;
		}
	}
	public virtual void OnProductListRequestFailed( string error )
	{
	}
	public virtual PurchasingSupported GetPurchasingSupported()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: GetPurchasingSupported() called on a null PurchaseHandler!" );
			return PurchasingSupported.False;
		}
		else
		{
			return m_purchaseHandler.m_purchasingSupported;
		}
	}
	public virtual bool ShouldRequeryProductsWhenOpeningStore()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: RequeryProductsWhenOpeningStore() called on a null PurchaseHandler!" );
			return false;
		}
		else
		{
			return m_purchaseHandler.ShouldRequeryProductsWhenOpeningStore();
		}
	}
	public virtual PurchaseHandler CreatePurchaseHandler()
	{
		PurchaseHandler handler;
		// AmazonAppStore gives an AmazonPurchaseHandler, and every other channel value gets the
		// Google Play handler.
		if ( AndroidDistributionChannel.AmazonAppStore == BuildSettings.ANDROID_DISTRIBUTION_CHANNEL )
		{
			handler = new AmazonPurchaseHandler();
		}
		else
		{
			handler = new GooglePlayPurchaseHandler();
		}
		return handler;
	}
	public virtual void PurchaseProduct( string productId )
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: PurchaseProduct() called on a null PurchaseHandler!" );
		}
		else
		{
			m_purchaseHandler.PurchaseProduct( productId );
		}
	}
	public virtual void OnRestoreTransactionsFailed( string error )
	{
	}
	public virtual void StartAndroidBillingService()
	{
		if ( null == m_purchaseHandler )
		{
			UnityEngine.Debug.Log( "Warning: StartAndroidBillingService() called on a null PurchaseHandler!" );
		}
		else
		{
			m_purchaseHandler.StartAndroidBillingService();
		}
	}
	public virtual bool IsProductConsumable( string productId )
	{
		// The base version treats every product as non-consumable; overrides decide per product
		// id.
		return false;
	}
	public virtual void InitializeHandler()
	{
		m_purchaseHandler = CreatePurchaseHandler();
		// The handler can only be null here if an override of CreatePurchaseHandler returns null;
		// Initialize is then skipped and each forwarding call only logs.
		if ( null == m_purchaseHandler )
		{
			return;
		}
		m_purchaseHandler.Initialize( this );
	}
	public virtual void OnRestoreTransactionsComplete()
	{
	}
	/// <summary>
	/// Asks the store for every product of the shop items.
	/// </summary>
	public virtual void RequestProductList()
	{
		// Ids keep the shop-item order, so items with ids a and b send {a, b}. A null array sends
		// nothing, but an empty array still sends an empty request.
		IAPShopItem[] shopItems = GetShopItems();
		if ( null == shopItems )
		{
			return;
		}
		string[] productIds = new string[ shopItems.Length ];
		for ( int i = 0; i < shopItems.Length; i++ )
		{
			productIds[ i ] = shopItems[ i ].m_productId;
		}
		RequestProductList( productIds );
	}
	/// <summary>
	/// The hooks below do nothing here; a store front that sells ad removal or tech points, keeps
	/// analytics or shows alerts overrides them.
	/// </summary>
	public virtual void LogPurchase( string itemType )
	{
	}
	public virtual TechShopManager GetTechShopManager()
	{
		return null;
	}
	public virtual void ShowAlert( string title, string message, string buttonText )
	{
	}
	public virtual void RemoveAds()
	{
	}
	public virtual void AddPurchasedTechPoints( int numPoints )
	{
	}
	public static PurchaseManager GetInstance()
	{
		// This is null until the first Awake has run.
		return s_singletonInstance;
	}
	public PurchaseManager()
	{
		m_androidMarketPublicKey = "YOUR_ANDROID_MARKET_PUBLIC_KEY";
	}
	public string m_androidMarketPublicKey;
	/// <summary>
	/// Set by InitializeHandler and cleared by DestroyHandler; every forwarding method tests it for
	/// null.
	/// </summary>
	PurchaseHandler m_purchaseHandler;
	public Transform m_amazonManagerPrefab;
	public Transform m_iosManagerPrefab;
	/// <summary>
	/// Returned as is by GetShopItems and read by the parameterless RequestProductList.
	/// </summary>
	protected IAPShopItem[] m_shopItems;
	[NonSerialized]
	static PurchaseManager s_singletonInstance;
}
