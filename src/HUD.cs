using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The in-level interface (object tagged "HUD"): resource, life and wave texts, the play, pause,
/// fast-forward and flight-path buttons, the commander ability buttons, build mode with the tower
/// selector, the selected-tower dialog, and the hooks the tutorials drive.
/// </summary>
[Serializable]
public class HUD : MonoBehaviour
{
	[NonSerialized] public static Color s_enabledColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	[NonSerialized] public static Color s_activatedColor = new Color(0.4f, 1.0f, 0.4f, 1.0f);
	[NonSerialized] public static Color s_disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);

	public GameControl m_gameControlCom;
	public Camera m_uiCamera;
	[HideInInspector] public float m_uiWorldToPixelScale = 1;
	[HideInInspector] public float m_dpiScale = 1;

	public SpriteText m_resourceText;
	public SpriteText m_lifeText;
	public SpriteText m_waveText;
	public UIButton m_playButton;
	public UIButton m_pauseButton;
	public UIButton m_fastForwardButton;
	public UIButton m_flightPathButton;
	public UIButton m_commanderButton1;
	public UIButton m_commanderButton2;
	public UIButton m_commanderButton3;
	public TowerBuildSelector m_towerSelector;
	public TowerSelectedDialog m_towerSelectedDialog;
	public TutorialMessage m_tutorialMessage;
	public WaveIndicator m_waveIndicator;
	public Transform m_emphasisArrow;
	public Transform m_tutorialBuildSquareHighlight;
	public float m_fastForwardTimeScale = 2.0f;

	[HideInInspector] public Vector3 m_buildPos;
	[HideInInspector] public bool m_buildMode;
	[HideInInspector] public bool m_selectingBombTarget;
	[HideInInspector] public bool m_selectingMiniFreezeTarget;
	[HideInInspector] public bool m_flightPathVisible = true;
	/// <summary>
	/// Per commander button (1 to 3): whether the tutorial lets it be used at all.
	/// </summary>
	[HideInInspector] public bool[] m_commanderAbilityStatus = new bool[] { true, true, true };
	/// <summary>
	/// The ability on each commander button: the first chosen one, the big freeze, the second one.
	/// </summary>
	[HideInInspector] public CommanderAbilityType[] m_commanderAbilities = new CommanderAbilityType[3];
	[HideInInspector] public bool m_disablePlayButton;
	[HideInInspector] public bool m_disablePauseButton;
	[HideInInspector] public bool m_disableFastForwardButton;
	[HideInInspector] public bool m_disableFlightPathButton;
	/// <summary>
	/// While set, leaving the app does not pause the game.
	/// </summary>
	[HideInInspector] public bool m_tutorialPauseOverride;
	/// <summary>
	/// Told true when build mode opens and false when it closes.
	/// </summary>
	[HideInInspector] public Action<bool> m_tutorialBuildCallback;
	public Vector3 m_tutorialTowerSelectorTweenPos;

	public virtual void Awake()
	{
		m_dpiScale = DisplayMetrics.DpiScale;
		if (null != m_uiCamera)
			m_uiWorldToPixelScale = Screen.height / (2.0f * m_uiCamera.orthographicSize);
	}

	public virtual void Start()
	{
		if (null == m_gameControlCom)
			m_gameControlCom = GameControl.GetGameControlInstance();
		PersistentData persistentData = PersistentData.GetInstance();
		m_commanderAbilities[0] = (CommanderAbilityType)persistentData.GetCommanderAbilityOne();
		m_commanderAbilities[1] = CommanderAbilityType.TimeFreeze;
		m_commanderAbilities[2] = (CommanderAbilityType)persistentData.GetCommanderAbilityTwo();
		UIButton[] commanderButtons = { m_commanderButton1, m_commanderButton2, m_commanderButton3 };
		for (int i = 0; i < commanderButtons.Length; i++)
		{
			if (null == commanderButtons[i])
				continue;
			commanderButtons[i].scriptWithMethodToInvoke = this;
			commanderButtons[i].methodToInvoke = GetAbilityButtonMethod(m_commanderAbilities[i]);
		}
		m_tutorialMessage.Init(this);
		m_tutorialMessage.gameObject.SetActiveRecursively(false);
		m_towerSelector.ShowHide(false);
		m_towerSelectedDialog.Hide();
		if (null != m_waveIndicator)
			m_waveIndicator.gameObject.SetActiveRecursively(false);
		HideEmphasisArrow();
		if (null != m_tutorialBuildSquareHighlight)
			m_tutorialBuildSquareHighlight.gameObject.SetActiveRecursively(false);
		UpdateTexts();
		UpdateGameStateDependentControls();
	}

	public virtual void Update()
	{
		UpdateTexts();
		UpdateGameStateDependentControls();
	}

	public virtual void UpdateTexts()
	{
		GameControl gc = m_gameControlCom;
		if (null == gc)
			return;
		m_resourceText.Text = "$" + Mathf.FloorToInt(gc.m_availableResources);
		m_lifeText.Text = gc.m_lives.ToString();
		if (GameState.Ended == gc.m_gameState)
			m_waveText.Text = gc.m_levelWon ? "Victory" : "Defeat";
		else
			m_waveText.Text = "Wave " + gc.m_currentWaveIndex + "/" + gc.m_spawnWaves.Length;
	}

	public virtual void AnnounceWave(SpawnWave wave, bool isTrophyWave)
	{
		if (null == m_waveIndicator)
			return;
		m_waveIndicator.StopAllCoroutines();
		m_waveIndicator.gameObject.SetActiveRecursively(true);
		m_waveIndicator.StartCoroutine(m_waveIndicator.AnnounceWave(wave.GetCreepDisplayName(), wave.ContainsBoss(), isTrophyWave));
	}

	// ---------------------------------------------------------------- Game speed

	/// <summary>
	/// Starts the waves the first time; afterwards it returns a paused or fast game to normal speed.
	/// </summary>
	public virtual void PlayButton()
	{
		if (m_disablePlayButton || GameState.Ended == m_gameControlCom.m_gameState)
			return;
		Time.timeScale = 1.0f;
		m_gameControlCom.StartSpawning();
		UpdateGameStateDependentControls();
	}

	public virtual void PauseButton()
	{
		if (m_disablePauseButton)
			return;
		Time.timeScale = 0.0f;
		UpdateGameStateDependentControls();
	}

	public virtual void FastForwardButton()
	{
		if (m_disableFastForwardButton || GameState.Ended == m_gameControlCom.m_gameState)
			return;
		Time.timeScale = m_fastForwardTimeScale;
		m_gameControlCom.StartSpawning();
		UpdateGameStateDependentControls();
	}

	public virtual void OnApplicationPause(bool pause)
	{
		if (pause && !m_tutorialPauseOverride && GameState.Ended != m_gameControlCom.m_gameState)
		{
			Time.timeScale = 0.0f;
			UpdateGameStateDependentControls();
		}
	}

	public virtual void FlightPathButton()
	{
		if (m_disableFlightPathButton)
			return;
		SetFlightPathVisibility(!m_flightPathVisible);
	}

	public virtual void SetFlightPathVisibility(bool visible)
	{
		m_flightPathVisible = visible;
		foreach (MeshRenderer flightPathRenderer in m_gameControlCom.m_spawnManager.m_flightPathMeshRenderers)
			flightPathRenderer.enabled = visible;
		UpdateGameStateDependentControls();
	}

	/// <summary>
	/// Enables each control from its disable flag, the game state and the game speed; the button of
	/// the current speed shows as activated.
	/// </summary>
	public virtual void UpdateGameStateDependentControls()
	{
		GameControl gc = m_gameControlCom;
		bool ended = GameState.Ended == gc.m_gameState;
		bool paused = GameControl.FloatsEqual(Time.timeScale, 0);
		bool fast = Time.timeScale > 1.0f;
		SetButtonState(m_playButton, !m_disablePlayButton && !ended, GameState.Spawning == gc.m_gameState && !paused && !fast);
		SetButtonState(m_pauseButton, !m_disablePauseButton && !ended, paused);
		SetButtonState(m_fastForwardButton, !m_disableFastForwardButton && !ended, fast);
		SetButtonState(m_flightPathButton, !m_disableFlightPathButton, m_flightPathVisible);
		UIButton[] commanderButtons = { m_commanderButton1, m_commanderButton2, m_commanderButton3 };
		for (int i = 0; i < commanderButtons.Length; i++)
		{
			CommanderAbilityType ability = m_commanderAbilities[i];
			bool selecting = (CommanderAbilityType.BombDrop == ability && m_selectingBombTarget)
				|| (CommanderAbilityType.MiniFreeze == ability && m_selectingMiniFreezeTarget);
			SetButtonState(commanderButtons[i], IsAbilityAvailable(ability), selecting);
		}
	}

	public static string GetAbilityButtonMethod(CommanderAbilityType ability)
	{
		switch (ability)
		{
			case CommanderAbilityType.BombDrop: return "BombButton";
			case CommanderAbilityType.EnergyBall: return "EnergyBallButton";
			case CommanderAbilityType.ResourceBonus: return "ResourceBonusButton";
			case CommanderAbilityType.TimeFreeze: return "TimeFreezeButton";
			case CommanderAbilityType.MiniFreeze: return "MiniFreezeButton";
		}
		return "";
	}

	/// <summary>
	/// An ability can be used when a commander button carries it, the tutorial allows that button,
	/// the ability is Ready, no cinematic runs and the level goes on; the big freeze also needs a
	/// freeze left.
	/// </summary>
	public virtual bool IsAbilityAvailable(CommanderAbilityType ability)
	{
		GameControl gc = m_gameControlCom;
		int slot = Array.IndexOf(m_commanderAbilities, ability);
		if (CommanderAbilityType.None == ability || slot < 0 || !m_commanderAbilityStatus[slot])
			return false;
		if (GameState.Ended == gc.m_gameState || gc.m_abilityCinematicInProgress || AbilityState.Ready != gc.GetAbilityState(ability))
			return false;
		return CommanderAbilityType.TimeFreeze != ability || gc.m_timeFreezesLeft > 0;
	}

	private static void SetButtonState(UIButton button, bool enabled, bool activated)
	{
		if (null == button)
			return;
		button.controlIsEnabled = enabled;
		button.SetColor(!enabled ? s_disabledColor : activated ? s_activatedColor : s_enabledColor);
	}

	/// <summary>
	/// Leaves the level for the main menu, which reopens on the section the level list left for it.
	/// </summary>
	public virtual void MainMenuButton()
	{
		Time.timeScale = 1.0f;
		Application.LoadLevel(UIRouter.GetInstance().GetMainMenuIndex());
	}

	// ---------------------------------------------------------------- Commander abilities

	/// <summary>
	/// Toggles bomb targeting; the next tap on the board drops the bomb there.
	/// </summary>
	public virtual void BombButton()
	{
		if (!IsAbilityAvailable(CommanderAbilityType.BombDrop))
			return;
		m_selectingBombTarget = !m_selectingBombTarget;
		m_selectingMiniFreezeTarget = false;
		if (m_selectingBombTarget)
			SetBuildMode(false);
		UpdateGameStateDependentControls();
	}

	/// <summary>
	/// Toggles mini freeze targeting; the next tap on the board freezes the creeps around it.
	/// </summary>
	public virtual void MiniFreezeButton()
	{
		if (!IsAbilityAvailable(CommanderAbilityType.MiniFreeze))
			return;
		m_selectingMiniFreezeTarget = !m_selectingMiniFreezeTarget;
		m_selectingBombTarget = false;
		if (m_selectingMiniFreezeTarget)
			SetBuildMode(false);
		UpdateGameStateDependentControls();
	}

	public virtual void TimeFreezeButton()
	{
		if (IsAbilityAvailable(CommanderAbilityType.TimeFreeze))
			m_gameControlCom.CommanderTimeFreeze();
	}

	public virtual void EnergyBallButton()
	{
		if (IsAbilityAvailable(CommanderAbilityType.EnergyBall))
			m_gameControlCom.CommanderEnergyBall();
	}

	public virtual void ResourceBonusButton()
	{
		if (IsAbilityAvailable(CommanderAbilityType.ResourceBonus))
			m_gameControlCom.CommanderResourceBonus();
	}

	// ---------------------------------------------------------------- Building

	public virtual void SetBuildPos(Vector3 position)
	{
		m_buildPos = position;
	}

	/// <summary>
	/// Opening shows the tower selector; closing hides it and the selection indicator. The tutorial
	/// hook hears each change.
	/// </summary>
	public virtual void SetBuildMode(bool enabled)
	{
		if (enabled)
		{
			m_gameControlCom.SetSelectedTower(null);
			m_buildMode = true;
			m_towerSelector.ShowHide(true);
			if (null != m_tutorialBuildCallback)
				m_tutorialBuildCallback(true);
		}
		else
		{
			bool wasOpen = m_buildMode;
			m_buildMode = false;
			m_towerSelector.ShowHide(false);
			m_gameControlCom.HideSelectionIndicator();
			if (wasOpen)
			{
				StartCoroutine(m_gameControlCom.SetBuilding(false));
				if (null != m_tutorialBuildCallback)
					m_tutorialBuildCallback(false);
			}
		}
	}

	/// <summary>
	/// Charges the tower's cost and puts it on the build square; the build-completed callbacks run
	/// (through the tower joining the pathing) before build mode reports closing.
	/// </summary>
	public virtual void BuildButton(Tower towerPrefab)
	{
		if (!m_buildMode)
			return;
		float cost = towerPrefab.GetResourceCost();
		if (cost > m_gameControlCom.m_availableResources)
			return;
		m_gameControlCom.AddResources(-cost);
		Tower tower = (Tower)Instantiate(towerPrefab, m_buildPos, towerPrefab.transform.rotation);
		tower.Initialize((int)cost, 0);
		if (null != tower.m_buildSoundPrefab)
			tower.PlayBuildSound(m_buildPos);
		tower.AddToPathing();
		SetBuildMode(false);
	}

	// ---------------------------------------------------------------- Tutorial hooks

	/// <summary>
	/// Limits building to square (x, z) while restrict is set; (-10, -10) is off the board, so no
	/// square can be built on. The highlight marks the square, and the arrow points at it.
	/// </summary>
	public virtual void SetTutorialBuildSquare(int x, int z, bool restrict, bool showHighlight, bool pointArrow)
	{
		GameControl gc = m_gameControlCom;
		gc.m_tutorialBuildSquareActive = restrict;
		gc.m_tutorialBuildSquareX = x;
		gc.m_tutorialBuildSquareZ = z;
		bool onBoard = x >= 0 && z >= 0 && null != gc.m_grid && x < gc.m_gridSize.x && z < gc.m_gridSize.y;
		if (null != m_tutorialBuildSquareHighlight)
		{
			m_tutorialBuildSquareHighlight.gameObject.SetActiveRecursively(showHighlight && onBoard);
			if (onBoard)
				m_tutorialBuildSquareHighlight.position = gc.m_grid[x, z].m_position;
		}
		if (pointArrow && onBoard && null != m_uiCamera && null != Camera.main)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(gc.m_grid[x, z].m_position);
			PointEmphasisArrowAt(m_uiCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)), true);
		}
	}

	/// <summary>
	/// Shows the arrow at a point in UI space, pointing down at it or up from below.
	/// </summary>
	public virtual void PointEmphasisArrowAt(Vector2 position, bool pointDown)
	{
		if (null == m_emphasisArrow)
			return;
		m_emphasisArrow.gameObject.SetActiveRecursively(true);
		m_emphasisArrow.position = new Vector3(position.x, position.y, m_emphasisArrow.position.z);
		m_emphasisArrow.localEulerAngles = new Vector3(0, 0, pointDown ? 0 : 180);
	}

	public virtual void HideEmphasisArrow()
	{
		if (null != m_emphasisArrow)
			m_emphasisArrow.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Moves the main camera to the target over a second of real time, so it also runs while the
	/// game is paused.
	/// </summary>
	public virtual IEnumerator TweenCameraToSelectedPosition(Vector3 target)
	{
		Transform cameraTransform = m_gameControlCom.m_cameraControl.transform;
		Vector3 start = cameraTransform.position;
		float startTime = Time.realtimeSinceStartup;
		float t = 0;
		while (t < 1)
		{
			t = Mathf.Clamp01(Time.realtimeSinceStartup - startTime);
			cameraTransform.position = Vector3.Lerp(start, target, t);
			yield return null;
		}
		m_gameControlCom.m_cameraControl.ConstrainCameraPositionToLimits();
	}
}
