using System;
using UnityEngine;

/// <summary>
/// The dialog shown for the selected tower (HUD.m_towerSelectedDialog): its name, the upgrade cost
/// and sale value, the upgrade and sell buttons, and a press and hold on the dialog that hides it
/// to show the tower's range until the background is tapped.
/// </summary>
[Serializable]
public class TowerSelectedDialog : MonoBehaviour
{
	public HUD m_hud;
	public SpriteText m_towerNameLabel;
	public SpriteText m_upgradeCostLabel;
	public SpriteText m_saleValueLabel;
	public UIButton m_upgradeButton;
	public UIButton m_sellButton;
	public UIButton m_backgroundButton;
	/// <summary>
	/// What the tutorial points at to show the upgrade cost.
	/// </summary>
	public Transform m_upgradeLabelHolder;
	[HideInInspector] public bool m_disableSale;
	[HideInInspector] public bool m_disableUpgrade;
	[HideInInspector] public TutorialCallback m_rangeIndicatorHeldCallback;
	[HideInInspector] public TutorialCallback m_rangeIndicatorClearedCallback;

	private Tower m_tower;

	public virtual void Show(Tower tower)
	{
		m_tower = tower;
		gameObject.SetActiveRecursively(true);
		m_towerNameLabel.Text = tower.m_towerName + " Tower";
		bool canUpgrade = null != tower.m_upgradePrefab;
		m_upgradeCostLabel.Text = canUpgrade ? "Upgrade $" + tower.GetUpgradeCost() : "Max Level";
		m_saleValueLabel.Text = "Sell $" + tower.GetSellCost();
		RefreshButtons();
	}

	/// <summary>
	/// The buttons follow the resources and the tutorial's flags while the dialog is up.
	/// </summary>
	public virtual void Update()
	{
		RefreshButtons();
	}

	public virtual void RefreshButtons()
	{
		if (null == m_tower)
			return;
		bool upgradable = !m_disableUpgrade && null != m_tower.m_upgradePrefab
			&& m_tower.GetUpgradeCost() <= m_hud.m_gameControlCom.m_availableResources;
		m_upgradeButton.controlIsEnabled = upgradable;
		m_upgradeButton.SetColor(upgradable ? HUD.s_enabledColor : HUD.s_disabledColor);
		m_sellButton.controlIsEnabled = !m_disableSale;
		m_sellButton.SetColor(!m_disableSale ? HUD.s_enabledColor : HUD.s_disabledColor);
	}

	public virtual void Hide()
	{
		m_tower = null;
		gameObject.SetActiveRecursively(false);
		if (null != m_backgroundButton)
			m_backgroundButton.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Charges the upgrade and starts it; the tower leaves the selection once the upgrade is under
	/// way.
	/// </summary>
	public virtual void UpgradeButton()
	{
		Tower tower = m_tower;
		if (null == tower || m_disableUpgrade || null == tower.m_upgradePrefab)
			return;
		float cost = tower.GetUpgradeCost();
		GameControl gc = m_hud.m_gameControlCom;
		if (cost > gc.m_availableResources)
			return;
		gc.AddResources(-cost);
		tower.StartCoroutine(tower.BeginUpgrade());
	}

	public virtual void SellButton()
	{
		Tower tower = m_tower;
		if (null == tower || m_disableSale)
			return;
		m_hud.m_gameControlCom.SetSelectedTower(null);
		tower.SellTower();
	}

	/// <summary>
	/// Press and hold: the dialog steps aside so the range circle can be seen; tapping the
	/// background brings it back.
	/// </summary>
	public virtual void ButtonHeld()
	{
		if (null == m_tower)
			return;
		Tower tower = m_tower;
		gameObject.SetActiveRecursively(false);
		m_tower = tower;
		tower.SetRangeIndicatorVisible(true);
		if (null != m_backgroundButton)
		{
			m_backgroundButton.gameObject.SetActiveRecursively(true);
			m_backgroundButton.data = new TutorialCallback(this.ClearRangeIndicator);
		}
		if (null != m_rangeIndicatorHeldCallback)
			m_rangeIndicatorHeldCallback();
	}

	public virtual void ClearRangeIndicator()
	{
		if (null == m_tower)
			return;
		Show(m_tower);
		if (null != m_rangeIndicatorClearedCallback)
			m_rangeIndicatorClearedCallback();
	}
}
