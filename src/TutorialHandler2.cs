/*
 * Runs the second tutorial phase as a chain of callbacks, and also holds the message box, a
 * resolution router and a texture animator. Start locks the HUD and narrows the tower selector. It
 * waits for the ability cinematic to end and then shows the first message. From there, each
 * OK-button method repoints the button's methodToInvoke string at the next step. Build,
 * creep-death and bomb-drop callbacks registered with GameControl advance the steps that need
 * player action. TutorialMessage places the message box from offsets scaled by UIRouter's
 * resolution class, and UIRouter picks that class from screen height before loading the matching
 * scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 
/// Tutorial phase 2 
/// (add the tutorial message directly onto the HUD prefab)
/// 
/// </summary>
[Serializable]
public class TutorialHandler2 : MonoBehaviour {
	
	/// <summary>
	/// Filled in Start by tag lookup rather than through the inspector.
	/// </summary>
	[HideInInspector]
	public HUD m_hud;
	[HideInInspector]
	public GameControl m_gameControl;

	/// <summary>
	/// Counts tower builds since OkButton1 reset it to zero; its value selects the branch
	/// TowerBuildCallback0 runs.
	/// </summary>
	private int m_towerBuildCallback0Towers = 0;
	/// <summary>
	/// Counts creep deaths after play starts, compared against the limit below that PlayButton0
	/// sums up.
	/// </summary>
	private int m_creepDiedCallback0Counter = 0;
	private int m_creepDiedCallback0Limit = 0;
	/// <summary>
	/// Counter and limit for the research-wave step, set in OkButton11 from wave index 4.
	/// </summary>
	private int m_creepDiedCallback2Counter = 0;
	private int m_creepDiedCallback2Limit = 0;

	/// <summary>
	/// Runs as a coroutine so the setup can finish and then wait frame by frame for the cinematic.
	/// </summary>
	public virtual IEnumerator Start () {
		
		/* Game control setup */
		m_hud = (HUD) GameObject.FindWithTag("HUD").GetComponent(typeof(HUD));
		m_gameControl = GameControl.GetGameControlInstance();
		m_hud.SetFlightPathVisibility(false);
		m_hud.m_disablePlayButton = true;
		m_hud.m_disablePauseButton = true;
		m_hud.m_disableFastForwardButton = true;
		// These four flags stay set until OkButton13 clears them, so the player can't run waves
		// freely during the tour.
		m_hud.m_tutorialPauseOverride = true;
		
		/* Clear all abilities and towers */
		for (int i = 0; i < 3; ++i) {
			// Indices 0 to 2 are the three commander abilities, which OkButton13 switches back on
			// one by one.
			m_hud.m_commanderAbilityStatus[i] = false;
		}
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, false);
		
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Comm, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Disruption, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Flame, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Holding, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Mortar, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Reaping, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Rocket, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, false);
		
		// The same -10,-10 coordinates are used again in the default build branch and, with all
		// flags false, in OkButton13.
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, true);
		
		m_gameControl.m_trophyWaveIndices[0] = 4;
		
		/* Wait until the phase 1 ability cinematic finished */	
		while (m_gameControl.m_abilityCinematicInProgress) {
			// Yields one frame per pass, so the welcome message only appears once GameControl
			// clears the cinematic flag.
			yield return null;
		}
		
		m_hud.m_tutorialMessage.SetText("Welcome, Commander.\n\nHere we will cover some advanced concepts of our defense system.");
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.CenterOnScreen();
		// The OK button calls a method on this script by its name string, so every OkButtonN name
		// has to match exactly the string the previous step stored.
		m_hud.m_tutorialMessage.m_okButton.scriptWithMethodToInvoke = this;
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton0";
	}
	
	public virtual void OkButton0() {
		m_hud.m_tutorialMessage.SetText("This battle zone has multiple exits.  You will want to block off the closest exit in order to delay the invaders.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton1";
	}
	
	public virtual void OkButton1() {
		m_hud.m_tutorialMessage.CenterOnScreenRight();
		m_hud.m_tutorialMessage.SetText("Place a Comm tower here.\n\nComm towers provide extra cash when invaders are defeated in their range.");
		
		// With the OK button hidden, the only way forward is to build the tower on the highlighted
		// square.
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		
		m_hud.SetTutorialBuildSquare(3, 2, true, true, true);
		
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Comm, true);
		// Reset before registering so the first completed build reads as 1 in the switch.
		m_towerBuildCallback0Towers = 0;
		// This callback stays registered until OkButton13 removes it, so every build in between
		// runs TowerBuildCallback0.
		m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback0);
	}
	
	public virtual void TowerBuildCallback0() {
		m_towerBuildCallback0Towers++;
		// Counts 1 to 4 follow the Comm, Skywatch, Reaping and Rocket builds, and each case
		// unlocks only the next tower and its category.
		switch(m_towerBuildCallback0Towers) {
			case 1:
				m_hud.m_tutorialMessage.SetText("Place a Skywatch tower here to block off this exit and defeat flying invaders near the Comm tower.");
				m_hud.SetTutorialBuildSquare(3, 1, true, true, true);
				m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, false);
				m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, true);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Comm, false);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, true);
				break;
			case 2:
				m_hud.m_tutorialMessage.SetText("Place a Reaping tower here.\n\nReaping towers get stronger as they defeat invaders, so placing them early on is a good investment.");
				m_hud.SetTutorialBuildSquare(2, 4, true, true, true);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, false);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Reaping, true);
				break;
			case 3:
				m_hud.m_tutorialMessage.SetText("Place a Rocket tower here.\n\nRocket towers do a lot of damage and have great range, but they fire very slowly.");
				m_hud.SetTutorialBuildSquare(4, 6, true, true, true);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Rocket, true);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Reaping, false);
				m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, true);
				m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, false);
				break;
			case 4:
				m_hud.m_tutorialMessage.SetText("Place a Holding tower here.\n\nHolding towers greatly slow single targets.  They are good against tougher invaders.");
				m_hud.SetTutorialBuildSquare(2, 5, true, true, true);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Rocket, false);
				m_hud.m_towerSelector.SetTowerAvailable(TowerType.Holding, true);
				m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, false);
				m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, true);
				break;
			// Reached on the fifth build, after the Holding tower, and again on any later build
			// while the callback is registered.
			default:
				m_hud.m_tutorialMessage.SetText("Now that you have set up a solid defense, press Play to see it in action.");
				m_hud.m_tutorialMessage.CenterOnScreen();
				m_hud.SetTutorialBuildSquare(-10, -10, true, false, true);
				
				Vector3 playButtonPosition = m_hud.m_playButton.transform.position;
				// Converted to screen pixels so the pixel offset below can be added before
				// converting back.
				playButtonPosition = m_hud.m_uiCamera.WorldToScreenPoint(playButtonPosition);
				// Base offset of 40 pixels for the 480 class, scaled by resolution: 24 at 320, 48
				// at 640, 96 at 1100.
				float off = 40.0f;
		
				ResolutionState res = UIRouter.GetInstance().GetResolutionState();
		
				if (res == ResolutionState.Height320) {
					off = off * 0.6f;
				} else if (res == ResolutionState.Height640) {
					off = off * 1.2f;
				} else if (res == ResolutionState.Height1100) {
					off = off * 2.40f;	
				}
				
				playButtonPosition.y += off;
				// Converts back to world space because the arrow is placed in UI-camera world
				// coordinates.
				m_hud.PointEmphasisArrowAt( m_hud.m_uiCamera.ScreenToWorldPoint(playButtonPosition), false);
				m_hud.m_disablePlayButton = false;
				// From here a Play press runs PlayButton0 instead of the HUD's own handler.
				m_hud.m_playButton.scriptWithMethodToInvoke = this;
				m_hud.m_playButton.methodToInvoke = "PlayButton0";
				break;
		}
	}
	
	public virtual void PlayButton0() {
		// Still calls the HUD's normal play logic, so waves start as usual.
		m_hud.PlayButton();
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// Restores the normal binding, so PlayButton0 runs only once and the += below is not
		// repeated.
		m_hud.m_playButton.scriptWithMethodToInvoke = m_hud;
		m_hud.m_playButton.methodToInvoke = "PlayButton";
		// Caps play at three waves while the tutorial runs.
		m_gameControl.m_tutorialWaveLimit = 3;
		m_gameControl.AddCreepDiedCallback(CreepDiedCallback0);
		for (int i = 0; i < m_gameControl.m_tutorialWaveLimit; ++i) {
			// Sums only spawn group 0 of waves 0 to 2; for example, 5, 6 and 7 creeps give a limit
			// of 18.
			m_creepDiedCallback0Limit += m_gameControl.m_spawnWaves[i].m_spawnGroups[0].m_numberOfCreeps;	
		}
	}
	
	public virtual void CreepDiedCallback0() {
		m_creepDiedCallback0Counter++;
		// Uses >= so every death past the limit shows the message again, until OkButton2 removes
		// the callback.
		if (m_creepDiedCallback0Counter >= m_creepDiedCallback0Limit) {
			
			m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton2";
			m_hud.m_tutorialMessage.CenterOnScreenRight();
			m_hud.m_tutorialMessage.SetText("Excellent - it looks like your defense is working quite well.");
		}
	}
	
	public virtual void OkButton2() {

		// Removed here so that later deaths don't reopen the message the player has already
		// dismissed.
		m_gameControl.RemoveCreepDiedCallback(CreepDiedCallback0);
		m_hud.m_tutorialMessage.SetText("Wait, what is that?\n\nIt looks like the enemy is sending in one of its titans!");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton3";
	}
	
	public virtual void OkButton3() {
		
		// Raising the cap to 4 lets the next wave spawn.
		m_gameControl.m_tutorialWaveLimit = 4;
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		
		// The camera is aimed relative to grid cell [1,4].
		Vector3 pos = m_gameControl.m_grid[1,4].m_position;
		Transform camTrans = m_gameControl.m_cameraControl.transform;
		// Horizontal distance from camera to target for the camera's pitch at height
		// m_zoomCloseLimit: with pitch 60 and height 10, tan(30°)·10 is about 5.77 units.
		float adj = Mathf.Tan ((Mathf.Deg2Rad) * (90 - camTrans.eulerAngles.x)) * m_gameControl.m_cameraControl.m_zoomCloseLimit;
		
		// Places the camera at the close-zoom height, 3 units right of the cell and adj units back
		// along z.
		Vector3 cameraTarget = new Vector3(pos.x + 3, m_gameControl.m_cameraControl.m_zoomCloseLimit, pos.z - adj);
		
		StartCoroutine(m_hud.TweenCameraToSelectedPosition(cameraTarget));
		
		// Invoke counts scaled time, so the 3 seconds pass while the game is running normally.
		Invoke("EnableBombCallback0", 3.0f);
		
	}
	
	public virtual void EnableBombCallback0() {
		
		m_hud.m_commanderAbilityStatus[0] = true;
		m_hud.UpdateGameStateDependentControls();
		
		// Freezes gameplay while the player reads and picks a bomb target; BombDropCallback0 sets
		// it back to 1.
		Time.timeScale = 0;
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		m_hud.m_tutorialMessage.SetText("You need to help your towers!\n\nTap the bomb icon to target an attack.");
		
		// Commander button 1 is routed through the tutorial until BombDropCallback0 restores the
		// HUD's BombButton.
		m_hud.m_commanderButton1.scriptWithMethodToInvoke = this;
		m_hud.m_commanderButton1.methodToInvoke = "BombButtonCallback0";
		m_gameControl.AddBombDropCallback(BombDropCallback0);
	}
	
	public virtual void BombButtonCallback0() {
		
		// The flag is read before HUD.BombButton runs: when it is false the message is hidden,
		// otherwise the prompt is shown again.
		if (!m_hud.m_selectingBombTarget) {
			m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		} else {
			m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
			m_hud.m_tutorialMessage.SetText("You need to help your towers!\n\nTap the bomb icon to target an attack.");
		}
		m_hud.BombButton();
		
	}
	
	public virtual void BombDropCallback0() {
		
		Time.timeScale = 1;
		m_hud.m_commanderButton1.scriptWithMethodToInvoke = m_hud;
		m_hud.m_commanderButton1.methodToInvoke = "BombButton";
		m_hud.m_commanderAbilityStatus[0] = false;
		// The first creep death after the drop triggers the ability explanations in
		// CreepDiedCallback1.
		m_gameControl.AddCreepDiedCallback(CreepDiedCallback1);
	}
	
	public virtual void CreepDiedCallback1() {
		// The bomb-drop callback is removed on that first death rather than in BombDropCallback0.
		m_gameControl.RemoveBombDropCallback(BombDropCallback0);
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.SetText("There are several abilities you can use.\n\nThe Bomb will hit ground and air invaders in an area.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		Vector2 screenPos = m_hud.m_commanderButton1.transform.position;
		// Raises the arrow point by half the button height in world units; for example, a height
		// of 64 at scale 2 adds 16.
		screenPos.y += m_hud.m_commanderButton1.height / (m_hud.m_uiWorldToPixelScale) / 2.0f;
		m_hud.PointEmphasisArrowAt(screenPos, false);
		
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton4";
	}
	
	public virtual void OkButton4() {
		// Removed on the first OK press so later deaths don't reset the ability explanations.
		m_gameControl.RemoveCreepDiedCallback(CreepDiedCallback1);
		m_hud.m_tutorialMessage.SetText("The Energy Ball will hit invaders on the ground all along their path.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton5";
		// Points at button 3 for the Energy Ball; OkButton5 then points at button 2 for the Big
		// Freeze.
		Vector2 screenPos = m_hud.m_commanderButton3.transform.position;
		screenPos.y += m_hud.m_commanderButton3.height / (m_hud.m_uiWorldToPixelScale) / 2.0f;
		m_hud.PointEmphasisArrowAt(screenPos, false);
	}
	
	public virtual void OkButton5() {
		
		m_hud.m_tutorialMessage.SetText("The Big Freeze will stop all invaders in their tracks for several seconds, but can only be used a set number of times.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton6";
		Vector2 screenPos = m_hud.m_commanderButton2.transform.position;
		screenPos.y += m_hud.m_commanderButton2.height / (m_hud.m_uiWorldToPixelScale) / 2.0f;
		m_hud.PointEmphasisArrowAt(screenPos, false);
	}
	
	public virtual void OkButton6() {
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.SetText("After using any ability, it will need some time to recharge.  You can use other abilities while one recharges.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton7";
	}
	
	public virtual void OkButton7() {
		
		m_hud.m_tutorialMessage.SetText("Your view zoomed in on the titan as it came through the portal. You can pinch with your fingers to zoom in and out.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton8";
	}
	
	public virtual void OkButton8() {
		m_hud.m_tutorialMessage.SetText("There is one last advanced concept you need to learn about.\n\nThe next group of invaders will be a Research Wave.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton9";
	}
	
	public virtual void OkButton9() {
		m_hud.m_tutorialMessage.SetText("Defeating all invaders in a Research Wave will grant tech points that can be used to research new tower improvements.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton10";
	}
	
	public virtual void OkButton10() {
		m_hud.m_tutorialMessage.SetText("Research Waves are distinguished by the blue aura around the base of each invader.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton11";
	}
	
	public virtual void OkButton11() {
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// A cap of 5 lets wave index 4 spawn, and its first group size becomes the death limit.
		m_gameControl.m_tutorialWaveLimit = 5;
		// For example, a first group of 10 creeps shows the next message on the tenth death
		// counted after this point, whatever wave the creeps came from.
		m_creepDiedCallback2Limit = m_gameControl.m_spawnWaves[4].m_spawnGroups[0].m_numberOfCreeps;
		m_gameControl.AddCreepDiedCallback(CreepDiedCallback2);
	}
	
	public virtual void CreepDiedCallback2() {
		
		m_creepDiedCallback2Counter++;
		// Again >=, so each later death re-shows the message until OkButton12 removes the
		// callback.
		if (m_creepDiedCallback2Counter >= m_creepDiedCallback2Limit) {
			m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.SetText("All invaders grant some amount of tech points, but Research Waves are the most potent source.");
			m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton12";
		}
	}
	
	public virtual void OkButton12() {
		
		m_gameControl.RemoveCreepDiedCallback(CreepDiedCallback2);
		
		m_hud.m_tutorialMessage.SetText("It is up to you now, Commander. Build and upgrade towers to defeat the incoming waves!");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton13";
	}
	
	public virtual void OkButton13() {
		
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// All flags false, unlike the earlier -10,-10 calls, for free play.
		m_hud.SetTutorialBuildSquare(-10, -10, false, false, false);
		// A cap of 1000 waves is well beyond the counts used elsewhere here.
		m_gameControl.m_tutorialWaveLimit = 1000;
		
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, true);
		
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Comm, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Disruption, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Flame, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Holding, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Mortar, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Reaping, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Rocket, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, true);
		m_hud.m_disablePlayButton = false;
		m_hud.m_disablePauseButton = false;
		m_hud.m_disableFastForwardButton = false;
		m_hud.m_tutorialPauseOverride = false;
		
		m_hud.m_commanderAbilityStatus[0] = true;
		m_hud.m_commanderAbilityStatus[1] = true;
		m_hud.m_commanderAbilityStatus[2] = true;
		// Removed last, so the build callback stays live through the whole tour.
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback0);
	}
	
}

[Serializable]
public class TutorialMessage : MonoBehaviour {

	/// <summary>
	/// Hooked up outside this file; Init points its target at the HUD until the tutorial replaces
	/// it.
	/// </summary>
	public UIButton m_okButton;
	public SpriteText m_message;
	
	private HUD m_hud;
	private UIButton m_thisButton;
	private EZScreenPlacement m_thisScreenPlacement;
	private Vector2 m_centerPosition = Vector2.zero;
	private float m_rightX;
	private float m_leftX;

	public virtual void Awake() {
		m_thisButton = (UIButton) GetComponent(typeof(UIButton));
		// Cached once in Awake because SetPosition uses it on every move.
		m_thisScreenPlacement = (EZScreenPlacement) GetComponent(typeof(EZScreenPlacement));
	}
	
	/// <summary>
	/// The HUD must call this before any Center method, since those read positions computed here;
	/// before that they are zero.
	/// </summary>
	public virtual void Init(HUD hud) {
		m_hud = hud;
		m_okButton.scriptWithMethodToInvoke = hud;
		// maxWidth is divided by the HUD's world-to-pixel scale on each call.
		m_message.maxWidth = m_message.maxWidth / m_hud.m_uiWorldToPixelScale;
		
		float width = Screen.width / 2.0f;
		// Base offset of 160, scaled by resolution class: 96 at 320, 192 at 640, 384 at 1100.
		float off = 160.0f;
		
		ResolutionState res = UIRouter.GetInstance().GetResolutionState();
		
		if (res == ResolutionState.Height320) {
			off = off * 0.6f;
		} else if (res == ResolutionState.Height640) {
			off = off * 1.2f;
		} else if (res == ResolutionState.Height1100) {
			off = off * 2.40f;	
		}
		
		// For example, on a 960x640 screen (640 class, off 192) the center is (288,128), the right
		// X is 528 and the left X is 48.
		m_centerPosition.x = width - off;
		m_centerPosition.y = Screen.height / 2.0f - off;
		m_rightX = width + (width / 2.0f) - off;
		m_leftX = width - (width / 2.0f) - off;
	}
	
	public virtual void SetPosition(Vector2 pos) {
		
		m_thisScreenPlacement.screenPos.x = pos.x;
		// y is negated before it is handed to EZScreenPlacement, so callers pass positive values.
		m_thisScreenPlacement.screenPos.y = -pos.y;
		// The new screenPos has no effect until PositionOnScreen applies it.
		m_thisScreenPlacement.PositionOnScreen();
	}
	
	public virtual void CenterOnScreen() {
		SetPosition(m_centerPosition);
	}
	
	public virtual void CenterOnScreenRight() {
		SetPosition(new Vector2(m_rightX, m_centerPosition.y));
	}
	
	public virtual void CenterOnScreenLeft() {
		SetPosition(new Vector2(m_leftX, m_centerPosition.y));
	}
	
	public virtual void SetText(String text) {
		m_message.Text = text;	
	}
}

[Serializable]
public class TutorialProxy : MonoBehaviour {
	
	public GameObject m_tutorial;
}

/**
 * This class uses the correct orientation mode in order to ensure the proper scene is loaded after autorotation.
 * Note that there will be a flash of the wrong orientation.
 * 
 */
[Serializable]
public class UIRouter : MonoBehaviour {
	
	/// <summary>
	/// Copied into the Screen autorotate settings in Start.
	/// </summary>
	public bool m_landscapeLeft = true;
	public bool m_landscapeRight = true;
	public bool m_portrait = false;
	public bool m_portraitUpsideDown = false;
	
	/// <summary>
	/// Reads as Height480 until Start classifies the screen.
	/// </summary>
	private ResolutionState m_resolutionState = ResolutionState.Height480;
	
	/// <summary>
	/// Set in Awake, so GetInstance returns null before any UIRouter has woken, and the last one to
	/// wake replaces earlier ones.
	/// </summary>
	[NonSerialized]
	private static UIRouter s_uiRouterInstance;
	
	public static UIRouter GetInstance() {
		return s_uiRouterInstance;
	}
	
	public virtual ResolutionState GetResolutionState() {
		return m_resolutionState;
	}
	
	/// <summary>
	/// Scene build indices for each resolution class; any other value returns 0.
	/// </summary>
	public virtual int GetMainMenuIndex() {
		switch(m_resolutionState) {
			case ResolutionState.Height320:
				return 2;
			case ResolutionState.Height480:
				return 22;
			case ResolutionState.Height640:
				return 16;
			case ResolutionState.Height1100:
				return 19;
			default:
				return 0;
		}
	}
	
	public virtual int GetLevelGuiIndex() {
		switch(m_resolutionState) {
			case ResolutionState.Height320:
				return 1;
			case ResolutionState.Height480:
				return 24;
			case ResolutionState.Height640:
				return 18;
			case ResolutionState.Height1100:
				return 21;
			default:
				return 0;
		}
	}
	
	public virtual int GetLoadingScreenIndex() {
		
		switch(m_resolutionState) {
			case ResolutionState.Height320:
				return 15;
			case ResolutionState.Height480:
				return 23;
			case ResolutionState.Height640:
				return 17;
			case ResolutionState.Height1100:
				return 20;
			default:
				return 0;
		}
	}
	

	/*
	 * Attach to all levels.
	 * 
	 */
	public virtual void Awake() {
		
		// Set our instance so we can call methods like GetResolutionState()
		s_uiRouterInstance = this;
		
		// Kept across scene loads so the instance and its resolution state survive the LoadLevel
		// call below.
		DontDestroyOnLoad(gameObject);
	}

	/*
	 * Set up screen orientation before ever showing a scene.
	 */
	public virtual IEnumerator Start () {

		// always load the same orientation first on startup to get the switch
		// going.
			
		Screen.autorotateToLandscapeLeft = m_landscapeLeft;
		Screen.autorotateToLandscapeRight = m_landscapeRight;
		Screen.autorotateToPortrait = m_portrait;
		Screen.autorotateToPortraitUpsideDown = m_portraitUpsideDown;
		// Forces LandscapeLeft for one frame, then hands control to autorotation the next frame.
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		yield return null;
		
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		yield return null;
		
		/* Set resolution state based on height */
		if (Screen.height < 480) {
			m_resolutionState = ResolutionState.Height320;
		} else if (Screen.height < 640) {
			m_resolutionState = ResolutionState.Height480;
		} else if (Screen.height < 1100) {
			m_resolutionState = ResolutionState.Height640;
		} else {
			m_resolutionState = ResolutionState.Height1100;
		}
		
		// Runs only after the two frame waits, so the chosen main menu matches the settled
		// orientation and height.
		Application.LoadLevel(GetMainMenuIndex());
	}
}

/*
 * For performance reasons, it won't be used (the UV animations will be
 * done via the 3D models themselves).
 * 
 */
[Serializable]
public class UVAnimator : MonoBehaviour {

    /// <summary>
    /// Rows and columns must be at least 1, since both are used as divisors in Awake.
    /// </summary>
    public int m_tileRows = 1;
    public int m_tileCols = 1;
    public float m_timePerFrame = 0.25f;
 
    private Material m_material;
    private float m_nextStepTime;
 
    private Vector2[] m_offsets;
    private int m_currentFrame, m_numFrames;
 
    public virtual void Awake() {
        
		m_material = renderer.material;
 
        // For example, a 4x2 sheet gives 8 frames, and each offset is one tile wide.
        m_numFrames = m_tileRows * m_tileCols;
        m_currentFrame = 0;
        m_offsets = new Vector2[m_numFrames];
 
        float oneRow = 1.0f / m_tileRows;
        float oneCol = 1.0f / m_tileCols;
 
        for (int i=0; i < m_tileRows; i++) {
            for (int j=0; j < m_tileCols; j++) {
                // i runs over rows and j over columns, row by row from the top. A 2x2 sheet gives
                // (0,1), (0.5,1), (0,0.5), (0.5,0.5).
                m_offsets[(i*m_tileCols)+j] = new Vector2(j*oneCol, 1-(i*oneRow));
            }
        }
 
        // The first step comes one frame period after Awake.
        m_nextStepTime = Time.time + m_timePerFrame;
    }
 
    public virtual void LateUpdate() {
        // The timer restarts from the current time rather than adding to the old deadline, so at
        // most one frame advances per LateUpdate and a slow frame is never caught up.
        if (Time.time >= m_nextStepTime) {
            m_nextStepTime = Time.time + m_timePerFrame;
            m_currentFrame++;
            // Wraps back to frame 0 after the last tile.
            if(m_currentFrame == m_numFrames) m_currentFrame = 0;
            m_material.mainTextureOffset = m_offsets[m_currentFrame];
        }
    }
}
