/*
 * Base for store-specific purchase handlers: it keeps the owning manager, the purchasing-supported
 * state and whether a product list has arrived, and every store call defaults to doing nothing.
 * Initialize resets the state to Pending with no list returned, and subclasses call it before
 * their own setup.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseHandler
{
	public PurchaseManager m_purchaseManager;
	
	public PurchasingSupported m_purchasingSupported;
	
	public bool m_productListReturned;

	public virtual void Initialize( PurchaseManager purchaseManager )
	{
		m_purchaseManager			= purchaseManager;
		m_purchasingSupported 		= PurchasingSupported.Pending;
		m_productListReturned		= false;
	}

	public virtual void Destroy()
	{
	}

	public virtual void StartAndroidBillingService()
	{
	}
	
	public virtual void StopAndroidBillingService()
	{
	}
	
	public virtual void PurchaseProduct( string productId )
	{
	}
	
	public virtual void RestoreCompletedTransactions()
	{
	}

	public virtual void RequestProductList( string[] productIdList )
	{
	}
	
	public virtual void OnPurchasingSupported( bool supported )
	{
		// Checks run in order: unsupported gives False, supported but unable to write files gives
		// UnableToSave, and otherwise the state is True.
		if ( !supported )
		{
			m_purchasingSupported = PurchasingSupported.False;
		}
		else if ( !DataStorage.CanWriteFiles() )
		{
			Debug.Log ( "PurchaseManager | DataStorage: Unable to write files. User's purchases cannot be recorded!" );
			m_purchasingSupported = PurchasingSupported.UnableToSave;
		}
		else
		{
			m_purchasingSupported = PurchasingSupported.True;
		}
	}
	
	public virtual void ResetProductList()
	{
		m_productListReturned = false;
	}

	public virtual bool ShouldRequeryProductsWhenOpeningStore()
	{
		return false;
	}
}
