/*
 * Base for shop screens. The manager hands itself over in OnInitialize, which stores it in
 * m_shopManager for subclasses. It then reports points, boosts, commander abilities, tower levels,
 * social bonuses, alerts and store loading through the virtual callbacks. All of them do nothing
 * here, so a subclass overrides only what it shows.
 */
using System;
using UnityEngine;

[Serializable]
public class TechShopGUI : MonoBehaviour
{
	/// <summary>
	/// Null until OnInitialize runs, so subclasses must not call through it before then.
	/// </summary>
	protected TechShopManager m_shopManager;

	public virtual void OnInitialize( TechShopManager shopManager )
	{
		m_shopManager = shopManager;
	}
	
	public virtual void OnTechPointsUpdated( int availableTechPoints )  { }
	
	public virtual void OnMinorLifeBoostsUpdated( int minorLifeBoosts ) { }
	public virtual void OnMajorLifeBoostsUpdated( int majorLifeBoosts ) { }
	public virtual void OnTimeFreezesUpdated( int timeFreezes ) { }
	public virtual void OnCommanderEnergyBallUpdated( bool isAvailable ) { }
	public virtual void OnCommanderMiniFreezeUpdated( bool isAvailable ) { }
	public virtual void OnCommanderResourceBonusUpdated( bool isAvailable ) { }
	
	public virtual void OnTowerTechLevelUpdated( TowerType towerType, int techTier, int techLevel ) { }

	public virtual void OnFacebookBonusUpdated( bool isAvailable ) { }
	public virtual void OnTwitterBonusUpdated( bool isAvailable ) { }
	
	public virtual void OnShowAlert( string title, string message, string buttonText ) { }
	
	public virtual void OnShowLoadingProducts() { }
	public virtual void OnHideLoadingProducts() { }
	
	public virtual void OnIAPShopOpened( IAPShopItem[] shopItems ) { }

	public virtual void Main() { }
}
