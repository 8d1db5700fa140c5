/*
 * Drives one tower's build button in the HUD. It shows the tower's name and cost, dims and shrinks
 * the tower model when the player can't afford it, builds on tap, and on hold shows a preview
 * tower with its range plus the info dialog. OnEnable sizes the button and subscribes
 * UpdateAvailability to resource changes, and OnDisable removes that subscription. ButtonHeld
 * hides the selector's own controls and this category's tower buttons, then stores ClearInfoDialog
 * on the background button. ClearInfoDialog destroys the preview and restores what ButtonHeld hid.
 * Each of the two ends by calling its tutorial callback, if one is set.
 */
using UnityEngine;

[System.Serializable]
public class TowerBuildButton : MonoBehaviour {
	public Tower		m_tower;
	public SpriteText 	m_costLabel;
	public SpriteText	m_nameLabel;
	public UIButton		m_button;
	public HUD			m_hud;
	public Transform	m_geometry;
	public UIButton		m_halo;
	public Transform	m_towerCategory;
	public UIButton		m_backgroundButton;
	public bool			m_ignoreTap						= false;
	[HideInInspector]
	public TutorialCallback m_tutorialInfoDialogCallback;
	[HideInInspector]
	public TutorialCallback m_tutorialClearInfoDialogCallback;
	
	/// <summary>
	/// These statics are shared by every button. Whichever button is enabled first adjusts both
	/// model scales for resolution, once, and all buttons then reuse the result.
	/// </summary>
	[System.NonSerialized]
	private static bool	s_viewAdjustScaleSet			= false;
	[System.NonSerialized]
	private static Vector3 s_enabledScale				= new Vector3(60, 60, 60);
	[System.NonSerialized]
	private static Vector3 s_disabledScale				= new Vector3(30, 30, 30);
	[System.NonSerialized]
	private bool		m_sizeAdjusted					= false;
	
	private Tower		m_previewTower;
	
	void Awake() {
		m_tutorialInfoDialogCallback = null;
		m_tutorialClearInfoDialogCallback = null;
	}
	
	// called when the object is enabled
	void OnEnable() {
		// Pixels per world unit of the orthographic UI camera, since orthographicSize is half the
		// view height in world units. Example: a 640-pixel screen with size 160 gives 4.
		float scale = Screen.height / ( 2 * m_hud.m_uiCamera.orthographicSize );
		if( !s_viewAdjustScaleSet ) { 
			ResolutionState resState = UIRouter.GetInstance().GetResolutionState();
			// Example: at Height320 the enabled scale of 60 becomes 36, and dividing by a scale of
			// 4 gives 9 per axis. Resolution states not listed here skip the multiply and only
			// divide.
			if( resState == ResolutionState.Height320 ) {
				s_enabledScale *= 0.6f;
				s_disabledScale *= 0.6f;
			} else if( resState == ResolutionState.Height640 ) {
				s_enabledScale *= 1.2f;
				s_disabledScale *= 1.2f;
			} else if( resState == ResolutionState.Height1100 ) {
				s_enabledScale *= 2.4f;
				s_disabledScale *= 2.4f;
			}
			s_enabledScale /= scale;
			s_disabledScale /= scale;
			
			s_viewAdjustScaleSet = true;
		}
		// Each button is resized once, on its first enable.
		if( !m_sizeAdjusted ) {
			// Example: a 200×100 button with a scale of 4 becomes 50×25.
			m_button.SetSize(m_button.width / scale, m_button.height / scale);
			m_sizeAdjusted = true;
		}
			
		m_nameLabel.Text = m_tower.m_towerName.ToUpper();
		m_costLabel.Text = "$" + m_tower.GetResourceCost();
		
		// Applies the current state now and then on each resource change. OnDisable removes this
		// same delegate, so each enabled period holds one registration.
		UpdateAvailability();
		m_hud.m_gameControlCom.AddResourceCallback( this.UpdateAvailability );
	}
	
	// called when the script is unloaded or the game object is disabled
	void OnDisable() {
		m_hud.m_gameControlCom.RemoveResourceCallback( this.UpdateAvailability );
	}
	
	public void UpdateAvailability() {
		// A cost exactly equal to the available resources counts as affordable.
		bool available = m_tower.GetResourceCost() <= m_hud.m_gameControlCom.m_availableResources;
		
		m_nameLabel.SetColor( available == false ? HUD.s_disabledColor : HUD.s_activatedColor );
		m_costLabel.SetColor( available == false ? HUD.s_disabledColor : HUD.s_activatedColor );
		m_halo.renderer.enabled = available;
		m_geometry.localScale = available == false ? s_disabledScale : s_enabledScale;
		
		// Unaffordable models go to local z 150 and affordable ones to 0.
		int zPos						= available == false ? 150 : 0;
		Vector3 localPos				= m_geometry.localPosition;
		localPos.z						= zPos;
		m_geometry.localPosition = localPos;
	}
	
	public void ButtonClicked() {
		// Uses the same affordability test as UpdateAvailability. m_ignoreTap then blocks building
		// even when the tower is affordable.
		if( m_tower.GetResourceCost() > m_hud.m_gameControlCom.m_availableResources )
			return;
		
		if( m_ignoreTap )
			return;
		
		m_hud.BuildButton( m_tower );
	}
	
	public void ButtonHeld() {
		// The preview is a copy of the tower prefab at the HUD's build position. It is kept
		// inactive and shows only its range indicator.
		m_previewTower = ((Transform)Instantiate( m_tower.transform, m_hud.m_buildPos, m_tower.transform.rotation )).GetComponent<Tower>();
		m_previewTower.Initialize(0, 0);
		
		m_previewTower.SetTowerActive( false );
		m_previewTower.SetRangeIndicatorVisible( true );
		
		m_hud.m_towerSelector.m_towerInfoDialog.SetTower( m_tower );
		m_hud.m_towerSelector.m_towerInfoDialog.gameObject.SetActiveRecursively( true );
		m_hud.m_towerSelector.m_towerInfoDialog.m_towerName.GetComponent<EZScreenPlacement>().PositionOnScreen();
		m_hud.m_towerSelector.m_towerInfoDialog.m_towerInfo.GetComponent<EZScreenPlacement>().PositionOnScreen();
		m_hud.m_towerSelector.collider.enabled = false;
		m_hud.m_towerSelector.renderer.enabled = false;
		m_hud.m_towerSelector.m_backButton.collider.enabled = false;
		m_hud.m_towerSelector.m_backButton.renderer.enabled = false;
		// Hides only the buttons whose tower type is enabled in m_towerStatus, which is exactly
		// the set that ClearInfoDialog reactivates.
		TowerBuildSelectorCategory cat = (TowerBuildSelectorCategory)m_towerCategory.GetComponent(typeof(TowerBuildSelectorCategory));
		foreach( TowerButtonType type in cat.m_towerButtonTypes ) {
			if( m_hud.m_towerSelector.m_towerStatus[(int)type.m_type] == true )
				type.m_button.active = false;
		}
		
		//make sure tap anywhere background is at top
		int zPos						= 1;
		Vector3 localPos				= m_backgroundButton.transform.position;
		localPos.z						= zPos;
		m_backgroundButton.transform.position = localPos;
		// Stores ClearInfoDialog, the method that undoes this one, as the background button's
		// data.
		m_backgroundButton.data			= new TutorialCallback(this.ClearInfoDialog);
		
		if( null != m_tutorialInfoDialogCallback )
			m_tutorialInfoDialogCallback();
	}
	
	public void ClearInfoDialog() {
		// Returns early when no preview has been created, so a call before any hold changes
		// nothing.
		if( null == m_previewTower ) //this could get called a couple of times by the hud
			return;
		
		Destroy( m_previewTower.gameObject );
		m_hud.m_towerSelector.m_towerInfoDialog.gameObject.SetActiveRecursively( false );
		m_hud.m_towerSelector.collider.enabled = true;
		m_hud.m_towerSelector.renderer.enabled = true;
		TowerBuildSelectorCategory cat = (TowerBuildSelectorCategory)m_towerCategory.GetComponent(typeof(TowerBuildSelectorCategory));
		foreach( TowerButtonType type in cat.m_towerButtonTypes ) {
			if( m_hud.m_towerSelector.m_towerStatus[(int)type.m_type] == true )
				type.m_button.active = true;
		}
		m_hud.m_towerSelector.m_backButton.collider.enabled = true;
		m_hud.m_towerSelector.m_backButton.renderer.enabled = true;
		
		// Sends the background button back to z 300 after ButtonHeld raised it to z 1.
		int zPos						= 300;
		Vector3 localPos				= m_backgroundButton.transform.position;
		localPos.z						= zPos;
		m_backgroundButton.transform.position = localPos;
		
		if( null != m_tutorialClearInfoDialogCallback )
			m_tutorialClearInfoDialogCallback();
	}
}
