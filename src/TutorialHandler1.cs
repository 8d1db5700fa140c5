/*
 * Runs a scripted, step-by-step tutorial on top of the HUD and GameControl. Start locks most HUD
 * controls, leaves only the Gun tower buildable, waits out any ability cinematic, then shows the
 * first message. Each later step is entered either when the tutorial OK button calls the method
 * whose name is stored in methodToInvoke, or when a callback registered with GameControl or the
 * HUD fires (life lost, creep died, build completed, tower selected or unselected, upgrade
 * completed). A step usually unregisters the previous step's callback, sets up the next highlight
 * or tower set, and raises m_tutorialWaveLimit in stages (1, 2, 3, 4, 5). OkButton20 ends the
 * script by lifting the limit to 1000 and restoring the controls.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TutorialHandler1 : MonoBehaviour
{
	/// <summary>
	/// Filled at runtime in Start from the object tagged "HUD", so it is hidden in the Inspector.
	/// </summary>
	[HideInInspector]
	public HUD m_hud;

	[HideInInspector]
	public GameControl m_gameControl;

	/// <summary>
	/// The Gun tower's build button, looked up in GunCategoryCallback0. It stays null until that
	/// method finds a Gun entry, and the info-dialog callbacks and TowerBuildCallback0 dereference
	/// it.
	/// </summary>
	private TowerBuildButton m_emphasizedButton;

	/// <summary>
	/// Becomes true once the player has held and released the Gun tower's info dialog. When
	/// GunCategoryCallback0 runs again, it then asks for a tap to build instead of a hold.
	/// </summary>
	private bool m_towerInfoDialogShown;

	/// <summary>
	/// Counts towers built in the two-gun step. OkButton11 resets it to 0, and TowerBuildCallback3
	/// moves on when it reaches 2.
	/// </summary>
	private int m_towerBuildCallback3Guns;

	/// <summary>
	/// Counts creep deaths after OkButton12 resets it. The wave step ends at 10.
	/// </summary>
	private int m_creepDiedCallback1Deaths;

	/// <summary>
	/// Stage of the upgrade lesson: 0 shows the selling text, 1 shows the range-indicator hold, and
	/// 2 or more enables upgrading. It is reset on each CreepDiedCallback2 and advanced by
	/// OkButton16a and RangeIndicatorClearedCallback0.
	/// </summary>
	private int m_towerSelect0Actions;

	public TutorialHandler1()
	{
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so setup happens at once and the first
	/// message waits for the loop below.
	/// </summary>
	public virtual IEnumerator Start()
	{
		m_hud = (HUD)GameObject.FindWithTag("HUD").GetComponent(typeof(HUD));
		m_gameControl = GameControl.GetGameControlInstance();
		// These controls stay off until later steps turn them back on: play in OkButton1, flight
		// path in OkButton14, and the rest in OkButton20.
		m_hud.SetFlightPathVisibility(false);
		m_hud.m_disableFlightPathButton = true;
		m_hud.m_disablePlayButton = true;
		m_hud.m_disablePauseButton = true;
		m_hud.m_disableFastForwardButton = true;
		m_hud.m_tutorialPauseOverride = true;
		// Exactly three commander ability slots are cleared. The bound is fixed and does not come
		// from the array length.
		for (int i = 0; i < 3; i++)
		{
			m_hud.m_commanderAbilityStatus[i] = false;
		}
		// At first only the Guns category and the Gun tower are offered. Later steps swap
		// categories and towers one at a time, and OkButton20 re-enables most of them.
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Comm, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Disruption, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Flame, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Holding, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Mortar, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Reaping, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Rocket, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, false);
		// This (-10, -10) call is repeated after each completed build step. OkButton20 makes the
		// same call with the first flag false.
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
		// Sets every trophy wave index to -1 for this level.
		for (int i = 0; i < m_gameControl.m_trophyWaveIndices.Length; i++)
		{
			m_gameControl.m_trophyWaveIndices[i] = -1;
		}
		// Yields one frame at a time while an ability cinematic runs, so the welcome message does
		// not appear during it.
		while (m_gameControl.m_abilityCinematicInProgress)
		{
			yield return null;
		}
		m_hud.m_tutorialMessage.SetText("Welcome, Commander.\n\nWe need to get you up to speed with our new defense system right away.");
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.CenterOnScreen();
		// The OK button invokes a method by its string name on this script. Renaming any OkButton
		// method means updating the matching string.
		m_hud.m_tutorialMessage.m_okButton.scriptWithMethodToInvoke = this;
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton0";
	}

	public virtual void OkButton0()
	{
		m_hud.m_tutorialMessage.SetText("We have picked strategic locations to attempt to halt the forward progress of the invaders.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton1";
	}

	public virtual void OkButton1()
	{
		m_hud.m_tutorialMessage.SetText("The invaders will always march along the indicated path to the exit.\n\nPress the play button, then watch the invader...");
		// The OK button is hidden, so the only way forward is pressing play.
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		// The arrow is placed in screen space: the play button's position is converted to pixels
		// and lifted by a resolution-scaled offset. For example, Height640 gives 40 × 1.2 = 48
		// pixels. Any unlisted resolution keeps the plain 40.
		Vector3 arrowPosition = m_hud.m_playButton.transform.position;
		arrowPosition = m_hud.m_uiCamera.WorldToScreenPoint(arrowPosition);
		float arrowOffset = 40f;
		ResolutionState resolutionState = UIRouter.GetInstance().GetResolutionState();
		if (resolutionState == ResolutionState.Height320)
		{
			arrowOffset *= 0.6f;
		}
		else if (resolutionState == ResolutionState.Height640)
		{
			arrowOffset *= 1.2f;
		}
		else if (resolutionState == ResolutionState.Height1100)
		{
			arrowOffset *= 2.4f;
		}
		arrowPosition.y = arrowPosition.y + arrowOffset;
		// The raised screen point is converted back to world space for the arrow, keeping the
		// depth that WorldToScreenPoint returned.
		m_hud.PointEmphasisArrowAt(m_hud.m_uiCamera.ScreenToWorldPoint(arrowPosition), false);
		// The play button is redirected here so the tutorial sees the first press. PlayButton0
		// forwards the press to the HUD and restores the normal binding.
		m_hud.m_playButton.scriptWithMethodToInvoke = this;
		m_hud.m_playButton.methodToInvoke = "PlayButton0";
		m_hud.m_disablePlayButton = false;
		// Lets the first wave through, and registers the step that reacts when an invader reaches
		// the exit.
		m_gameControl.m_tutorialWaveLimit = 1;
		m_gameControl.AddLifeLostCallback(LifeLostCallback0);
	}

	public virtual void PlayButton0()
	{
		m_hud.PlayButton();
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// Hands the play button back to HUD.PlayButton, so later presses skip the tutorial.
		m_hud.m_playButton.scriptWithMethodToInvoke = m_hud;
		m_hud.m_playButton.methodToInvoke = "PlayButton";
	}

	/// <summary>
	/// Stays registered until OkButton3 removes it, so every life lost before then re-shows this
	/// same message and OK target.
	/// </summary>
	public virtual void LifeLostCallback0()
	{
		m_hud.PointEmphasisArrowAt(m_hud.m_lifeText.transform.position, true);
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.SetText("When invaders reach the exit, you will lose life.\n\nIf your life total reaches zero, you will fail the mission.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton3";
	}

	public virtual void OkButton3()
	{
		// Unregistered here, so further life losses during the build lessons no longer reopen this
		// message.
		m_gameControl.RemoveLifeLostCallback(LifeLostCallback0);
		m_hud.m_tutorialMessage.CenterOnScreenRight();
		m_hud.m_tutorialMessage.SetText("You need to build a tower to bolster our defenses.  Building a tower costs resources.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.PointEmphasisArrowAt(m_hud.m_resourceText.transform.position, true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton4";
	}

	public virtual void OkButton4()
	{
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.SetText("Resources are earned by defeating invaders, but you always start with enough to build a basic defense.\n\nTap the highlighted square to place a tower there.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		// Highlights square (2, 5) and registers BuildCallback0, which the HUD calls with a flag
		// as the build UI for that square changes.
		m_hud.SetTutorialBuildSquare(2, 5, true, true, true);
		m_hud.m_tutorialBuildCallback = BuildCallback0;
	}

	/// <summary>
	/// With true, it points at the Gun category and starts listening for the build to finish. With
	/// false, it reverts to the tap-the-square prompt and stops listening. Opening and cancelling
	/// can alternate any number of times.
	/// </summary>
	public virtual void BuildCallback0(bool buildEnabled)
	{
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		if (buildEnabled)
		{
			m_hud.m_tutorialMessage.SetText("You can tap outside the circle or the back button to cancel the build process.\n\nTap the Gun category to select it.");
			// The offset is in pixels and is scaled by resolution, then divided by
			// m_uiWorldToPixelScale to get world units. For example, Height320 gives (90, 5) × 0.6
			// = (54, 3) pixels, moved left and down from the selector's tween position.
			Vector3 arrowPosition = m_hud.m_tutorialTowerSelectorTweenPos;
			Vector2 arrowOffset = new Vector2(90f, 5f);
			ResolutionState resolutionState = UIRouter.GetInstance().GetResolutionState();
			if (resolutionState == ResolutionState.Height320)
			{
				arrowOffset *= 0.6f;
			}
			else if (resolutionState == ResolutionState.Height640)
			{
				arrowOffset *= 1.2f;
			}
			else if (resolutionState == ResolutionState.Height1100)
			{
				arrowOffset *= 2.4f;
			}
			arrowPosition.x = arrowPosition.x - arrowOffset.x / m_hud.m_uiWorldToPixelScale;
			arrowPosition.y = arrowPosition.y - arrowOffset.y / m_hud.m_uiWorldToPixelScale;
			m_hud.PointEmphasisArrowAt(arrowPosition, true);
			// Category index 1 is the one this step treats as the Gun category, and
			// GunCategoryCallback0 reads from the same index.
			m_hud.m_towerSelector.m_towerCategories[1].m_tutorialCallback = GunCategoryCallback0;
			m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback0);
		}
		else
		{
			m_hud.HideEmphasisArrow();
			m_hud.m_tutorialMessage.SetText("Tap the highlighted square to place a tower there.");
			m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback0);
		}
	}

	public virtual void GunCategoryCallback0()
	{
		// Cleared at once so the category hook fires only once per registration.
		// TowerInfoDialogClearedCallback0 re-enters this method directly instead.
		m_hud.m_towerSelector.m_towerCategories[1].m_tutorialCallback = null;
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		TowerButtonType[] towerButtonTypes = m_hud.m_towerSelector.m_towerCategories[1].m_towerButtonTypes;
		// Searches the category's buttons for the Gun entry. If none matches, m_emphasizedButton
		// keeps its earlier value.
		for (int i = 0; i < towerButtonTypes.Length; i++)
		{
			if (towerButtonTypes[i].m_type == TowerType.Gun)
			{
				m_emphasizedButton = (TowerBuildButton)towerButtonTypes[i].m_button.GetComponent(typeof(TowerBuildButton));
				break;
			}
		}
		m_hud.PointEmphasisArrowAt(m_emphasizedButton.m_nameLabel.transform.position, true);
		if (m_towerInfoDialogShown)
		{
			m_hud.m_tutorialMessage.SetText("Tap the Gun tower to build it.");
			m_emphasizedButton.m_ignoreTap = false;
		}
		else
		{
			m_hud.m_tutorialMessage.SetText("You can press and hold your finger on any tower to view more info about it.\n\nHold your finger on the Gun tower.");
			// Taps are ignored until the info dialog has been viewed, which forces the hold step
			// before building.
			m_emphasizedButton.m_ignoreTap = true;
		}
		m_emphasizedButton.m_tutorialInfoDialogCallback = TowerInfoDialogCallback0;
	}

	public virtual void TowerInfoDialogCallback0()
	{
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		m_emphasizedButton.m_tutorialInfoDialogCallback = null;
		// Once the dialog opens, the method swaps to waiting for it to close.
		// TowerInfoDialogClearedCallback0 then re-enables taps.
		m_emphasizedButton.m_tutorialClearInfoDialogCallback = TowerInfoDialogClearedCallback0;
	}

	public virtual void TowerInfoDialogClearedCallback0()
	{
		m_emphasizedButton.m_ignoreTap = false;
		m_emphasizedButton.m_tutorialClearInfoDialogCallback = null;
		m_towerInfoDialogShown = true;
		// Re-runs the category step with m_towerInfoDialogShown now true, which shows the "tap to
		// build" prompt. It also registers the info-dialog callback again, and TowerBuildCallback0
		// clears it.
		GunCategoryCallback0();
	}

	public virtual void TowerBuildCallback0()
	{
		m_emphasizedButton.m_tutorialInfoDialogCallback = null;
		m_hud.m_tutorialMessage.SetText("Notice that the path changed to move around the tower.\n\nEnemies will always take the shortest path to the exit.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton5";
		m_hud.HideEmphasisArrow();
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
		// Clearing the build callback stops later cancel events from reaching BuildCallback0. The
		// build-completed callback itself is removed in OkButton5.
		m_hud.m_tutorialBuildCallback = null;
	}

	public virtual void OkButton5()
	{
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback0);
		m_hud.m_tutorialMessage.SetText("Press OK and we will send out another enemy to test your defenses.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton6";
	}

	public virtual void OkButton6()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		m_gameControl.AddCreepDiedCallback(CreepDiedCallback0);
		// Raises the wave limit to 2 to send one more enemy. CreepDiedCallback0 reports the first
		// kill.
		m_gameControl.m_tutorialWaveLimit = 2;
	}

	public virtual void CreepDiedCallback0()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton7";
		m_hud.m_tutorialMessage.SetText("Excellent!\n\nNow we need to build more defenses to withstand larger numbers of invaders.");
	}

	public virtual void OkButton7()
	{
		m_hud.m_tutorialMessage.SetText("You want to guide invaders to take the longest path possible.\n\nRemember this - it is very important for victory!");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton8";
		// Until this removal, every further creep death repeats CreepDiedCallback0's message.
		m_gameControl.RemoveCreepDiedCallback(CreepDiedCallback0);
	}

	public virtual void OkButton8()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		m_hud.m_tutorialMessage.SetText("Build a Disruption tower at the highlighted square.\n\nThis will slow down all enemies within its range.");
		// Highlights square (2, 4) and offers only the Disruption tower from the Utility category.
		m_hud.SetTutorialBuildSquare(2, 4, true, true, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Disruption, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, false);
		m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback1);
	}

	/// <summary>
	/// Stays registered until OkButton10 removes it, so a second build before then repeats this
	/// message.
	/// </summary>
	public virtual void TowerBuildCallback1()
	{
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
		m_hud.m_tutorialMessage.SetText("Now you need to close off the top of the path.\n\nBuilding another Disruption tower nearby would be a waste.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton9";
	}

	public virtual void OkButton9()
	{
		m_hud.m_tutorialMessage.SetText("If an invader is hit by multiple Disruption towers, it will not be slowed any more than if it was hit by one.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton10";
	}

	public virtual void OkButton10()
	{
		m_hud.m_tutorialMessage.SetText("Instead, build a Flame tower.\n\nFlame towers do little immediate damage, but burn enemies for a long time and are good against groups.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		// Highlights square (1, 6). Only Flame in Artillery is offered, and the build callback
		// moves on to TowerBuildCallback2.
		m_hud.SetTutorialBuildSquare(1, 6, true, true, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Flame, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Disruption, false);
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback1);
		m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback2);
	}

	public virtual void TowerBuildCallback2()
	{
		m_hud.m_tutorialMessage.SetText("You need to close off part of the path near the exit in order to make the invaders loop back towards your towers.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton11";
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
	}

	public virtual void OkButton11()
	{
		m_hud.m_tutorialMessage.CenterOnScreenLeft();
		m_hud.m_tutorialMessage.SetText("Build a Gun tower here to block off one of the squares...");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		// Highlights square (8, 3), the first of two gun squares. This call and the (7, 4) call
		// pass false as the last flag, unlike the other build highlights.
		m_hud.SetTutorialBuildSquare(8, 3, true, true, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, false);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Flame, false);
		m_towerBuildCallback3Guns = 0;
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback2);
		m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback3);
	}

	public virtual void TowerBuildCallback3()
	{
		// Trace: the first build makes the count 1 and moves the highlight to (7, 4). The second
		// makes it 2 and shows OK. Any build after that also takes the else branch.
		m_towerBuildCallback3Guns++;
		if (m_towerBuildCallback3Guns < 2)
		{
			m_hud.m_tutorialMessage.SetText("...and another here to block off the other square.");
			m_hud.SetTutorialBuildSquare(7, 4, true, true, false);
		}
		else
		{
			m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
			m_hud.m_tutorialMessage.SetText("Good.  Press OK to test your defenses.");
			m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton12";
		}
	}

	public virtual void OkButton12()
	{
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback3);
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// Lets a third wave run and counts its deaths from zero.
		m_gameControl.m_tutorialWaveLimit = 3;
		m_creepDiedCallback1Deaths = 0;
		m_gameControl.AddCreepDiedCallback(CreepDiedCallback1);
	}

	public virtual void CreepDiedCallback1()
	{
		m_creepDiedCallback1Deaths++;
		// At the tenth death the message and OK button appear. Each later death, until OkButton13
		// unregisters this, re-shows the same message.
		if (m_creepDiedCallback1Deaths >= 10)
		{
			m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.CenterOnScreen();
			m_hud.m_tutorialMessage.SetText("Excellent.  Press OK to send in another wave.");
			m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton13";
		}
	}

	public virtual void OkButton13()
	{
		m_gameControl.RemoveCreepDiedCallback(CreepDiedCallback1);
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// Opens the fourth wave. LifeLostCallback1 fires when an invader gets through.
		m_gameControl.m_tutorialWaveLimit = 4;
		m_gameControl.AddLifeLostCallback(LifeLostCallback1);
	}

	public virtual void LifeLostCallback1()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.SetText("The last invader flew over your defenses.\n\nYou will need a tower that can hit flying invaders.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton14";
	}

	public virtual void OkButton14()
	{
		m_gameControl.RemoveLifeLostCallback(LifeLostCallback1);
		m_hud.m_tutorialMessage.SetText("You can see where flying invaders will go by turning on the flight path indicator.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		m_hud.PointEmphasisArrowAt(m_hud.m_flightPathButton.transform.position, false);
		// After the flight-path button is enabled, the HUD refreshes its controls. The button is
		// then redirected here in the same way the play button was.
		m_hud.m_disableFlightPathButton = false;
		m_hud.UpdateGameStateDependentControls();
		m_hud.m_flightPathButton.scriptWithMethodToInvoke = this;
		m_hud.m_flightPathButton.methodToInvoke = "FlightPathButtonCallback0";
	}

	public virtual void FlightPathButtonCallback0()
	{
		// Forwards the press to the HUD, then gives the button back to HUD.FlightPathButton so
		// later toggles skip the tutorial.
		m_hud.FlightPathButton();
		m_hud.m_flightPathButton.scriptWithMethodToInvoke = m_hud;
		m_hud.m_flightPathButton.methodToInvoke = "FlightPathButton";
		m_hud.m_tutorialMessage.CenterOnScreenRight();
		m_hud.m_tutorialMessage.SetText("Build a Skywatch tower here.\n\nSkywatch towers can only hit flying invaders, but are very powerful.");
		m_hud.HideEmphasisArrow();
		// Highlights square (3, 7) and offers the Skywatch tower in place of the Gun.
		m_hud.SetTutorialBuildSquare(3, 7, true, true, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, true);
		m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback4);
	}

	public virtual void TowerBuildCallback4()
	{
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
		m_hud.m_tutorialMessage.SetText("Press OK to test your defenses again.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton15";
	}

	public virtual void OkButton15()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback4);
		// Opens the fifth wave. The first creep death starts the upgrade lesson.
		m_gameControl.m_tutorialWaveLimit = 5;
		m_gameControl.AddCreepDiedCallback(CreepDiedCallback2);
	}

	public virtual void CreepDiedCallback2()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.SetText("Excellent!\n\nNow you should upgrade a tower.  Upgrading towers increases their power and range.");
		m_hud.m_tutorialMessage.CenterOnScreen();
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton16";
		// Runs on every death until OkButton16 unregisters it, so the lesson stage returns to 0
		// each time.
		m_towerSelect0Actions = 0;
	}

	public virtual void OkButton16()
	{
		m_gameControl.RemoveCreepDiedCallback(CreepDiedCallback2);
		m_hud.m_tutorialMessage.SetText("Select the Skywatch tower.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		m_hud.m_tutorialMessage.CenterOnScreenRight();
		// Highlights the Skywatch square again. Selling and upgrading are blocked so the dialog
		// follows the staged script in TowerSelectedCallback0.
		m_hud.SetTutorialBuildSquare(3, 7, true, true, true);
		m_hud.m_towerSelectedDialog.m_disableSale = true;
		m_hud.m_towerSelectedDialog.m_disableUpgrade = true;
		m_gameControl.AddTowerSelectedCallback(TowerSelectedCallback0);
		m_gameControl.AddTowerUnselectedCallback(TowerUnselectedCallback0);
	}

	/// <summary>
	/// Selecting the tower and the two advancing callbacks all run this method, which shows
	/// whichever stage m_towerSelect0Actions holds. Example: OK in stage 0 moves to 1. Releasing
	/// the range hold moves to 2, which enables upgrading and listens for the upgrade to finish.
	/// </summary>
	public virtual void TowerSelectedCallback0()
	{
		if (m_towerSelect0Actions == 0)
		{
			m_hud.m_tutorialMessage.SetText("If you decide you no longer need a tower, you can sell it for part of what you have spent on it.");
			m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
			m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton16a";
		}
		else if (m_towerSelect0Actions == 1)
		{
			m_hud.m_tutorialMessage.SetText("To view the range of a tower without the info dialog obscuring it, press and hold your finger on the tower.");
			m_hud.PointEmphasisArrowAt(m_hud.m_towerSelectedDialog.transform.position, true);
			m_hud.m_towerSelectedDialog.m_rangeIndicatorHeldCallback = RangeIndicatorHeldCallback0;
			m_hud.m_towerSelectedDialog.m_rangeIndicatorClearedCallback = RangeIndicatorClearedCallback0;
			m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		}
		else
		{
			// From stage 2 on, the range callbacks are cleared so that holding no longer advances
			// the counter.
			m_hud.m_towerSelectedDialog.m_rangeIndicatorHeldCallback = null;
			m_hud.m_towerSelectedDialog.m_rangeIndicatorClearedCallback = null;
			m_hud.m_towerSelectedDialog.m_disableUpgrade = false;
			m_hud.m_tutorialMessage.SetText("Tap to upgrade this tower for the listed cost.");
			m_hud.PointEmphasisArrowAt(m_hud.m_towerSelectedDialog.m_upgradeLabelHolder.transform.position, true);
			m_gameControl.AddTowerUpgradeCompletedCallback(TowerUpgradeCallback0);
		}
	}

	public virtual void RangeIndicatorHeldCallback0()
	{
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.SetText("Tap anywhere on the screen to return to the previous dialog.");
	}

	public virtual void RangeIndicatorClearedCallback0()
	{
		// Advances from the range stage to the upgrade stage and redraws it at once.
		m_towerSelect0Actions++;
		TowerSelectedCallback0();
	}

	public virtual void OkButton16a()
	{
		m_towerSelect0Actions++;
		TowerSelectedCallback0();
	}

	/// <summary>
	/// The counter is not reset here, so reselecting the tower resumes the lesson at the same
	/// stage. The upgrade callback is removed, and reselecting in stage 2 adds it again.
	/// </summary>
	public virtual void TowerUnselectedCallback0()
	{
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.SetText("Select the Skywatch tower.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		m_gameControl.RemoveTowerUpgradeCompletedCallback(TowerUpgradeCallback0);
	}

	public virtual void TowerUpgradeCallback0()
	{
		// The upgrade finished, so the select and unselect hooks are dropped. Selling is allowed
		// again, and upgrading was already enabled in stage 2.
		m_gameControl.RemoveTowerSelectedCallback(TowerSelectedCallback0);
		m_gameControl.RemoveTowerUnselectedCallback(TowerUnselectedCallback0);
		m_hud.HideEmphasisArrow();
		m_hud.m_towerSelectedDialog.m_disableSale = false;
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
		m_hud.m_tutorialMessage.CenterOnScreen();
		m_hud.m_tutorialMessage.SetText("Finally, add a Mortar tower.  Mortar towers hit multiple ground invaders at a time.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton17";
	}

	public virtual void OkButton17()
	{
		m_hud.m_tutorialMessage.CenterOnScreenRight();
		m_hud.m_tutorialMessage.SetText("Invaders are not hurt as much by Flame towers if already on fire, so Mortar towers are a good option close to Flame towers.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(false);
		// The upgrade callback is removed only here, after OK, so another upgrade before then
		// repeats TowerUpgradeCallback0.
		m_gameControl.RemoveTowerUpgradeCompletedCallback(TowerUpgradeCallback0);
		// Highlights square (4, 2). Only Mortar in Artillery is offered, and Guns is switched off.
		m_hud.SetTutorialBuildSquare(4, 2, true, true, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, false);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Mortar, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, false);
		m_gameControl.AddTowerBuildCompletedCallback(TowerBuildCallback5);
	}

	public virtual void TowerBuildCallback5()
	{
		m_hud.SetTutorialBuildSquare(-10, -10, true, false, false);
		m_hud.m_tutorialMessage.CenterOnScreen();
		m_hud.m_tutorialMessage.SetText("Invaders will continue spawning from the portal until all waves are finished.");
		m_hud.m_tutorialMessage.m_okButton.gameObject.SetActiveRecursively(true);
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton18";
		m_hud.PointEmphasisArrowAt(m_hud.m_waveText.transform.position, true);
	}

	public virtual void OkButton18()
	{
		// The Mortar build listener is kept until this OK, so an extra build before then re-shows
		// the wave message.
		m_gameControl.RemoveTowerBuildCompletedCallback(TowerBuildCallback5);
		m_hud.HideEmphasisArrow();
		m_hud.m_tutorialMessage.SetText("You can build and upgrade your towers at any time, even when invaders are spawning.");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton19";
	}

	public virtual void OkButton19()
	{
		m_hud.m_tutorialMessage.SetText("You are in charge now. Build and upgrade towers to repel the incoming waves!");
		m_hud.m_tutorialMessage.m_okButton.methodToInvoke = "OkButton20";
	}

	public virtual void OkButton20()
	{
		m_hud.m_tutorialMessage.gameObject.SetActiveRecursively(false);
		// Ends the tutorial. The wave limit becomes 1000, and the build highlight is cleared with
		// its first flag false. The HUD buttons and pause override are released. Comm, Holding,
		// Reaping and Rocket are not re-enabled here, so they stay off as Start left them.
		m_hud.SetTutorialBuildSquare(-10, -10, false, false, false);
		m_gameControl.m_tutorialWaveLimit = 1000;
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Artillery, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Utility, true);
		m_hud.m_towerSelector.SetTowerCategoryAvailable(TowerCategory.Guns, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Disruption, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Flame, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Gun, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Mortar, true);
		m_hud.m_towerSelector.SetTowerAvailable(TowerType.Skywatch, true);
		m_hud.m_disablePlayButton = false;
		m_hud.m_disablePauseButton = false;
		m_hud.m_disableFastForwardButton = false;
		m_hud.m_tutorialPauseOverride = false;
	}

	public virtual void Main()
	{
	}
}
