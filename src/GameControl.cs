using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level controller: owns the placement grid, the waves, the player's resources, life and
/// score, the towers on the board and the commander abilities, and tells the HUD and the
/// tutorials what happens through its callback registries.
/// </summary>
[Serializable]
public class GameControl : MonoBehaviour
{
	/// <summary>
	/// Grid dimensions in whole squares: x columns, y rows along z.
	/// </summary>
	[Serializable]
	public struct GridDimensions
	{
		public int x;
		public int y;
		public GridDimensions(int columns, int rows) { x = columns; y = rows; }
	}

	// Creep collider layers. They stay clear of the path obstacle layer (10), the ground layer that
	// taps are cast against (13) and the grid collider layer (18).
	[NonSerialized] public static int _layerCreepCollidersGround = 8;
	[NonSerialized] public static int _layerCreepCollidersAir = 9;
	[NonSerialized] public static int _layerCreepBossCollidersGround = 11;
	[NonSerialized] public static int _layerCreepBossCollidersAir = 12;
	[NonSerialized] public static int _layerCreepCollidersDead = 14;
	// Bosses are on both their altitude mask and the boss mask; the dead layer is on none.
	[NonSerialized] public static int _maskCreepCollidersGround = (1 << _layerCreepCollidersGround) | (1 << _layerCreepBossCollidersGround);
	[NonSerialized] public static int _maskCreepCollidersAir = (1 << _layerCreepCollidersAir) | (1 << _layerCreepBossCollidersAir);
	[NonSerialized] public static int _maskCreepCollidersBoth = _maskCreepCollidersGround | _maskCreepCollidersAir;
	[NonSerialized] public static int _maskCreepCollidersBoss = (1 << _layerCreepBossCollidersGround) | (1 << _layerCreepBossCollidersAir);

	[NonSerialized] public static Color s_damageOverTimeColor = new Color(1.0f, 0.5f, 0.25f, 1.0f);

	[NonSerialized] private static GameControl s_instance;

	// Scene links
	public HUD m_hud;
	public SpawnManager m_spawnManager;
	public GridManager m_gridManager;
	public PointBuildControl m_pointBuildControl;
	public AudioManager m_audioManager;
	public CameraControl m_cameraControl;
	public GameObject m_towerAttackAudioInstances;
	public Transform m_selectionIndicator;
	public Color m_validSelectionColor = Color.green;
	public Color m_invalidSelectionColor = Color.red;
	public Material m_towerRangeIndicatorMaterial;
	public Color m_towerRangeIndicatorColor = Color.white;
	public float m_towerRangeIndicatorLineWidth = 2.0f;

	// Grid
	public GridDimensions m_gridSize = new GridDimensions(10, 10);
	public int m_gridSquareSize = 2;
	[HideInInspector] public GridSquare[,] m_grid;
	[HideInInspector] public int m_gridOffsetX;
	[HideInInspector] public int m_gridOffsetZ;
	[HideInInspector] public Vector3 m_gridCenter;

	// Player
	public float m_startingResources = 100;
	[HideInInspector] public float m_availableResources;
	[HideInInspector] public int m_lives;
	[HideInInspector] public float m_score;
	[HideInInspector] public float m_techPointsEarned;
	/// <summary>Granted when every creep of a research (trophy) wave is defeated.</summary>
	public float m_trophyWaveBonusTechPoints = 50;
	public int m_minorLifeBoostLives = 5;
	public int m_majorLifeBoostLives = 10;
	[HideInInspector] public GameState m_gameState = GameState.InitialBuilding;
	[HideInInspector] public bool m_levelWon;

	// Waves
	public int m_numTrophyWaves = 2;
	[HideInInspector] public SpawnPath[] m_spawnPaths;
	[HideInInspector] public SpawnWave[] m_spawnWaves;
	[HideInInspector] public int m_currentWaveIndex;
	[HideInInspector] public int m_wavesCompleted;
	[HideInInspector] public int[] m_trophyWaveIndices;
	[HideInInspector] public int m_tutorialWaveLimit = 1000;
	[HideInInspector] public WaveScalingDifficultyNode m_waveScalingNode;
	[HideInInspector] public float m_baseHpScaleFactor = 1;
	private WaveScalingDifficultyNode[] m_waveScalingNodes;
	private int m_waveScalingOffset;
	private List<SpawnWave> m_spawningWaves = new List<SpawnWave>();
	private List<Creep> m_activeCreeps = new List<Creep>();
	// Per research wave number: creeps in it, defeated, escaped.
	private Dictionary<int, int[]> m_trophyWaveTallies = new Dictionary<int, int[]>();

	// What the objectives are judged on
	[HideInInspector] public int m_towersBuilt;
	[HideInInspector] public int m_towersUpgraded;
	[HideInInspector] public int m_towersSold;
	[HideInInspector] public List<TowerType> m_towerTypesBuilt = new List<TowerType>();
	[HideInInspector] public bool m_pathAltered;
	[HideInInspector] public int m_abilitiesUsed;
	[HideInInspector] public int m_bossesKilled;

	// Tutorial
	[HideInInspector] public bool m_tutorialBuildSquareActive;
	[HideInInspector] public int m_tutorialBuildSquareX = -10;
	[HideInInspector] public int m_tutorialBuildSquareZ = -10;

	// Towers
	private Tower m_selectedTower;
	private bool m_isBuilding;
	private List<Tower> m_commTowers = new List<Tower>();
	private List<Tower> m_skywatchTowers = new List<Tower>();
	private List<Tower> m_holdingTowers = new List<Tower>();
	public float m_baseUpgradeDurationPerLevel = 4.0f;
	[HideInInspector] public bool m_mortarTechFoundryAllowed;
	[HideInInspector] public float m_mortarTechFoundryCostReduction;

	// Commander abilities
	public CommanderAbilityPrefabs m_commanderAbilityPrefabs;
	public Camera m_secondaryCamera;
	public float m_abilityRechargeSeconds = 30.0f;
	public float m_resourceBonusAbilityFactor = 1.0f;
	public float m_resourceBonusAbilityDuration = 15.0f;
	[HideInInspector] public bool m_abilityCinematicInProgress;
	[HideInInspector] public AbilityState m_bombStatus = AbilityState.Ready;
	[HideInInspector] public AbilityState m_energyBallStatus = AbilityState.Ready;
	[HideInInspector] public AbilityState m_miniFreezeStatus = AbilityState.Ready;
	[HideInInspector] public AbilityState m_resourceBonusStatus = AbilityState.Ready;
	[HideInInspector] public AbilityState m_timeFreezeStatus = AbilityState.Ready;
	[HideInInspector] public int m_timeFreezesLeft;
	private float m_resourceBonusEndTime = float.NegativeInfinity;

	// Callback registries
	private List<TutorialCallback> m_resourceCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_lifeLostCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_creepDiedCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_towerBuildCompletedCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_towerSelectedCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_towerUnselectedCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_towerUpgradeCompletedCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_towerSaleCompletedCallbacks = new List<TutorialCallback>();
	private List<TutorialCallback> m_bombDropCallbacks = new List<TutorialCallback>();

	private PersistentData m_persistentData;

	public static GameControl GetGameControlInstance()
	{
		return s_instance;
	}

	public static bool FloatsEqual(float a, float b)
	{
		return Mathf.Abs(a - b) < 0.0001f;
	}

	/// <summary>
	/// Picks the day's waves and scaling before anything else starts, so the tutorials can change
	/// the trophy waves and the wave limit from their own Start.
	/// </summary>
	public virtual void Awake()
	{
		s_instance = this;
		m_persistentData = PersistentData.GetInstance();
		GameStats.Initialize();
		if (null == m_towerAttackAudioInstances)
			m_towerAttackAudioInstances = new GameObject("TowerAttackAudioInstances");
		m_spawnPaths = m_spawnManager.m_spawnPaths;
		SelectDaySettings();
		m_trophyWaveIndices = new int[m_numTrophyWaves];
		ChooseTrophyWaves();
		m_availableResources = m_startingResources;
		m_lives = m_persistentData.GetPlayerStartingLife();
		UseLifeBoosts();
		m_timeFreezesLeft = m_persistentData.GetTimeFreezeCount();
		m_mortarTechFoundryAllowed = GetTechLevel(TowerType.Mortar, 0) > 0;
		m_mortarTechFoundryCostReduction = GetTechLevel(TowerType.Mortar, 0) * Tower.s_mortarTechCostReductionPerPoint;
	}

	/// <summary>
	/// A boost chosen before the level adds its life and uses up one boost of that kind.
	/// </summary>
	public virtual void UseLifeBoosts()
	{
		if (m_persistentData.GetMinorLifeBoostUsed() && m_persistentData.GetMinorLifeBoostCount() > 0)
		{
			m_lives += m_minorLifeBoostLives;
			m_persistentData.SetMinorLifeBoostCount(m_persistentData.GetMinorLifeBoostCount() - 1);
		}
		if (m_persistentData.GetMajorLifeBoostUsed() && m_persistentData.GetMajorLifeBoostCount() > 0)
		{
			m_lives += m_majorLifeBoostLives;
			m_persistentData.SetMajorLifeBoostCount(m_persistentData.GetMajorLifeBoostCount() - 1);
		}
	}

	/// <summary>
	/// Day 0 to 4 picks that day's settings; endless mode plays the last day's waves over and over.
	/// </summary>
	public virtual void SelectDaySettings()
	{
		RegularModeSettings settings = m_spawnManager.m_regularModeSettings;
		int day = m_persistentData.GetDayIndex();
		m_spawnWaves = (SpawnWave[])settings.m_spawnWaves.Clone();
		if (null != settings.m_spawnWaveDifferences && settings.m_spawnWaveDifferences.Length > 0)
		{
			SpawnWaveDiffList diffs = settings.m_spawnWaveDifferences[Mathf.Clamp(day, 0, settings.m_spawnWaveDifferences.Length - 1)];
			if (null != diffs && null != diffs.m_differences)
			{
				foreach (SpawnWaveDiff diff in diffs.m_differences)
				{
					if (diff.m_waveIndex >= 0 && diff.m_waveIndex < m_spawnWaves.Length)
						m_spawnWaves[diff.m_waveIndex] = diff.m_spawnWave;
				}
			}
		}
		if (null != settings.m_baseHpScaling && settings.m_baseHpScaling.Length > 0)
			m_baseHpScaleFactor = settings.m_baseHpScaling[Mathf.Clamp(day, 0, settings.m_baseHpScaling.Length - 1)];
		if (null != settings.m_waveScaling && settings.m_waveScaling.Length > 0)
			m_waveScalingNodes = settings.m_waveScaling[Mathf.Clamp(day, 0, settings.m_waveScaling.Length - 1)].m_waveScalingNodes;
		m_waveScalingOffset = m_persistentData.GetWaveScalingOffset();
		UpdateWaveScalingNode();
	}

	/// <summary>
	/// The node in force is the last one whose first wave (counted from 1, plus the saved offset)
	/// has been reached.
	/// </summary>
	public virtual void UpdateWaveScalingNode()
	{
		if (null == m_waveScalingNodes || 0 == m_waveScalingNodes.Length)
			return;
		int waveNumber = m_currentWaveIndex + 1 + m_waveScalingOffset;
		m_waveScalingNode = m_waveScalingNodes[0];
		foreach (WaveScalingDifficultyNode node in m_waveScalingNodes)
		{
			if (node.m_waveIndex <= waveNumber && node.m_waveIndex >= m_waveScalingNode.m_waveIndex)
				m_waveScalingNode = node;
		}
	}

	/// <summary>
	/// Research waves are drawn from all but the first wave, never the same one twice.
	/// </summary>
	public virtual void ChooseTrophyWaves()
	{
		List<int> candidates = new List<int>();
		for (int i = 1; i < m_spawnWaves.Length; i++)
			candidates.Add(i);
		for (int i = 0; i < m_trophyWaveIndices.Length; i++)
		{
			if (0 == candidates.Count)
			{
				m_trophyWaveIndices[i] = -1;
				continue;
			}
			int pick = UnityEngine.Random.Range(0, candidates.Count);
			m_trophyWaveIndices[i] = candidates[pick];
			candidates.RemoveAt(pick);
		}
	}

	/// <summary>
	/// The HUD first, so the build control and the creeps find it; then audio, the grid, the paths
	/// and the build control, and last the first path requests.
	/// </summary>
	public virtual void Start()
	{
		if (null == m_hud)
			m_hud = (HUD)GameObject.FindWithTag("HUD").GetComponent(typeof(HUD));
		m_audioManager.Init();
		CreateGrid();
		m_gridManager.Init();
		LinkGridToPathfinding();
		foreach (SpawnPath spawnPath in m_spawnPaths)
			spawnPath.Init(this);
		m_pointBuildControl.Init(this);
		foreach (SpawnPath spawnPath in m_spawnPaths)
			spawnPath.Init();
		if (null != m_selectionIndicator)
			m_selectionIndicator.gameObject.SetActiveRecursively(false);
		InvokeCallbacks(m_resourceCallbacks);
	}

	/// <summary>
	/// Square (x, z) is centred at m_gridCenter + ((x - m_gridOffsetX) * size, 0, (z - m_gridOffsetZ) * size),
	/// which is where GridManager lays it out, and taps snapped to the square size land on centres
	/// when the grid centre sits on a multiple of the square size.
	/// </summary>
	public virtual void CreateGrid()
	{
		m_gridOffsetX = m_gridSize.x / 2;
		m_gridOffsetZ = m_gridSize.y / 2;
		float half = m_gridSquareSize / 2.0f;
		m_gridCenter = m_gridManager.transform.position + new Vector3(half, 0, half);
		m_grid = new GridSquare[m_gridSize.x, m_gridSize.y];
		for (int x = 0; x < m_gridSize.x; x++)
		{
			for (int z = 0; z < m_gridSize.y; z++)
			{
				m_grid[x, z] = new GridSquare(
					m_gridCenter.x + (x - m_gridOffsetX) * m_gridSquareSize,
					m_gridCenter.y,
					m_gridCenter.z + (z - m_gridOffsetZ) * m_gridSquareSize);
			}
		}
	}

	public virtual void LinkGridToPathfinding()
	{
		if (null == AstarPath.active)
			return;
		foreach (GridSquare square in m_grid)
			square.m_pathfindingNode = AstarPath.active.astarData.graphs[0].GetNearest(square.m_position).node;
	}

	public virtual int GetGridIndexX(float x)
	{
		return (int)Mathf.Round((x - m_gridCenter.x) / m_gridSquareSize) + m_gridOffsetX;
	}

	public virtual int GetGridIndexZ(float z)
	{
		return (int)Mathf.Round((z - m_gridCenter.z) / m_gridSquareSize) + m_gridOffsetZ;
	}

	/// <summary>
	/// The square holding the point, or null off the grid.
	/// </summary>
	public virtual GridSquare GetGridSquare(float x, float z)
	{
		int ix = GetGridIndexX(x);
		int iz = GetGridIndexZ(z);
		if (null == m_grid || ix < 0 || iz < 0 || ix >= m_gridSize.x || iz >= m_gridSize.y)
			return null;
		return m_grid[ix, iz];
	}

	/// <summary>
	/// Each waypoint step crosses one square.
	/// </summary>
	public virtual float GetPathDistanceFromNumWaypoints(int numWaypoints)
	{
		return numWaypoints * m_gridSquareSize;
	}

	public virtual HUD GetGUIHUD()
	{
		return m_hud;
	}

	/// <summary>
	/// Asks the device for its model name through the Android bridge.
	/// </summary>
	public static bool IsKindleFire()
	{
		string model = new AndroidJavaClass("android.os.Build").GetStatic<string>("MODEL");
		return null != model && model.StartsWith("Kindle Fire");
	}

	public virtual int GetTechLevel(TowerType towerType, int upgradeTier)
	{
		return m_persistentData.GetTowerTechLevel((int)towerType, upgradeTier);
	}

	// ---------------------------------------------------------------- Waves

	/// <summary>
	/// Called by the play button; the waves then run by themselves.
	/// </summary>
	public virtual void StartSpawning()
	{
		if (GameState.InitialBuilding != m_gameState)
			return;
		m_gameState = GameState.Spawning;
		StartCoroutine(RunWaves());
	}

	public virtual bool ArePathsReady()
	{
		foreach (SpawnPath spawnPath in m_spawnPaths)
		{
			if (!spawnPath.IsReady())
				return false;
		}
		return true;
	}

	public virtual bool IsTrophyWave(int waveIndex)
	{
		return Array.IndexOf(m_trophyWaveIndices, waveIndex) >= 0;
	}

	/// <summary>
	/// A wave starts only once every path has its route and while the wave index is below the
	/// tutorial limit; after it, the wave's own delay (or the general interval) and any extra delay
	/// that the next wave does not cancel. Endless mode starts over from the first wave.
	/// </summary>
	public virtual IEnumerator RunWaves()
	{
		GeneralSettings general = m_spawnManager.m_generalSettings;
		yield return StartCoroutine(WaitForFixedSeconds(general.m_initialDelaySeconds));
		while (GameState.Ended != m_gameState)
		{
			bool endless = m_persistentData.GetEndlessMode();
			if (m_currentWaveIndex >= m_spawnWaves.Length && !endless)
				yield break;
			while (!ArePathsReady() || m_currentWaveIndex >= m_tutorialWaveLimit)
				yield return null;
			if (GameState.Ended == m_gameState)
				yield break;
			SpawnWave wave = m_spawnWaves[m_currentWaveIndex % m_spawnWaves.Length];
			BeginWave(wave);
			float delay = wave.m_overrideWaveDelay ? wave.m_waveDelaySeconds : general.m_waveIntervalSeconds;
			SpawnWave nextWave = m_spawnWaves[m_currentWaveIndex % m_spawnWaves.Length];
			if (m_currentWaveIndex >= m_spawnWaves.Length && !endless)
				nextWave = null;
			if (null == nextWave || !nextWave.m_cancelPreviousWaveExtraDelay)
				delay += wave.m_extraDelayBeforeNextWave;
			yield return StartCoroutine(WaitForFixedSeconds(delay));
		}
	}

	public virtual IEnumerator WaitForFixedSeconds(float waitTime)
	{
		float finishTime = Time.fixedTime + waitTime;
		while (Time.fixedTime < finishTime)
			yield return new WaitForFixedUpdate();
	}

	public virtual void BeginWave(SpawnWave wave)
	{
		bool isTrophyWave = IsTrophyWave(m_currentWaveIndex);
		UpdateWaveScalingNode();
		if (null != m_hud)
			m_hud.AnnounceWave(wave, isTrophyWave);
		foreach (SpawnPath spawnPath in m_spawnPaths)
		{
			if (wave.UsesSpawnPath(spawnPath) && null != spawnPath.GetPortal())
			{
				spawnPath.SetPortalEmitterEnabled(true);
				m_audioManager.PlayPortalThudSound();
			}
		}
		m_spawningWaves.Add(wave);
		int waveNumber = m_currentWaveIndex + m_waveScalingOffset;
		if (isTrophyWave)
			m_trophyWaveTallies[waveNumber] = new int[] { wave.GetNumCreeps(), 0, 0 };
		m_currentWaveIndex++;
		wave.Spawn(this, waveNumber, isTrophyWave);
	}

	public virtual void AddActiveCreep(Creep creep)
	{
		if (!m_activeCreeps.Contains(creep))
			m_activeCreeps.Add(creep);
	}

	public virtual int GetNumActiveCreeps()
	{
		return m_activeCreeps.Count;
	}

	/// <summary>
	/// A wave has spawned its last creep: portals no other spawning wave uses go dark.
	/// </summary>
	public virtual void OnSpawnWaveComplete()
	{
		m_wavesCompleted++;
		m_spawningWaves.RemoveAll(w => AllGroupsComplete(w));
		foreach (SpawnPath spawnPath in m_spawnPaths)
		{
			bool inUse = false;
			foreach (SpawnWave wave in m_spawningWaves)
				inUse |= wave.UsesSpawnPath(spawnPath);
			if (!inUse)
				spawnPath.SetPortalEmitterEnabled(false);
		}
		CheckForVictory();
	}

	private static bool AllGroupsComplete(SpawnWave wave)
	{
		foreach (SpawnGroup group in wave.m_spawnGroups)
		{
			if (!group.m_isComplete)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Resources were already added by the creep; this adds score and tech points.
	/// </summary>
	public virtual void OnCreepKilled(Creep creep)
	{
		m_activeCreeps.Remove(creep);
		m_score += creep.m_scoreValue;
		if (creep.m_isBoss)
			m_bossesKilled++;
		m_techPointsEarned += creep.m_techPoints;
		int[] tally;
		if (creep.m_isTrophyCreep && m_trophyWaveTallies.TryGetValue(creep.m_waveIndex, out tally) && ++tally[1] == tally[0])
			m_techPointsEarned += m_trophyWaveBonusTechPoints;
		InvokeCallbacks(m_creepDiedCallbacks);
		CheckForVictory();
	}

	public virtual void OnCreepEscaped(Creep creep, float lifeLost)
	{
		m_activeCreeps.Remove(creep);
		int[] tally;
		if (creep.m_isTrophyCreep && m_trophyWaveTallies.TryGetValue(creep.m_waveIndex, out tally))
			tally[2]++;
		if (GameState.Ended == m_gameState)
			return;
		m_lives = Mathf.Max(0, m_lives - (int)lifeLost);
		InvokeCallbacks(m_lifeLostCallbacks);
		if (m_lives <= 0)
			EndGame(false);
		else
			CheckForVictory();
	}

	public virtual void CheckForVictory()
	{
		if (GameState.Spawning != m_gameState || m_persistentData.GetEndlessMode())
			return;
		if (m_wavesCompleted >= m_spawnWaves.Length && 0 == m_activeCreeps.Count)
			EndGame(true);
	}

	public virtual void EndGame(bool won)
	{
		if (GameState.Ended == m_gameState)
			return;
		m_gameState = GameState.Ended;
		m_levelWon = won;
		Debug.Log(won ? "Level won" : "Level lost");
		RecordResults(won);
		GameStats.Report();
		if (null != m_hud)
		{
			m_hud.SetBuildMode(false);
			m_hud.UpdateGameStateDependentControls();
		}
	}

	// ---------------------------------------------------------------- Results

	/// <summary>
	/// Day 0 to 4, or 5 for endless mode, as the difficulty menu keys its records.
	/// </summary>
	public virtual int GetRecordDayIndex()
	{
		return m_persistentData.GetEndlessMode() ? 5 : m_persistentData.GetDayIndex();
	}

	/// <summary>
	/// Keeps the best score, life total (not in endless mode) and titan count for this map and day,
	/// counts the win or loss, banks the tech points earned and judges the objectives.
	/// </summary>
	public virtual void RecordResults(bool won)
	{
		int levelId = PersistentData.LevelListIndexToLevelId(m_persistentData.GetMostRecentLevelIndex());
		int day = GetRecordDayIndex();
		int score = (int)m_score;
		if (score > m_persistentData.GetHighScore(levelId, day))
			m_persistentData.SetHighScore(levelId, day, score);
		if (won && day < 5 && m_lives > m_persistentData.GetBestLifeTotal(levelId, day))
			m_persistentData.SetBestLifeTotal(levelId, day, m_lives);
		if (m_bossesKilled > m_persistentData.GetNumBossesKilled(levelId, day))
			m_persistentData.SetNumBossesKilled(levelId, day, m_bossesKilled);
		if (won)
			m_persistentData.SetNumWins(levelId, day, m_persistentData.GetNumWins(levelId, day) + 1);
		else
			m_persistentData.SetNumLosses(levelId, day, m_persistentData.GetNumLosses(levelId, day) + 1);
		m_persistentData.SetTechPoints(m_persistentData.GetTechPoints() + (int)m_techPointsEarned);
		EvaluateObjectives(won);
	}

	private void CompleteObjective(int objectiveId, bool achieved)
	{
		if (achieved)
			m_persistentData.SetObjectiveCompletion(objectiveId, true);
	}

	private bool OnlyTowerTypes(params TowerType[] allowed)
	{
		if (0 == m_towerTypesBuilt.Count)
			return false;
		foreach (TowerType type in m_towerTypesBuilt)
		{
			if (Array.IndexOf(allowed, type) < 0)
				return false;
		}
		return true;
	}

	/// <summary>
	/// The rules Objectives.cs states. The map-beaten rules need a win; the endless one counts the
	/// waves reached; the day and tactical ones count maps over every level and keep progress.
	/// </summary>
	public virtual void EvaluateObjectives(bool won)
	{
		bool endless = m_persistentData.GetEndlessMode();
		CompleteObjective(ObjectiveId.THE_ENDLESS_DAY, endless && m_currentWaveIndex >= 100);
		if (won)
		{
			float cash = m_availableResources;
			CompleteObjective(ObjectiveId.UNTOUCHABLE, m_lives >= 20);
			CompleteObjective(ObjectiveId.CLOSE_CALL, 1 == m_lives);
			CompleteObjective(ObjectiveId.CAPABLE_COMMANDER, !endless && m_score >= Objectives.CAPABLE_COMMANDER_SCORE);
			CompleteObjective(ObjectiveId.STAR_PLAYER, !endless && m_score >= Objectives.STAR_PLAYER_SCORE);
			CompleteObjective(ObjectiveId.HALL_OF_FAMER, !endless && m_score >= Objectives.HALL_OF_FAMER_SCORE);
			CompleteObjective(ObjectiveId.SPARE_CHANGE, cash >= Objectives.SPARE_CHANGE_RESOURCES);
			CompleteObjective(ObjectiveId.MADE_OF_MONEY, cash >= Objectives.MADE_OF_MONEY_RESOURCES);
			CompleteObjective(ObjectiveId.RAINMAKER, cash >= Objectives.RAINMAKER_RESOURCES);
			CompleteObjective(ObjectiveId.FOUR_FOR_FOUR, m_towersBuilt <= 4);
			CompleteObjective(ObjectiveId.EIGHT_IS_ENOUGH, m_towersBuilt <= 8);
			CompleteObjective(ObjectiveId.COMMANDERS_DOZEN, m_towersBuilt <= 12);
			bool allAtLevelThree = m_towersBuilt > 0;
			foreach (GridSquare square in m_grid)
			{
				if (null != square.m_tower && square.m_tower.GetLevel() < 3)
					allAtLevelThree = false;
			}
			CompleteObjective(ObjectiveId.TO_THE_LIMIT, allAtLevelThree);
			CompleteObjective(ObjectiveId.KEEP_IT_SIMPLE, 0 == m_towersUpgraded);
			CompleteObjective(ObjectiveId.NO_RESALE, 0 == m_towersSold);
			CompleteObjective(ObjectiveId.ROCKET_POWERED, OnlyTowerTypes(TowerType.Rocket));
			CompleteObjective(ObjectiveId.RAMPANT_REAPING, OnlyTowerTypes(TowerType.Reaping));
			CompleteObjective(ObjectiveId.FASTER_FORWARD, !m_towerTypesBuilt.Contains(TowerType.Disruption) && !m_towerTypesBuilt.Contains(TowerType.Holding));
			CompleteObjective(ObjectiveId.THE_BASICS, OnlyTowerTypes(TowerType.Gun, TowerType.Skywatch));
			CompleteObjective(ObjectiveId.HOLD_PLEASE, OnlyTowerTypes(TowerType.Holding));
			CompleteObjective(ObjectiveId.HOSPITALITY, !m_pathAltered);
			CompleteObjective(ObjectiveId.NOTHING_SPECIAL, 0 == m_abilitiesUsed);
		}
		int[] dayObjectives = { ObjectiveId.THE_FIRST_DAY, ObjectiveId.THE_SECOND_DAY, ObjectiveId.THE_THIRD_DAY, ObjectiveId.THE_FOURTH_DAY };
		int[] tacticalObjectives = { ObjectiveId.TACTICAL_NOVICE, ObjectiveId.TACTICAL_ADEPT, ObjectiveId.TACTICAL_MASTER, ObjectiveId.TACTICAL_TITAN };
		for (int day = 1; day <= 4; day++)
		{
			int mapsBeaten = 0;
			int mapsWithAllTitans = 0;
			for (int levelId = 0; levelId < PersistentData.GetNumLevels(); levelId++)
			{
				if (m_persistentData.GetNumWins(levelId, day) > 0)
					mapsBeaten++;
				if (m_persistentData.GetNumBossesKilled(levelId, day) >= 5)
					mapsWithAllTitans++;
			}
			m_persistentData.SetObjectiveProgress(dayObjectives[day - 1], Mathf.Min(1.0f, mapsBeaten / 10.0f));
			CompleteObjective(dayObjectives[day - 1], mapsBeaten >= 10);
			m_persistentData.SetObjectiveProgress(tacticalObjectives[day - 1], Mathf.Min(1.0f, mapsWithAllTitans / 10.0f));
			CompleteObjective(tacticalObjectives[day - 1], mapsWithAllTitans >= 10);
		}
	}

	// ---------------------------------------------------------------- Resources

	public virtual void AddResources(float amount)
	{
		m_availableResources += amount;
		InvokeCallbacks(m_resourceCallbacks);
	}

	/// <summary>
	/// The resource bonus ability doubles (by its factor) what a creep is worth while it lasts; a
	/// comm tower in range adds its resource gain bonus.
	/// </summary>
	public virtual float GetBonusResources(Creep creep)
	{
		float bonus = 0;
		if (Time.time < m_resourceBonusEndTime)
			bonus += creep.m_resourceValue * m_resourceBonusAbilityFactor;
		Tower commTower = GetNearbyCommTower(creep.transform.position, true, null);
		if (null != commTower)
			bonus += creep.m_resourceValue * commTower.m_resourceGainBonus;
		return bonus;
	}

	// ---------------------------------------------------------------- Towers

	public virtual void ShowSelectionIndicator(Vector3 position, bool isValid)
	{
		if (null == m_selectionIndicator)
			return;
		m_selectionIndicator.gameObject.SetActiveRecursively(true);
		m_selectionIndicator.position = position;
		if (null != m_selectionIndicator.renderer)
			m_selectionIndicator.renderer.material.color = isValid ? m_validSelectionColor : m_invalidSelectionColor;
	}

	public virtual void HideSelectionIndicator()
	{
		if (null != m_selectionIndicator)
			m_selectionIndicator.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// The build flag follows one frame later, after the tap that opened build mode is handled.
	/// </summary>
	public virtual IEnumerator SetBuilding(bool isBuilding)
	{
		yield return null;
		m_isBuilding = isBuilding;
	}

	public virtual bool IsBuilding()
	{
		return m_isBuilding;
	}

	/// <summary>
	/// Places the tower on its square, blocks the square for pathing, re-paths the dynamic paths and
	/// the ground creeps whose route crosses it, registers the tower and tells the listeners.
	/// </summary>
	public virtual void TowerBuilt(Tower tower, Vector3 position)
	{
		GridSquare square = GetGridSquare(position.x, position.z);
		m_towersBuilt++;
		if (!m_towerTypesBuilt.Contains(tower.m_towerType))
			m_towerTypesBuilt.Add(tower.m_towerType);
		m_pathAltered |= null != square.GetMarker();
		square.m_tower = tower;
		if (null != square.m_pathfindingNode)
			square.m_pathfindingNode.walkable = false;
		RecalculatePaths(square);
		RegisterTower(tower);
		tower.SetTowerActive(true);
		InvokeCallbacks(m_towerBuildCompletedCallbacks);
	}

	public virtual void RegisterTower(Tower tower)
	{
		if (tower.m_isCommTower)
			AddCommTower(tower);
		else
			tower.CheckForCommTowers();
		if (tower.m_isSkywatchTower)
			AddSkywatchTower(tower);
		else if (tower.m_isHoldingTower)
			AddHoldingTower(tower);
		StaticBatchTower(tower);
	}

	/// <summary>
	/// Null changes every dynamic path and ground creep; a square changes those that cross it.
	/// </summary>
	public virtual void RecalculatePaths(GridSquare changedSquare)
	{
		foreach (SpawnPath spawnPath in m_spawnPaths)
		{
			if (SpawnPathingMode.DynamicPath == spawnPath.m_pathingMode && !spawnPath.m_isFlightPath)
				spawnPath.UpdateDynamicPath();
		}
		foreach (Creep creep in m_activeCreeps.ToArray())
		{
			if (null == creep || creep.m_isDead || creep.m_escaped || creep.m_isFlying || null == creep.m_creepPathing)
				continue;
			CreepPathing pathing = creep.m_creepPathing;
			if (null == pathing.m_spawnPath || SpawnPathingMode.DynamicPath != pathing.m_spawnPath.m_pathingMode)
				continue;
			if (null == changedSquare || pathing.PathIntersectsGridSquare(changedSquare))
				pathing.RequestNewPath();
		}
	}

	public virtual void TowerSold(Tower tower, Vector3 position, int salvageValue)
	{
		if (m_selectedTower == tower)
			SetSelectedTower(null);
		m_towersSold++;
		AddResources(salvageValue);
		GridSquare square = GetGridSquare(position.x, position.z);
		if (null != square && square.m_tower == tower)
		{
			square.m_tower = null;
			if (null != square.m_pathfindingNode)
				square.m_pathfindingNode.walkable = true;
		}
		RecalculatePaths(null);
	}

	public virtual void TowerUpgraded(Tower oldTower, Tower newTower, Vector3 position)
	{
		m_towersUpgraded++;
		GridSquare square = GetGridSquare(position.x, position.z);
		if (null != square)
			square.m_tower = newTower;
		// The listeners hear of the upgrade while the old tower is still the selected one.
		InvokeCallbacks(m_towerUpgradeCompletedCallbacks);
		if (m_selectedTower == oldTower)
			SetSelectedTower(null);
	}

	public virtual Tower GetSelectedTower()
	{
		return m_selectedTower;
	}

	public virtual void SetSelectedTower(Tower tower)
	{
		if (m_selectedTower == tower)
			return;
		if (null != m_selectedTower)
		{
			m_selectedTower.SetSelected(false);
			m_selectedTower = null;
			m_hud.m_towerSelectedDialog.Hide();
			InvokeCallbacks(m_towerUnselectedCallbacks);
		}
		if (null != tower)
		{
			m_hud.SetBuildMode(false);
			m_selectedTower = tower;
			tower.SetSelected(true);
			m_hud.m_towerSelectedDialog.Show(tower);
			InvokeCallbacks(m_towerSelectedCallbacks);
		}
	}

	public virtual void RefreshUpgradeCost(Tower tower)
	{
		if (m_selectedTower == tower)
			m_hud.m_towerSelectedDialog.Show(tower);
	}

	public virtual float GetBaseUpgradeDuration(Tower tower, bool ignoreCommTowers)
	{
		return m_baseUpgradeDurationPerLevel * tower.GetLevel();
	}

	/// <summary>
	/// A comm tower in range speeds the upgrade by its tier one tech factor.
	/// </summary>
	public virtual float GetUpgradeDuration(Tower tower, bool ignoreCommTowers)
	{
		float duration = GetBaseUpgradeDuration(tower, ignoreCommTowers);
		if (ignoreCommTowers)
			return duration;
		Tower commTower = GetNearbyCommTower(tower.transform.position, false, tower);
		return null == commTower ? duration : duration / (1.0f + commTower.m_tierOneTechFactor);
	}

	/// <summary>
	/// The nearest registered comm tower whose range covers the position; with requireResourceBonus
	/// only one that adds resources counts.
	/// </summary>
	public virtual Tower GetNearbyCommTower(Vector3 position, bool requireResourceBonus, Tower exclude)
	{
		Tower best = null;
		float bestDistance = float.MaxValue;
		foreach (Tower commTower in m_commTowers)
		{
			if (null == commTower || commTower == exclude)
				continue;
			if (requireResourceBonus && commTower.m_resourceGainBonus <= 0)
				continue;
			Vector3 offset = commTower.transform.position - position;
			offset.y = 0;
			float distance = offset.magnitude;
			if (distance <= commTower.m_adjustedRange && distance < bestDistance)
			{
				best = commTower;
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// Whether a mortar tower stands next to the square being built on, or next to the selected
	/// tower.
	/// </summary>
	public virtual bool IsMortarTowerAdjacent()
	{
		Vector3 position = null != m_selectedTower ? m_selectedTower.transform.position : m_hud.m_buildPos;
		int x = GetGridIndexX(position.x);
		int z = GetGridIndexZ(position.z);
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dz = -1; dz <= 1; dz++)
			{
				if ((0 == dx && 0 == dz) || x + dx < 0 || z + dz < 0 || x + dx >= m_gridSize.x || z + dz >= m_gridSize.y)
					continue;
				Tower neighbour = m_grid[x + dx, z + dz].m_tower;
				if (null != neighbour && TowerType.Mortar == neighbour.m_towerType)
					return true;
			}
		}
		return false;
	}

	public virtual void AddCommTower(Tower tower)
	{
		if (!m_commTowers.Contains(tower))
			m_commTowers.Add(tower);
		// Towers already in range pick up the new comm tower's damage bonus.
		foreach (GridSquare square in m_grid)
		{
			if (null != square.m_tower && !square.m_tower.m_isCommTower && square.m_tower.m_isTowerActive)
				square.m_tower.CheckForCommTowers();
		}
	}

	public virtual void RemoveCommTower(Tower tower)
	{
		m_commTowers.Remove(tower);
	}

	/// <summary>
	/// Skywatch towers in range of each other are linked and share the linked laser bonus.
	/// </summary>
	public virtual void AddSkywatchTower(Tower tower)
	{
		if (!m_skywatchTowers.Contains(tower))
			m_skywatchTowers.Add(tower);
		UpdateSkywatchLinks();
	}

	public virtual void RemoveSkywatchTower(Tower tower)
	{
		m_skywatchTowers.Remove(tower);
		UpdateSkywatchLinks();
	}

	public virtual void UpdateSkywatchLinks()
	{
		foreach (Tower tower in m_skywatchTowers)
		{
			bool linked = false;
			foreach (Tower other in m_skywatchTowers)
			{
				if (other != tower && Vector3.Distance(other.transform.position, tower.transform.position) <= tower.m_adjustedRange)
					linked = true;
			}
			tower.UpdateLinkedLaserBonus(linked);
		}
	}

	public virtual void AddHoldingTower(Tower tower)
	{
		if (!m_holdingTowers.Contains(tower))
			m_holdingTowers.Add(tower);
	}

	public virtual void RemoveHoldingTower(Tower tower)
	{
		m_holdingTowers.Remove(tower);
	}

	public virtual int GetNumHoldingTowersTargetingCreep(Transform creep)
	{
		int count = 0;
		foreach (Tower tower in m_holdingTowers)
		{
			if (null != tower && tower.m_target == creep)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Static batching only merges a still tower's meshes for drawing; the game keeps nothing for it.
	/// </summary>
	public virtual void StaticBatchTower(Tower tower)
	{
	}

	public virtual void RemoveStaticBatchedTower(Tower tower)
	{
	}

	// ---------------------------------------------------------------- Commander abilities

	public virtual void CommanderBombDrop(Vector3 targetPoint)
	{
		m_hud.m_selectingBombTarget = false;
		InvokeCallbacks(m_bombDropCallbacks);
		m_bombStatus = AbilityState.Activated;
		m_abilitiesUsed++;
		m_abilityCinematicInProgress = true;
		Transform bomb = (Transform)Instantiate(m_commanderAbilityPrefabs.m_droppedBombPrefab, targetPoint, Quaternion.identity);
		DroppedBomb droppedBomb = (DroppedBomb)bomb.GetComponent(typeof(DroppedBomb));
		droppedBomb.Initialize(targetPoint);
		m_audioManager.PlayDroppedBombLaunchSound();
		droppedBomb.StartCinematic(Camera.main, m_secondaryCamera);
		StartCoroutine(Recharge(CommanderAbilityType.BombDrop));
		m_hud.UpdateGameStateDependentControls();
	}

	public virtual void CommanderMiniFreeze(Vector3 targetPoint)
	{
		m_hud.m_selectingMiniFreezeTarget = false;
		m_miniFreezeStatus = AbilityState.Activated;
		m_abilitiesUsed++;
		LaunchFreeze(m_commanderAbilityPrefabs.m_miniFreezePrefab, targetPoint);
		m_audioManager.PlayTimeFreezeSound();
		m_hud.UpdateGameStateDependentControls();
	}

	/// <summary>
	/// The big freeze uses up one of the saved time freezes.
	/// </summary>
	public virtual void CommanderTimeFreeze()
	{
		if (m_timeFreezesLeft <= 0 || AbilityState.Ready != m_timeFreezeStatus)
			return;
		m_timeFreezesLeft--;
		m_persistentData.SetTimeFreezeCount(m_timeFreezesLeft);
		m_timeFreezeStatus = AbilityState.Activated;
		m_abilitiesUsed++;
		Vector3 center = null != Camera.main ? Camera.main.transform.position : Vector3.zero;
		center.y = 0;
		LaunchFreeze(m_commanderAbilityPrefabs.m_timeFreezePrefab, center);
		m_audioManager.PlayTimeFreezeSound();
		m_hud.UpdateGameStateDependentControls();
	}

	/// <summary>
	/// The freeze beam starts its drop height above the epicenter and comes down onto it.
	/// </summary>
	private void LaunchFreeze(Transform prefab, Vector3 epicenter)
	{
		Vector3 start = epicenter;
		start.y += ((TimeFreeze)prefab.GetComponent(typeof(TimeFreeze))).m_dropHeight;
		Transform freeze = (Transform)Instantiate(prefab, start, Quaternion.identity);
		((TimeFreeze)freeze.GetComponent(typeof(TimeFreeze))).Initialize(epicenter);
	}

	/// <summary>
	/// The energy ball rolls back along the first ready dynamic ground path, from its exit to its
	/// portal, meeting the ground creeps on it.
	/// </summary>
	public virtual void CommanderEnergyBall()
	{
		SpawnPath path = null;
		foreach (SpawnPath spawnPath in m_spawnPaths)
		{
			if (null == path && SpawnPathingMode.DynamicPath == spawnPath.m_pathingMode && !spawnPath.m_isFlightPath && spawnPath.IsReady())
				path = spawnPath;
		}
		if (null == path || AbilityState.Ready != m_energyBallStatus)
			return;
		m_energyBallStatus = AbilityState.Activated;
		m_abilitiesUsed++;
		m_abilityCinematicInProgress = true;
		Transform ball = (Transform)Instantiate(m_commanderAbilityPrefabs.m_energyBallPrefab, path.m_waypoints[path.m_waypoints.Length - 1], Quaternion.identity);
		EnergyBall energyBall = (EnergyBall)ball.GetComponent(typeof(EnergyBall));
		energyBall.m_gameControl = this;
		energyBall.Initialize();
		SpawnPathFollower follower = (SpawnPathFollower)ball.GetComponent(typeof(SpawnPathFollower));
		follower.Initialize(path, true, true);
		follower.SetOnTurnedDelegate(energyBall.OnPathTurned);
		follower.SetOnFinishedDelegate(energyBall.OnPathFinished);
		m_audioManager.PlayEnergyBallSound();
		energyBall.StartCinematic(Camera.main, m_secondaryCamera);
		StartCoroutine(Recharge(CommanderAbilityType.EnergyBall));
		m_hud.UpdateGameStateDependentControls();
	}

	public virtual void CommanderResourceBonus()
	{
		if (AbilityState.Ready != m_resourceBonusStatus)
			return;
		m_resourceBonusStatus = AbilityState.Activated;
		m_abilitiesUsed++;
		m_resourceBonusEndTime = Time.time + m_resourceBonusAbilityDuration;
		m_audioManager.PlayResourceBonusSound();
		StartCoroutine(Recharge(CommanderAbilityType.ResourceBonus));
		m_hud.UpdateGameStateDependentControls();
	}

	/// <summary>
	/// An ability turns Charging when its effect is over and Ready after the recharge time.
	/// </summary>
	public virtual IEnumerator Recharge(CommanderAbilityType ability)
	{
		while (AbilityState.Activated == GetAbilityState(ability))
			yield return null;
		SetAbilityState(ability, AbilityState.Charging);
		yield return StartCoroutine(WaitForFixedSeconds(m_abilityRechargeSeconds));
		SetAbilityState(ability, AbilityState.Ready);
		if (null != m_hud)
			m_hud.UpdateGameStateDependentControls();
	}

	public virtual AbilityState GetAbilityState(CommanderAbilityType ability)
	{
		switch (ability)
		{
			case CommanderAbilityType.BombDrop: return m_bombStatus;
			case CommanderAbilityType.EnergyBall: return m_energyBallStatus;
			case CommanderAbilityType.MiniFreeze: return m_miniFreezeStatus;
			case CommanderAbilityType.ResourceBonus: return (AbilityState.Activated == m_resourceBonusStatus && Time.time >= m_resourceBonusEndTime) ? AbilityState.Charging : m_resourceBonusStatus;
			case CommanderAbilityType.TimeFreeze: return m_timeFreezeStatus;
		}
		return AbilityState.Charging;
	}

	private void SetAbilityState(CommanderAbilityType ability, AbilityState state)
	{
		switch (ability)
		{
			case CommanderAbilityType.BombDrop: m_bombStatus = state; break;
			case CommanderAbilityType.EnergyBall: m_energyBallStatus = state; break;
			case CommanderAbilityType.MiniFreeze: m_miniFreezeStatus = state; break;
			case CommanderAbilityType.ResourceBonus: m_resourceBonusStatus = state; break;
			case CommanderAbilityType.TimeFreeze: m_timeFreezeStatus = state; break;
		}
	}

	/// <summary>
	/// Shows the ability through the secondary camera, or back through the main one.
	/// </summary>
	public virtual void ImmediateCameraSwap(Camera mainCamera, Camera secondaryCamera, bool toSecondary)
	{
		if (null != mainCamera)
			mainCamera.enabled = !toSecondary;
		if (null != secondaryCamera)
			secondaryCamera.enabled = toSecondary;
	}

	public virtual IEnumerator OnCommanderCinematicAbilityFinished(Camera mainCamera, Camera secondaryCamera, float timeScale)
	{
		yield return null;
		ImmediateCameraSwap(mainCamera, secondaryCamera, false);
		Time.timeScale = timeScale;
		m_abilityCinematicInProgress = false;
		if (null != m_hud)
			m_hud.UpdateGameStateDependentControls();
	}

	/// <summary>
	/// Every active creep is slowed to a stop for the duration, and waves still spawning wait as
	/// long.
	/// </summary>
	public virtual void BeginTimeFreeze(float duration)
	{
		foreach (Creep creep in m_activeCreeps.ToArray())
		{
			if (null != creep)
				creep.ApplySlow((int)SlowEffectType.TimeFreeze, 0.0f, duration);
		}
		foreach (SpawnWave wave in m_spawningWaves)
			wave.FreezeSpawning(duration);
	}

	public virtual void BeginMiniFreeze(float duration, Vector3 epicenter, float radius)
	{
		foreach (Creep creep in m_activeCreeps.ToArray())
		{
			if (null == creep)
				continue;
			Vector3 offset = creep.transform.position - epicenter;
			offset.y = 0;
			if (offset.magnitude <= radius)
				creep.ApplySlow((int)SlowEffectType.TimeFreeze, 0.0f, duration);
		}
	}

	public virtual void OnCommanderTimeFreezeFinished()
	{
		m_timeFreezeStatus = AbilityState.Charging;
		StartCoroutine(Recharge(CommanderAbilityType.TimeFreeze));
	}

	public virtual void OnCommanderMiniFreezeFinished()
	{
		m_miniFreezeStatus = AbilityState.Charging;
		StartCoroutine(Recharge(CommanderAbilityType.MiniFreeze));
	}

	// ---------------------------------------------------------------- Callback registries

	/// <summary>
	/// A callback already registered is not added again.
	/// </summary>
	private static void AddCallback(List<TutorialCallback> callbacks, TutorialCallback callback)
	{
		if (!callbacks.Contains(callback))
			callbacks.Add(callback);
	}

	/// <summary>
	/// Walks a copy, so callbacks may add or remove callbacks while they run.
	/// </summary>
	private static void InvokeCallbacks(List<TutorialCallback> callbacks)
	{
		foreach (TutorialCallback callback in callbacks.ToArray())
			callback();
	}

	public virtual void AddResourceCallback(TutorialCallback callback) { AddCallback(m_resourceCallbacks, callback); }
	public virtual void RemoveResourceCallback(TutorialCallback callback) { m_resourceCallbacks.Remove(callback); }
	public virtual void AddLifeLostCallback(TutorialCallback callback) { AddCallback(m_lifeLostCallbacks, callback); }
	public virtual void RemoveLifeLostCallback(TutorialCallback callback) { m_lifeLostCallbacks.Remove(callback); }
	public virtual void AddCreepDiedCallback(TutorialCallback callback) { AddCallback(m_creepDiedCallbacks, callback); }
	public virtual void RemoveCreepDiedCallback(TutorialCallback callback) { m_creepDiedCallbacks.Remove(callback); }
	public virtual void AddTowerBuildCompletedCallback(TutorialCallback callback) { AddCallback(m_towerBuildCompletedCallbacks, callback); }
	public virtual void RemoveTowerBuildCompletedCallback(TutorialCallback callback) { m_towerBuildCompletedCallbacks.Remove(callback); }
	public virtual void AddTowerSelectedCallback(TutorialCallback callback) { AddCallback(m_towerSelectedCallbacks, callback); }
	public virtual void RemoveTowerSelectedCallback(TutorialCallback callback) { m_towerSelectedCallbacks.Remove(callback); }
	public virtual void AddTowerUnselectedCallback(TutorialCallback callback) { AddCallback(m_towerUnselectedCallbacks, callback); }
	public virtual void RemoveTowerUnselectedCallback(TutorialCallback callback) { m_towerUnselectedCallbacks.Remove(callback); }
	public virtual void AddTowerUpgradeCompletedCallback(TutorialCallback callback) { AddCallback(m_towerUpgradeCompletedCallbacks, callback); }
	public virtual void RemoveTowerUpgradeCompletedCallback(TutorialCallback callback) { m_towerUpgradeCompletedCallbacks.Remove(callback); }
	public virtual void AddTowerSaleCompletedCallback(TutorialCallback callback) { AddCallback(m_towerSaleCompletedCallbacks, callback); }
	public virtual void RemoveTowerSaleCompletedCallback(TutorialCallback callback) { m_towerSaleCompletedCallbacks.Remove(callback); }
	public virtual void InvokeTowerSaleCompletedCallbacks() { InvokeCallbacks(m_towerSaleCompletedCallbacks); }
	public virtual void AddBombDropCallback(TutorialCallback callback) { AddCallback(m_bombDropCallbacks, callback); }
	public virtual void RemoveBombDropCallback(TutorialCallback callback) { m_bombDropCallbacks.Remove(callback); }
}
