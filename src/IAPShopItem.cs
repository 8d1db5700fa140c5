/*
 * Holds one store entry's display name, price string and product id; the purchase handlers match
 * shop items by id and overwrite the price.
 */
using UnityEngine;

[System.Serializable]
public class IAPShopItem
{
	public string m_productName;
	
	public string m_price;
	
	public string m_productId;
	
	public IAPShopItem( string productName, string price, string productId )
	{
		m_productName = productName;
		m_price = price;
		m_productId = productId;
	}
}
