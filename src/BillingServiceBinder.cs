/*
 * Ties the Android billing service to this component's lifetime: Start starts the service through
 * the purchase manager singleton, and OnDestroy stops it through that same cached reference.
 */
using UnityEngine;

[System.Serializable]
public class BillingServiceBinder : MonoBehaviour
{
	private PurchaseManager m_purchaseManager;
	
	public virtual void Start()
	{
		m_purchaseManager = PurchaseManager.GetInstance();
		
		if ( null != m_purchaseManager )
		{
			m_purchaseManager.StartAndroidBillingService();
		}
	}
	
	public virtual void OnDestroy()
	{
		if ( null != m_purchaseManager )
		{
			m_purchaseManager.StopAndroidBillingService();
		}
	}
}
