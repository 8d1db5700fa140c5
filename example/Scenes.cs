// The host's part: builds the objects that the game's scenes would hold (blank art), registers them
// by scene index for Application.LoadLevel. The tests build their scenes with this same builder.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the objects of the boot, main-menu, shop and level scenes from code, and registers each
/// builder under its scene index with Host.RegisterScene, so that nothing is built until that index
/// is loaded. Small helpers (Make, Box, Text, Button, Prefab, Clip) create GameObjects and
/// components. The larger builders wire the game's components together by assigning public fields,
/// so an object has to exist before the field that refers to it is set. BuildLevel takes a map
/// number (0, 1 or 2) that picks the walls, spawn row, exits, waves and starting resources, and
/// records what it built in Current; BuildMenu records its MainMenu in CurrentMenu. The ground box,
/// grid manager, A* graph, camera limit, walls and square centres all derive from Columns, Rows and
/// SquareSize, and they line up only while those three stay in step.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These indices are the keys the builders are registered under, and the menu stores them in
	/// m_sceneIndex and m_techShopSceneIndex. Changing one therefore changes which builder a menu
	/// button loads.
	/// </summary>
	public const int Boot = 0;
	/// <summary>The main menu's index for a 480-pixel-high screen, as UIRouter picks it.</summary>
	public const int Menu = 22;
	public const int Level = 3;
	public const int Tutorial1 = 4;
	public const int Tutorial2 = 5;
	public const int Shop = 6;

	// Layers the game's code names: path obstacles 10, the ground taps are cast against 13, the
	// grid colliders that mark squares no tower is built on 18.
	public const int ObstacleLayer = 10;
	public const int GroundLayer = 13;
	public const int GridColliderLayer = 18;
	/// <summary>
	/// SquareSize is the world width of one square. Ten columns by eight rows of 2-unit squares
	/// give the 20 x 16 unit board that the ground box, the camera limit and the A* graph all
	/// cover.
	/// </summary>
	public const int SquareSize = 2;
	public const int Columns = 10;
	public const int Rows = 8;

	/// <summary>The level scene of the last build: what tests and the console reach into.</summary>
	public static LevelObjects Current;

	/// <summary>
	/// References to the scene objects and prefabs that BuildLevel creates. GunTower and
	/// SkywatchTower are the tier-one prefabs, and each reaches its tier-two prefab through
	/// m_upgradePrefab.
	/// </summary>
	public class LevelObjects
	{
		public GameControl GameControl;
		public HUD Hud;
		public SpawnPath GroundPath;
		public SpawnPath FlightPath;
		public Tower GunTower;
		public Tower SkywatchTower;
		public Tower CommTower;
		public Tower HoldingTower;
		/// <summary>
		/// All nine tower prefabs, in the order the build selector walks them. This includes the
		/// four that are also kept in the named fields.
		/// </summary>
		public Tower[] Towers;
		/// <summary>
		/// Prefabs the example level's waves use. The scout and titan prefabs built for the
		/// tutorial maps are not kept here.
		/// </summary>
		public Creep GroundCreep;
		public Creep FlyingCreep;
	}

	/// <summary>The main menu scene of the last build.</summary>
	public static MainMenu CurrentMenu;

	/// <summary>
	/// The three level indices share BuildLevel and differ only in the map number their lambda
	/// passes, so each load builds a fresh board.
	/// </summary>
	public static void RegisterAll()
	{
		Host.RegisterScene(Boot, BuildBoot);
		Host.RegisterScene(Menu, BuildMenu);
		Host.RegisterScene(Level, () => BuildLevel(0));
		Host.RegisterScene(Tutorial1, () => BuildLevel(1));
		Host.RegisterScene(Tutorial2, () => BuildLevel(2));
		Host.RegisterScene(Shop, BuildShop);
	}

	// ------------------------------------------------------------------ helpers

	public static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		// The parent is set before the position, so localPosition is relative to the parent. With
		// no parent the object stays at the root and the value is a world position.
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	public static GameObject Make(string name, Transform parent) { return Make(name, parent, Vector3.zero); }

	/// <summary>
	/// The size is in the object's local units. Callers that need an offset set center on the
	/// returned collider, as TowerPrefab does.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>
	/// Describe lists a label only when its text is non-empty, so labels built with "" stay out of
	/// the printout until the game fills them.
	/// </summary>
	public static SpriteText Text(string name, Transform parent, string text)
	{
		var label = Make(name, parent).AddComponent<SpriteText>();
		label.Text = text;
		return label;
	}

	/// <summary>
	/// The button calls the named method on script, and comes with a MeshRenderer and a unit
	/// BoxCollider. Icons and placeholders pass a null script and an empty method, so they carry no
	/// handler. Method names are plain strings that the compiler does not check.
	/// </summary>
	public static UIButton Button(string name, Transform parent, MonoBehaviour script, string method)
	{
		var go = Make(name, parent);
		var button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		button.width = 64;
		button.height = 64;
		go.AddComponent<MeshRenderer>();
		Box(go, Vector3.one);
		return button;
	}

	/// <summary>
	/// Hands the object to Host.MakePrefab and returns its transform, the form most prefab fields
	/// take. Callers that need a component use GetComponent or gameObject on the result.
	/// </summary>
	static Transform Prefab(GameObject go)
	{
		Host.MakePrefab(go);
		return go.transform;
	}

	/// <summary>
	/// Every call makes a new root AudioManager, and the menu and each level build their own. The
	/// throttled arrays are parallel: ConvertAll over the same six names gives six clips and six
	/// 0.2-second delays, so clip i pairs with delay i. The two shared clips likewise pair with two
	/// instance counts and two minimum distances.
	/// </summary>
	static AudioManager AudioManagerObject()
	{
		var audioManager = Make("AudioManager", null).AddComponent<AudioManager>();
		audioManager.m_backgroundMusic = new AudioClip[] { Clip("music", 60) };
		string[] weapons = { "DisruptionWave", "MachineGun", "Mortar", "ReapingBolt", "Rocket", "SkywatchLaser" };
		audioManager.m_throttledClips = Array.ConvertAll(weapons, name => Clip(name, 0.5f));
		audioManager.m_throttleDelays = Array.ConvertAll(weapons, name => 0.2f);
		audioManager.m_sharedClips = new AudioClip[] { Clip("Flamethrower", 1), Clip("HoldingTowerBeam", 1) };
		audioManager.m_numSharedInstances = new int[] { 2, 2 };
		audioManager.m_sharedClipMinDistances = new float[] { 5, 5 };
		audioManager.m_droppedBombLaunchSound = Clip("DroppedBombLaunch", 1);
		audioManager.m_resourceBonusSound = Clip("ActivationSound", 1);
		audioManager.m_energyBallSound = Clip("EnergyBall", 1);
		audioManager.m_timeFreezeSound = Clip("TimeFreeze", 1);
		audioManager.m_portalThudSound = Clip("PortalDropThud", 1);
		audioManager.m_buildSound = Clip("SteamRelease", 1);
		audioManager.m_droppedBombImpactSound = Clip("DroppedBombImpact", 1);
		audioManager.m_kindleFireBackgroundTracks = new[] { "Music.ogg" };
		audioManager.m_kindleFireSoundClipNames = new[] { "MachineGun.ogg", "Flamethrower.ogg", "SteamRelease.ogg" };
		return audioManager;
	}

	/// <summary>
	/// A clip carries only a name and a length in seconds.
	/// </summary>
	static AudioClip Clip(string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}

	// ------------------------------------------------------------------ boot and main menu

	/// <summary>The first scene: the router that sets the orientation and loads the main menu, and the
	/// services that live for the whole run.</summary>
	public static void BuildBoot()
	{
		// The router is made first, then the persistent services. BuildShop also calls Services
		// when no purchase manager exists, so a shop loaded directly has them as well.
		Make("UIRouter", null).AddComponent<UIRouter>();
		Services();
	}

	/// <summary>
	/// The persistent services: the in-app purchase store front, ads, analytics, alerts, social and
	/// scores (each keeps one instance across scenes), and the products the store lists.
	/// </summary>
	static void Services()
	{
		// Prices pair by index with TechShopIAPManager.PRODUCT_ID_LIST. The loop runs over that
		// list, so a list longer than these five prices would make prices[i] throw
		// IndexOutOfRangeException.
		string[] prices = { "$0.99", "$0.99", "$4.99", "$9.99", "$19.99" };
		for (int i = 0; i < TechShopIAPManager.PRODUCT_ID_LIST.Length; i++)
			GoogleIAB.catalogue[TechShopIAPManager.PRODUCT_ID_LIST[i]] = prices[i];
		// The Amazon and Etcetera managers are stored as prefab transforms on their owners, not as
		// live components.
		var store = Make("PurchaseManager", null).AddComponent<TechShopIAPManager>();
		store.m_amazonManagerPrefab = Prefab(Make("AmazonIAPManager", null));
		Make("AnalyticsManager", null).AddComponent<AnalyticsManager>().m_androidApiKey = "example-key";
		Make("AdManager", null).AddComponent<AdManager>();
		Make("EtcManager", null).AddComponent<EtcManager>().m_androidEtcManager = Prefab(Make("EtceteraAndroidManager", null));
		Make("SocialManager", null).AddComponent<SocialManager>();
		Make("ScoreManager", null).AddComponent<ScoreManager>();
	}

	/// <summary>The tech shop: the shop manager (tagged "ShopManager") with its immediate-mode GUI.</summary>
	public static void BuildShop()
	{
		// Services are built only when PurchaseManager.GetInstance() returns null. A shop reached
		// from the boot scene reuses the instances made there instead of adding a second set of
		// managers.
		if (null == PurchaseManager.GetInstance())
			Services();
		var camera = Make("Shop Camera", null, new Vector3(0, 0, -10));
		// The MainCamera tag is what Camera.main looks up, so Describe reports this camera.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var shopObject = Make("TechShop", null);
		shopObject.tag = "ShopManager";
		// The shop manager's m_shopGui is the ShopTestGUI added to the same object.
		var shop = shopObject.AddComponent<TechShopManager>();
		shop.m_shopGui = shopObject.AddComponent<ShopTestGUI>();
	}

	/// <summary>
	/// The main menu: the title screen (play, objectives, options with music and sound toggles), the
	/// level list with the example level and the two tutorial levels, the difficulty select with its
	/// six days and the difficulty fields, the ability select and the objectives list.
	/// </summary>
	public static void BuildMenu()
	{
		var camera = Make("Menu Camera", null, new Vector3(0, 0, -10));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 5;
		Transform root = Make("Menus", null).transform;
		var menu = Make("MainMenu", root).AddComponent<MainMenu>();
		// Overwritten on every menu build, so it names only the most recently built MainMenu.
		CurrentMenu = menu;
		menu.m_audioManager = AudioManagerObject();
		menu.m_bottomDecoration = Make("BottomDecoration", root);

		var title = Make("TitleScreen", root);
		menu.m_titleScreen = title;
		// Each title button calls the MainMenu method whose name equals the button's name.
		// Renaming a handler means changing this string too.
		Button("PlayButton", title.transform, menu, "PlayButton");
		Button("ObjectivesButton", title.transform, menu, "ObjectivesButton");
		Button("OptionsButton", title.transform, menu, "OptionsButton");
		Button("StoreButton", title.transform, menu, "StoreButton");
		// The store button's target is this file's Shop index, which maps to BuildShop.
		menu.m_techShopSceneIndex = Shop;
		Make("Ads", root).AddComponent<AdDisplayer>();
		Make("ReviewRequester", root).AddComponent<ReviewRequester>();

		var optionsObject = Make("OptionsBox", root);
		var options = optionsObject.AddComponent<OptionsBox>();
		// The toggles call MainMenu's MusicToggle and SoundToggle, while OptionsBox keeps the
		// references. Describe prints each toggle with its StateName.
		options.m_musicToggleButton = Toggle("MusicToggle", optionsObject.transform, menu, "MusicToggle");
		options.m_soundToggleButton = Toggle("SoundToggle", optionsObject.transform, menu, "SoundToggle");
		menu.m_optionsBox = options;

		var levelsObject = Make("LevelList", root);
		var levels = levelsObject.AddComponent<LevelList>();
		levels.m_mainMenu = menu;
		// Each item pairs a display name with the registered index loaded for it. The item buttons
		// are made with no script or method of their own.
		levels.m_levels = new[]
		{
			new LevelListItem { m_name = "Example Level", m_sceneIndex = Level, m_button = Button("Level0Button", levelsObject.transform, null, "") },
			new LevelListItem { m_name = "Tutorial: The Basics", m_sceneIndex = Tutorial1, m_button = Button("Level1Button", levelsObject.transform, null, "") },
			new LevelListItem { m_name = "Tutorial: Advanced", m_sceneIndex = Tutorial2, m_button = Button("Level2Button", levelsObject.transform, null, "") },
		};
		levels.m_backButton = Button("LevelsBackButton", levelsObject.transform, levels, "BackButton");
		menu.m_levelList = levels;

		var difficultyObject = Make("DifficultySelect", root);
		var difficulty = difficultyObject.AddComponent<DifficultySelectMenu>();
		Transform d = difficultyObject.transform;
		difficulty.m_mainMenu = menu;
		difficulty.m_levelsList = levels;
		difficulty.m_levelLabel = Text("LevelName", d, "");
		difficulty.m_difficultyLabel = Text("DayName", d, "");
		difficulty.m_statsText = Text("DayStats", d, "");
		// The six handler names pair by index with buttons Day0 to Day5. Each button gets its Day
		// text label as a child, and m_difficultyButtons[i] holds both.
		string[] days = { "SelectPrologue", "SelectDayOne", "SelectDayTwo", "SelectDayThree", "SelectDayFour", "SelectEndless" };
		difficulty.m_difficultyButtons = new DifficultyButton[days.Length];
		for (int i = 0; i < days.Length; i++)
		{
			UIButton dayButton = Button("Day" + i + "Button", d, difficulty, days[i]);
			difficulty.m_difficultyButtons[i] = new DifficultyButton { m_button = dayButton, m_text = Text("Day" + i + "Text", dayButton.transform, "") };
		}
		difficulty.m_playButton = Button("DifficultyPlayButton", d, difficulty, "PlayButton");
		Button("DifficultyBackButton", d, difficulty, "BackToLevelsMenu");
		// Each field pairs a UITextField with a DifficultyField that names the value it adjusts.
		// Describe prints the field's content in quotes, and these are the fields the type command
		// targets by name.
		DifficultyTextField("WaveOffsetField", d, DifficultyValues.WaveOffset);
		DifficultyTextField("WaveScalingField", d, DifficultyValues.WaveScaling);
		DifficultyTextField("PlayerLifeField", d, DifficultyValues.PlayerLife);
		levels.m_difficultySelectMenu = difficulty;
		menu.m_difficultySelectMenu = difficulty;

		var abilityObject = Make("AbilitySelect", root);
		var ability = abilityObject.AddComponent<AbilitySelectMenu>();
		Transform a = abilityObject.transform;
		ability.m_difficultySelectMenu = difficulty;
		ability.m_levelsList = levels;
		// Each inner button and lock icon is parented to its outer button's transform. Only the
		// outer buttons call AbilitySelectMenu handlers; the inner buttons and locks have none.
		ability.m_bombButton = Button("BombButton", a, ability, "BombButton");
		ability.m_bombInnerButton = Button("BombInner", ability.m_bombButton.transform, null, "");
		ability.m_energyBallButton = Button("EnergyBallButton", a, ability, "EnergyBallButton");
		ability.m_energyBallInnerButton = Button("EnergyBallInner", ability.m_energyBallButton.transform, null, "");
		ability.m_energyBallLockIcon = Button("EnergyBallLock", ability.m_energyBallButton.transform, null, "");
		ability.m_resourceBonusButton = Button("ResourceBonusButton", a, ability, "ResourceBonusButton");
		ability.m_resourceBonusInnerButton = Button("ResourceBonusInner", ability.m_resourceBonusButton.transform, null, "");
		ability.m_resourceBonusLockIcon = Button("ResourceBonusLock", ability.m_resourceBonusButton.transform, null, "");
		ability.m_miniFreezeButton = Button("MiniFreezeButton", a, ability, "MiniFreezeButton");
		ability.m_miniFreezeInnerButton = Button("MiniFreezeInner", ability.m_miniFreezeButton.transform, null, "");
		ability.m_miniFreezeLockIcon = Button("MiniFreezeLock", ability.m_miniFreezeButton.transform, null, "");
		ability.m_minorLifeBoostButton = Button("MinorBoostButton", a, ability, "MinorBoostButton");
		ability.m_minorLifeBoostInnerButton = Button("MinorBoostInner", ability.m_minorLifeBoostButton.transform, null, "");
		ability.m_minorLifeBoostQuantityLabel = Text("MinorBoostQuantity", a, "");
		ability.m_minorLifeBoostLabel = Text("MinorBoostLabel", a, "Minor Life Boost");
		ability.m_majorLifeBoostButton = Button("MajorBoostButton", a, ability, "MajorBoostButton");
		ability.m_majorLifeBoostInnerButton = Button("MajorBoostInner", ability.m_majorLifeBoostButton.transform, null, "");
		ability.m_majorLifeBoostQuantityLabel = Text("MajorBoostQuantity", a, "");
		ability.m_majorLifeBoostLabel = Text("MajorBoostLabel", a, "Major Life Boost");
		ability.m_selectBoostLabel = Text("SelectBoostLabel", a, "Select a life boost");
		ability.m_selectAbilitiesLabel = Text("SelectAbilitiesLabel", a, "Select two abilities");
		ability.m_playButton = Button("AbilityPlayButton", a, ability, "PlayButton");
		ability.m_backButton = Button("AbilityBackButton", a, ability, "BackToDifficultySelect");
		difficulty.m_abilitySelectMenu = ability;
		menu.m_abilitySelectMenu = ability;

		var objectivesObject = Make("ObjectivesMenu", root);
		var objectives = objectivesObject.AddComponent<ObjectivesMenu>();
		Transform o = objectivesObject.transform;
		objectives.m_mainMenu = menu;
		objectives.m_label = Text("ObjectivesLabel", o, "Objectives");
		objectives.m_scrollUpButton = Button("ScrollUpButton", o, objectives, "ScrollUpButton");
		objectives.m_scrollDownButton = Button("ScrollDownButton", o, objectives, "ScrollDownButton");
		objectives.m_objectivesList = Make("ObjectivesList", o).AddComponent<UIScrollList>();
		objectives.m_backButton = Button("ObjectivesBackButton", o, objectives, "BackToMainMenu");
		objectives.m_gameCenterButton = Button("GameCenterButton", o, objectives, "GameCenterButton");
		// The list items come from a prefab built at the root rather than from objects under the
		// menu.
		objectives.m_objectiveListItemPrefab = ObjectiveItemPrefab();
		menu.m_objectivesMenu = objectives;
	}

	/// <summary>
	/// Unlike Button, a toggle gets no renderer, collider or size.
	/// </summary>
	static UIStateToggleBtn Toggle(string name, Transform parent, MonoBehaviour script, string method)
	{
		var toggle = Make(name, parent).AddComponent<UIStateToggleBtn>();
		toggle.scriptWithMethodToInvoke = script;
		toggle.methodToInvoke = method;
		return toggle;
	}

	static void DifficultyTextField(string name, Transform parent, DifficultyValues value)
	{
		var go = Make(name, parent);
		go.AddComponent<UITextField>();
		go.AddComponent<DifficultyField>().m_valueToAdjust = value;
	}

	/// <summary>
	/// The row's UIListItem height is 1. Its title, description, progress labels and both status
	/// icons are children of the row, and the description is limited to a maximum width of 400.
	/// </summary>
	static GameObject ObjectiveItemPrefab()
	{
		var go = Make("ObjectiveItem", null);
		go.AddComponent<UIListItem>().height = 1;
		var item = go.AddComponent<ObjectiveListItem>();
		item.m_titleLabel = Text("Title", go.transform, "");
		item.m_descriptionLabel = Text("Description", go.transform, "");
		item.m_descriptionLabel.maxWidth = 400;
		item.m_progressLabel = Text("Progress", go.transform, "");
		item.m_completeIcon = Button("Complete", go.transform, null, "");
		item.m_incompleteIcon = Button("Incomplete", go.transform, null, "");
		return Prefab(go).gameObject;
	}

	// ------------------------------------------------------------------ level

	/// <summary>
	/// A 10 x 8 board of 2-unit squares centred on the origin, with a dynamic ground path from the
	/// west edge, a flight path across it, waves, the towers of every type, the HUD with its
	/// controls, the cameras and the commander abilities. Map 0 is the example level: two walls bend
	/// the route, three waves, creeps tougher from day to day. Map 1 is the first tutorial's open
	/// board with the five waves it walks through and one more; map 2 the second tutorial's board
	/// with a near exit down a short corridor and a far one, five waves with a titan and a research
	/// wave, and one more.
	/// </summary>
	public static void BuildLevel(int map)
	{
		// Current is replaced before anything is built, so code that reads it during the build
		// already sees the new, partly filled object.
		var level = new LevelObjects();
		Current = level;

		// The router persists from the boot scene; a level started on its own gets one that only
		// answers the resolution bucket.
		if (null == UIRouter.GetInstance())
			Make("UIRouter", null).AddComponent<UIRouter>().enabled = false;

		// The camera looks straight down (pitch 90) from 30 units above the board centre at x -1,
		// z -1. Describe prints this as pitch 90.
		var mainCamera = Make("Main Camera", null, new Vector3(-1, 30, -1));
		mainCamera.tag = "MainCamera";
		mainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		mainCamera.AddComponent<Camera>().orthographicSize = 10;
		var cameraControl = mainCamera.AddComponent<CameraControl>();
		cameraControl.m_zoomCloseLimit = 5;
		cameraControl.m_zoomFarLimit = 40;
		// The view centre stays over the board.
		cameraControl.m_horizontalLimit = new Rect(-11, -9, Columns * SquareSize, Rows * SquareSize);
		var secondaryHolder = Make("Secondary Camera Holder", null);
		var secondaryCamera = Make("Secondary Camera", secondaryHolder.transform);
		// The secondary camera lives under its own holder and starts disabled. GameControl
		// receives its Camera component.
		secondaryCamera.AddComponent<Camera>().enabled = false;

		// The UI camera sits far from the board at x 2000. BuildHud parents the HUD to it, 10
		// units along its z axis.
		var uiCamera = Make("UI Camera", null, new Vector3(2000, 0, 0)).AddComponent<Camera>();
		uiCamera.orthographicSize = 5;
		// EZ GUI's manager, its drag threshold scaled to the screen's density.
		Make("UIManager", null).AddComponent<UIManager>().gameObject.AddComponent<DPIScaleUIManager>();

		// Centred at y -0.5 with a height of 1, the ground's top face lies at y 0, the height at
		// which SquareCentre places square centres.
		var ground = Make("Ground", null, new Vector3(-1, -0.5f, -1));
		ground.layer = GroundLayer;
		Box(ground, new Vector3(Columns * SquareSize, 1, Rows * SquareSize));

		// Square (x, z) is centred at ((x - 5) * 2, 0, (z - 4) * 2); the grid manager sits half a
		// square before the centre square, as GridManager lays the squares out from its corner.
		var gridObject = Make("GridManager", null, new Vector3(-1, 0, -1));
		gridObject.AddComponent<MeshFilter>();
		gridObject.AddComponent<MeshRenderer>();
		var gridManager = gridObject.AddComponent<GridManager>();
		gridManager.m_collidersAreInclusive = false;

		var astar = Make("A*", null).AddComponent<AstarPath>();
		// One node per square, centred on the board like the ground. Only layer 10 is in the
		// collision mask (1 << 10 = 1024), so the grid-collider-layer boxes at the spawn and exits
		// are left out of the A* collision check.
		var graph = new Pathfinding.GridGraph { width = Columns, depth = Rows, nodeSize = SquareSize, center = new Vector3(-1, 0, -1), collisionMask = 1 << ObstacleLayer };
		astar.astarData.graphs = new Pathfinding.NavGraph[] { graph };

		if (0 == map)
		{
			// Two walls (path obstacles) make the route bend: squares (3, 0..5) and (6, 2..7).
			for (int z = 0; z <= 5; z++) Obstacle(3, z);
			// The first wall leaves rows 6 and 7 open and the second leaves rows 0 and 1 open. The
			// route from (0, 4) to (9, 4) therefore goes north round column 3 and south round
			// column 6.
			for (int z = 2; z <= 7; z++) Obstacle(6, z);
		}
		else if (2 == map)
		{
			// The corridor (3, 0..2) leads down to the near exit at (3, 0).
			for (int z = 0; z <= 2; z++) { Obstacle(2, z); Obstacle(4, z); }
		}

		AudioManager audioManager = AudioManagerObject();

		Transform pathIndicator = PathIndicatorPrefab();
		// Map 1 spawns on row 5 (world z 2) and the other maps on row 4 (world z 0).
		int spawnRow = 1 == map ? 5 : 4;
		var exits = new List<Vector3> { SquareCentre(9, spawnRow) };
		// On map 2 the near exit goes first, so the exits are (-4, 0, -8) and then the far exit at
		// (8, 0, 0).
		if (2 == map) exits.Insert(0, SquareCentre(3, 0));
		// The spawn and exit squares take no tower.
		Obstacle(0, spawnRow, GridColliderLayer);
		Obstacle(9, spawnRow, GridColliderLayer);
		if (2 == map) Obstacle(3, 0, GridColliderLayer);
		// Both paths share one path-indicator prefab.
		level.GroundPath = GroundPath(pathIndicator, SquareCentre(0, spawnRow), exits.ToArray());
		level.FlightPath = FlightPath(pathIndicator);

		// The arguments are name, flying, hit points and speed. Scout and titan are used only by
		// maps 1 and 2, and only the titan is marked as a boss.
		level.GroundCreep = CreepPrefab("Crawler", false, 12, 3);
		level.FlyingCreep = CreepPrefab("Drone", true, 8, 4);
		Creep scout = CreepPrefab("Scout", false, 3, 3);
		Creep titan = CreepPrefab("Titan", false, 30, 2);
		titan.m_isBoss = true;

		// The example level's creeps are tougher from day to day (prologue, days 1 to 4).
		float[] dayHpScaling = 0 == map ? new float[] { 1.0f, 1.3f, 1.6f, 2.0f, 2.5f } : new float[] { 1.0f };
		var spawnManager = Make("SpawnManager", null).AddComponent<SpawnManager>();
		spawnManager.m_spawnPaths = new SpawnPath[] { level.GroundPath, level.FlightPath };
		spawnManager.m_flightPathMeshRenderers = new MeshRenderer[] { level.FlightPath.GetComponent<MeshRenderer>() };
		// The first wave waits 1 second and later waves come 6 seconds apart.
		spawnManager.m_generalSettings = new GeneralSettings { m_initialDelaySeconds = 1, m_waveIntervalSeconds = 6 };
		// Map 0 has three waves: three crawlers, two drones on the flight path, then four
		// crawlers. Map 1 has six, the fourth a lone drone; map 2 has six, the fourth a lone
		// titan. Every day's single scaling node sits at wave index 1 with a tenth of that day's
		// scale, so day 4 on map 0 gives 0.1 x 2.5 = 0.25. No wave differences are defined.
		spawnManager.m_regularModeSettings = new RegularModeSettings
		{
			m_waveScaling = Array.ConvertAll(dayHpScaling, scale => new WaveScalingNodeList { m_waveScalingNodes = new WaveScalingDifficultyNode[] { new WaveScalingDifficultyNode { m_waveIndex = 1, m_creepHpScale = 0.1f * scale } } }),
			m_baseHpScaling = dayHpScaling,
			m_spawnWaves = 0 == map ? new SpawnWave[]
			{
				Wave(spawnManager.transform, "Wave1", level.GroundCreep, 3, level.GroundPath),
				Wave(spawnManager.transform, "Wave2", level.FlyingCreep, 2, level.FlightPath),
				Wave(spawnManager.transform, "Wave3", level.GroundCreep, 4, level.GroundPath),
			} : 1 == map ? new SpawnWave[]
			{
				Wave(spawnManager.transform, "Wave1", scout, 1, level.GroundPath),
				Wave(spawnManager.transform, "Wave2", scout, 1, level.GroundPath),
				Wave(spawnManager.transform, "Wave3", scout, 12, level.GroundPath),
				Wave(spawnManager.transform, "Wave4", level.FlyingCreep, 1, level.FlightPath),
				Wave(spawnManager.transform, "Wave5", scout, 3, level.GroundPath),
				Wave(spawnManager.transform, "Wave6", scout, 4, level.GroundPath),
			} : new SpawnWave[]
			{
				Wave(spawnManager.transform, "Wave1", scout, 2, level.GroundPath),
				Wave(spawnManager.transform, "Wave2", scout, 3, level.GroundPath),
				Wave(spawnManager.transform, "Wave3", scout, 3, level.GroundPath),
				Wave(spawnManager.transform, "Wave4", titan, 1, level.GroundPath),
				Wave(spawnManager.transform, "Wave5", scout, 3, level.GroundPath),
				Wave(spawnManager.transform, "Wave6", scout, 4, level.GroundPath),
			},
			m_spawnWaveDifferences = new SpawnWaveDiffList[0],
		};

		// After the altitude the arguments are tier, cost, damage, range, cooldown and upgrade.
		// The inner call builds the tier-two prefab first and passes it as the tier-one tower's
		// upgrade, so the gun and skywatch towers have two tiers and the others have one.
		level.GunTower = TowerPrefab("Gun", TowerType.Gun, TowerAttackAltitude.Ground, 1, 30, 4, 6, 1.0f,
			TowerPrefab("Gun", TowerType.Gun, TowerAttackAltitude.Ground, 2, 40, 8, 7, 0.8f, null));
		level.SkywatchTower = TowerPrefab("Skywatch", TowerType.Skywatch, TowerAttackAltitude.Air, 1, 40, 6, 8, 1.0f,
			TowerPrefab("Skywatch", TowerType.Skywatch, TowerAttackAltitude.Air, 2, 50, 10, 9, 0.8f, null));
		// The comm tower deals no damage, targets by resource and adds a 0.5 resource gain bonus.
		level.CommTower = TowerPrefab("Comm", TowerType.Comm, TowerAttackAltitude.Ground, 1, 30, 0, 6, 1.0f, null);
		level.CommTower.m_towerTargetingType = TowerTargetingType.Resource;
		level.CommTower.m_resourceGainBonus = 0.5f;
		// The holding tower slows by a factor of 0.3 for 2 seconds, and the disruption tower below
		// by 0.5 for 1.5 seconds.
		level.HoldingTower = TowerPrefab("Holding", TowerType.Holding, TowerAttackAltitude.Ground, 1, 30, 2, 6, 1.0f, null);
		level.HoldingTower.m_slowType = SlowEffectType.HoldingTower;
		level.HoldingTower.m_slowFactor = 0.3f;
		level.HoldingTower.m_slowDuration = 2;
		Tower disruption = TowerPrefab("Disruption", TowerType.Disruption, TowerAttackAltitude.Both, 1, 30, 1, 5, 1.0f, null);
		disruption.m_slowType = SlowEffectType.DisruptionTower;
		disruption.m_slowFactor = 0.5f;
		disruption.m_slowDuration = 1.5f;
		disruption.m_towerTargetingType = TowerTargetingType.RadiusEffect;
		// The disruption tower's secondary prefab is a zero-cost tier-one lightning tower.
		disruption.m_secondaryTowerPrefab = TowerPrefab("DisruptionLightning", TowerType.DisruptionLightning, TowerAttackAltitude.Both, 1, 0, 1, 5, 1.0f, null);
		// The flame tower's damage over time comes as three ticks of 2, half a second apart.
		Tower flame = TowerPrefab("Flame", TowerType.Flame, TowerAttackAltitude.Ground, 1, 30, 1, 5, 1.0f, null);
		flame.m_damageOverTimeType = DamageOverTimeEffectType.FlameTower;
		flame.m_damageOverTimeTicks = 3;
		flame.m_damageOverTimeTickInterval = 0.5f;
		flame.m_damageOverTimeTickDamage = 2;
		Make("Flames", flame.transform).AddComponent<ParticleAnimator>();
		Tower mortar = TowerPrefab("Mortar", TowerType.Mortar, TowerAttackAltitude.Ground, 1, 30, 4, 7, 1.5f, null);
		mortar.m_splashRadius = 2;
		Tower reaping = TowerPrefab("Reaping", TowerType.Reaping, TowerAttackAltitude.Ground, 1, 30, 4, 6, 1.0f, null);
		Tower rocket = TowerPrefab("Rocket", TowerType.Rocket, TowerAttackAltitude.Both, 1, 40, 10, 9, 2.0f, null);
		// The build selector fills each category's buttons in this order.
		level.Towers = new[] { level.GunTower, level.SkywatchTower, reaping, flame, mortar, rocket, level.CommTower, disruption, level.HoldingTower };

		var gameControlObject = Make("GameControl", null);
		var gameControl = gameControlObject.AddComponent<GameControl>();
		// PointBuildControl sits on the same object as GameControl.
		var pointBuildControl = gameControlObject.AddComponent<PointBuildControl>();
		level.GameControl = gameControl;
		gameControl.m_spawnManager = spawnManager;
		gameControl.m_gridManager = gridManager;
		gameControl.m_pointBuildControl = pointBuildControl;
		gameControl.m_audioManager = audioManager;
		gameControl.m_cameraControl = cameraControl;
		gameControl.m_secondaryCamera = secondaryCamera.GetComponent<Camera>();
		gameControl.m_commanderAbilityPrefabs = AbilityPrefabs();
		gameControl.m_gridSize = new GameControl.GridDimensions(Columns, Rows);
		gameControl.m_gridSquareSize = SquareSize;
		// Map 0 starts with 100 resources and the tutorials with 400. At 30 per gun tower that is
		// three guns against thirteen.
		gameControl.m_startingResources = 0 == map ? 100 : 400;
		// The second tutorial announces one research wave, the fifth.
		if (2 == map) gameControl.m_numTrophyWaves = 1;
		var indicator = Make("SelectionIndicator", null);
		indicator.AddComponent<MeshRenderer>();
		gameControl.m_selectionIndicator = indicator.transform;
		// These back references are set only once GameControl exists.
		gridManager.m_gameControl = gameControl;
		cameraControl.m_gameControl = gameControl;

		// The HUD is built last because it needs GameControl and the full tower list. The tutorial
		// handlers are added after it.
		level.Hud = BuildHud(gameControl, uiCamera, level.Towers);
		gameControl.m_hud = level.Hud;
		if (1 == map) Make("Tutorial", null).AddComponent<TutorialHandler1>();
		if (2 == map) Make("Tutorial", null).AddComponent<TutorialHandler2>();
	}

	/// <summary>
	/// Column 5, row 4 maps to the origin. For example, (0, 4) gives (-10, 0, 0), the map-0 spawn,
	/// and (9, 4) gives (8, 0, 0). Obstacle uses the same formula with y 0.5.
	/// </summary>
	public static Vector3 SquareCentre(int x, int z)
	{
		return new Vector3((x - 5) * SquareSize, 0, (z - 4) * SquareSize);
	}

	/// <summary>The commander abilities: bomb, energy ball, big freeze and mini freeze.</summary>
	static CommanderAbilityPrefabs AbilityPrefabs()
	{
		// The bomb keeps its body under an inner holder, has an AudioSource holding a half-second
		// explosion clip, and uses 10 for both drop height and initial velocity.
		var bombObject = Make("DroppedBomb", null);
		var bomb = bombObject.AddComponent<DroppedBomb>();
		bomb.m_innerHolder = Make("BombBody", bombObject.transform).transform;
		bomb.m_innerHolder.gameObject.AddComponent<MeshRenderer>();
		bombObject.AddComponent<AudioSource>().clip = new AudioClip { name = "explosion", length = 0.5f };
		bomb.m_dropHeight = 10;
		bomb.m_initialVelocity = 10;

		var ballObject = Make("EnergyBall", null);
		var ball = ballObject.AddComponent<EnergyBall>();
		ball.m_outerHolder = Make("Outer", ballObject.transform).transform;
		ball.m_innerHolder = Make("Inner", ball.m_outerHolder).transform;
		// The energy ball follows a spawn path at speed 8. Its trigger sphere has radius 0.8 and
		// is centred 0.5 above the ball's origin.
		var follower = ballObject.AddComponent<SpawnPathFollower>();
		follower.m_movementSpeed = 8;
		var trigger = ballObject.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 0.8f;
		trigger.center = new Vector3(0, 0.5f, 0);

		return new CommanderAbilityPrefabs
		{
			m_droppedBombPrefab = Prefab(bombObject),
			m_energyBallPrefab = Prefab(ballObject),
			m_timeFreezePrefab = FreezePrefab("TimeFreeze", false, 8, 30),
			m_miniFreezePrefab = FreezePrefab("MiniFreeze", true, 5, 4),
		};
	}

	/// <summary>
	/// The big freeze lasts 8 seconds with a 30-unit shockwave radius, and the mini freeze 5
	/// seconds with 4. Both drop from height 10 and use laser speeds of 40 and a 1-second beam.
	/// </summary>
	static Transform FreezePrefab(string name, bool mini, float duration, float radius)
	{
		var go = Make(name, null);
		var freeze = go.AddComponent<TimeFreeze>();
		freeze.m_isMiniFreeze = mini;
		freeze.m_freezeDuration = duration;
		freeze.m_shockwaveRadius = radius;
		freeze.m_dropHeight = 10;
		freeze.m_laserVelocityIn = 40;
		freeze.m_laserVelocityOut = 40;
		freeze.m_beamDuration = 1;
		var ring = Make(name + "Ring", go.transform);
		ring.AddComponent<MeshRenderer>();
		// The shockwave ring starts with zero x and z scale.
		ring.transform.localScale = new Vector3(0, 1, 0);
		freeze.m_shockwaveTransform = ring.transform;
		return Prefab(go);
	}

	/// <summary>
	/// A box 1.8 units square (0.9 of a square) and 1 high, centred at y 0.5, so it spans y 0 to 1
	/// and leaves a 0.2 gap between neighbouring walls. The default layer makes it a path obstacle,
	/// while the spawn and exit squares pass GridColliderLayer.
	/// </summary>
	static void Obstacle(int x, int z, int layer = ObstacleLayer)
	{
		var wall = Make("Wall " + x + "," + z, null, new Vector3((x - 5) * SquareSize, 0.5f, (z - 4) * SquareSize));
		wall.layer = layer;
		Box(wall, new Vector3(SquareSize * 0.9f, 1, SquareSize * 0.9f));
	}

	/// <summary>
	/// The path indicator's arrow renderer uses green for an unblocked path and red for a blocked
	/// one.
	/// </summary>
	static Transform PathIndicatorPrefab()
	{
		var go = Make("PathIndicator", null);
		var indicator = go.AddComponent<PathIndicator>();
		indicator.m_childRenderer = Make("Arrow", go.transform).AddComponent<MeshRenderer>();
		indicator.m_pathUnblockedColor = Color.green;
		indicator.m_pathBlockedColor = Color.red;
		return Prefab(go);
	}

	/// <summary>
	/// The path runs dynamically from the Spawn child to the exit children, and the same exit
	/// transforms serve as destinations and exit indicators. The fixed waypoint array is empty
	/// rather than null. The portal's glow emitter starts with emit off.
	/// </summary>
	static SpawnPath GroundPath(Transform pathIndicator, Vector3 spawn, Vector3[] exits)
	{
		var go = Make("GroundPath", null);
		var path = go.AddComponent<SpawnPath>();
		path.m_pathingMode = SpawnPathingMode.DynamicPath;
		path.m_dynamicPathSource = Make("Spawn", go.transform, spawn).transform;
		var exitTransforms = new Transform[exits.Length];
		for (int i = 0; i < exits.Length; i++) exitTransforms[i] = Make("Exit" + i, go.transform, exits[i]).transform;
		path.m_dynamicPathDestinations = exitTransforms;
		path.m_exitIndicators = exitTransforms;
		path.m_fixedPathWaypoints = new Transform[0];
		path.m_pathIndicator = pathIndicator;
		var portal = Make("Portal", go.transform, spawn);
		path.m_portalEmitter = Make("PortalGlow", portal.transform).AddComponent<ParticleEmitter>();
		path.m_portalEmitter.emit = false;
		return path;
	}

	/// <summary>
	/// Seven fixed waypoints at height 3 run east along z -6 from x -10, then north along x 0, then
	/// east along z 6 to x 8. The MeshRenderer is the one SpawnManager lists in
	/// m_flightPathMeshRenderers.
	/// </summary>
	static SpawnPath FlightPath(Transform pathIndicator)
	{
		var go = Make("FlightPath", null);
		go.AddComponent<MeshRenderer>();
		var path = go.AddComponent<SpawnPath>();
		path.m_pathingMode = SpawnPathingMode.FixedPath;
		path.m_isFlightPath = true;
		path.m_fixedPathWaypoints = new Transform[]
		{
			Make("Fly0", go.transform, new Vector3(-10, 3, -6)).transform,
			Make("Fly1", go.transform, new Vector3(-5, 3, -6)).transform,
			Make("Fly2", go.transform, new Vector3(0, 3, -6)).transform,
			Make("Fly3", go.transform, new Vector3(0, 3, 0)).transform,
			Make("Fly4", go.transform, new Vector3(0, 3, 6)).transform,
			Make("Fly5", go.transform, new Vector3(4, 3, 6)).transform,
			Make("Fly6", go.transform, new Vector3(8, 3, 6)).transform,
		};
		path.m_dynamicPathDestinations = new Transform[0];
		path.m_exitIndicators = new Transform[0];
		path.m_pathIndicator = pathIndicator;
		return path;
	}

	/// <summary>
	/// Each wave has one spawn group with 1.5 seconds between spawns. The stats override is a fresh
	/// object, and the advanced config and alternative groups are empty arrays rather than null.
	/// </summary>
	static SpawnWave Wave(Transform parent, string name, Creep creep, int count, SpawnPath path)
	{
		var go = Make(name, parent);
		var wave = go.AddComponent<SpawnWave>();
		wave.m_creepStatsOverride = new CreepStatsOverride();
		var group = Make(name + "Group", go.transform).AddComponent<SpawnGroup>();
		group.m_creepPrefab = creep;
		group.m_numberOfCreeps = count;
		group.m_timeBetweenSpawns = 1.5f;
		group.m_spawnPath = path;
		group.m_advancedGroupConfig = new AdvancedSpawnGroupConfig { m_creepPrefabs = new Creep[0], m_spawnDelays = new float[0] };
		group.m_alternativeGroups = new SpawnGroup[0];
		wave.m_spawnGroups = new SpawnGroup[] { group };
		return wave;
	}

	/// <summary>
	/// Every creep is worth 5 resources, 100 score and 2 tech points. Its body, collider and
	/// targeting centre sit 0.5 up, and the collider box is 0.8 x 1 x 0.8. The life bar and the
	/// holding spiral are separate prefabs that the creep references.
	/// </summary>
	static Creep CreepPrefab(string name, bool flying, float hitPoints, float speed)
	{
		var go = Make(name, null);
		var creep = go.AddComponent<Creep>();
		creep.m_displayName = name;
		creep.m_isFlying = flying;
		creep.m_maxHitPoints = hitPoints;
		creep.m_movementSpeed = speed;
		creep.m_resourceValue = 5;
		creep.m_scoreValue = 100;
		creep.m_techPoints = 2;
		creep.m_useSmoothTurns = false;
		var body = Make("Body", go.transform, new Vector3(0, 0.5f, 0));
		creep.m_renderer = body.AddComponent<MeshRenderer>();
		creep.m_bodyTransform = body.transform;
		var colliderObject = Make("Collider", go.transform, new Vector3(0, 0.5f, 0));
		Box(colliderObject, new Vector3(0.8f, 1, 0.8f));
		creep.m_targetingCenter = Make("TargetingCenter", go.transform, new Vector3(0, 0.5f, 0)).transform;
		creep.m_trophyAura = Make("TrophyAura", go.transform).transform;
		var lifeBar = Make(name + "LifeBar", null);
		lifeBar.AddComponent<LifeBar>().m_bar = Make("Bar", lifeBar.transform).transform;
		creep.m_lifeBarPrefab = Prefab(lifeBar).gameObject;
		// The spiral a creep shows while held by a holding tower with tier-three tech.
		var spiralObject = Make(name + "HoldingSpiral", null);
		var spiral = spiralObject.AddComponent<SpiralEffect>();
		spiral.m_innerTransform = Make("Inner", spiralObject.transform).transform;
		spiral.m_trailRenderer = Make("Trail", spiral.m_innerTransform, new Vector3(1, 0, 0)).AddComponent<TrailRenderer>();
		creep.m_holdingSpiralEffectPrefab = Prefab(spiralObject);
		// Prefab returns a transform, so GetComponent is used to get back the Creep on it.
		return Prefab(go).GetComponent<Creep>();
	}

	/// <summary>
	/// The nine flags are derived from the type, so each of the nine matching types sets exactly
	/// one. DisruptionLightning matches none of them and sets no flag. The object is named from
	/// name, "Tower" and the tier, for example GunTower2.
	/// </summary>
	static Tower TowerPrefab(string name, TowerType type, TowerAttackAltitude altitude, int level, int cost, float damage, float range, float cooldown, Tower upgrade)
	{
		var go = Make(name + "Tower" + level, null);
		var tower = go.AddComponent<Tower>();
		tower.m_towerName = name;
		tower.m_towerType = type;
		tower.m_towerAttackAltitude = altitude;
		tower.m_towerLevel = level;
		tower.m_resourceCost = cost;
		tower.m_damage = damage;
		tower.m_range = range;
		tower.m_cooldown = cooldown;
		tower.m_isGunTower = TowerType.Gun == type;
		tower.m_isSkywatchTower = TowerType.Skywatch == type;
		tower.m_isCommTower = TowerType.Comm == type;
		tower.m_isHoldingTower = TowerType.Holding == type;
		tower.m_isDisruptionTower = TowerType.Disruption == type;
		tower.m_isFlameTower = TowerType.Flame == type;
		tower.m_isMortarTower = TowerType.Mortar == type;
		tower.m_isReapingTower = TowerType.Reaping == type;
		tower.m_isRocketTower = TowerType.Rocket == type;
		if (tower.m_isReapingTower)
		{
			var circle = Make("ReapingCircle", go.transform);
			circle.AddComponent<MeshRenderer>();
			tower.m_reapingCircle = circle.AddComponent<ReapingCircle>();
		}
		tower.m_upgradePrefab = upgrade;
		tower.m_targetingEmitters = new ParticleEmitter[0];
		// The collider is 1.6 x 2 x 1.6 and raised by 1, so it spans y 0 to 2 above the tower's
		// base.
		Box(go, new Vector3(1.6f, 2, 1.6f)).center = new Vector3(0, 1, 0);
		var towerBase = Make("base", go.transform);
		towerBase.AddComponent<MeshRenderer>();
		// The turret, 1.5 up, is the horizontal pivot. The firing points and, for gun towers, the
		// laser sight hang under it, so they turn with it.
		tower.m_horizontalPivot = Make("Turret", go.transform, new Vector3(0, 1.5f, 0)).transform;
		if (TowerType.Comm == type)
			tower.m_horizontalPivot.gameObject.AddComponent<RotateSlowly>();
		tower.m_firingPoints = Make("FiringPoints", tower.m_horizontalPivot).transform;
		if (TowerType.Gun == type)
		{
			// The laser sight that gun tier-two tech shows on a titan.
			var sight = Make("LaserSight", tower.m_horizontalPivot);
			sight.AddComponent<MeshRenderer>();
			tower.m_gunLaserSight = sight.AddComponent<GunLaserSight>();
			// The laser sight starts inactive.
			sight.SetActive(false);
		}
		Make("Muzzle", tower.m_firingPoints, new Vector3(0, 0, 0.5f));

		// Every tower gets all three attack prefabs, one per tier, whatever its own tier is.
		tower.m_towerAttackPrefab = AttackPrefab(name + "Shot", type, 1);
		tower.m_towerAttackPrefabTwo = AttackPrefab(name + "ShotTwo", type, 2);
		tower.m_towerAttackPrefabThree = AttackPrefab(name + "ShotThree", type, 3);

		var smoke = Make(name + "UpgradeSmoke", null);
		smoke.AddComponent<ParticleEmitter>();
		// One smoke prefab serves both normal and fast upgrades.
		tower.m_upgradeSmokePrefab = Prefab(smoke);
		tower.m_fastUpgradeSmokePrefab = tower.m_upgradeSmokePrefab;
		return Prefab(go).GetComponent<Tower>();
	}

	/// <summary>
	/// A tower's attack (tiers 2 and 3 are what its tech swaps in) with the weapon class its type's
	/// code drives: bullets, pulse lasers, mortar shells and reaping bolts (the chaotic bolt at tier
	/// 2) fly as projectiles; rockets and the disruption tower's lightning as missiles; the
	/// disruption tower sends shockwaves, the flame tower a line of fire, and the holding tower
	/// holds with a beam, or at once with its tier-two attack. The comm tower's has none.
	/// </summary>
	static Transform AttackPrefab(string name, TowerType type, int tier)
	{
		var shot = Make(name, null);
		shot.AddComponent<MeshRenderer>();
		switch (type)
		{
			case TowerType.Comm:
				break;
			case TowerType.Rocket:
			case TowerType.DisruptionLightning:
				shot.AddComponent<Missile>().m_speed = 20;
				break;
			case TowerType.Disruption:
				shot.AddComponent<Shockwave>();
				break;
			case TowerType.Flame:
				shot.AddComponent<LineEffect>().m_sphereCastRadius = 0.8f;
				break;
			case TowerType.Holding:
				// Tier 2 of the holding tower gets InstantDamage, while tiers 1 and 3 get a
				// LineRenderer and a continuously damaging Beam.
				if (2 == tier)
					shot.AddComponent<InstantDamage>();
				else
				{
					shot.AddComponent<LineRenderer>();
					shot.AddComponent<Beam>().m_continuousDamage = true;
				}
				break;
			default:
				// Of the types built here, gun, skywatch, mortar and reaping fall to this default.
				// Only the reaping tower's tier 2 changes the attack type.
				var projectile = shot.AddComponent<Projectile>();
				projectile.m_speed = 20;
				if (TowerType.Reaping == type && 2 == tier)
					projectile.m_towerAttackType = TowerAttackType.ChaoticReapingBolt;
				break;
		}
		return Prefab(shot);
	}

	// ------------------------------------------------------------------ HUD

	static HUD BuildHud(GameControl gameControl, Camera uiCamera, Tower[] towers)
	{
		// The HUD hangs under the UI camera, 10 units along its z axis, and is tagged "HUD".
		var hudObject = Make("HUD", uiCamera.transform, new Vector3(0, 0, 10));
		hudObject.tag = "HUD";
		var hud = hudObject.AddComponent<HUD>();
		Transform root = hudObject.transform;
		hud.m_gameControlCom = gameControl;
		hud.m_uiCamera = uiCamera;
		hud.m_resourceText = Text("ResourceText", root, "");
		hud.m_lifeText = Text("LifeText", root, "");
		hud.m_waveText = Text("WaveText", root, "");
		hud.m_playButton = Button("PlayButton", root, hud, "PlayButton");
		hud.m_pauseButton = Button("PauseButton", root, hud, "PauseButton");
		hud.m_fastForwardButton = Button("FastForwardButton", root, hud, "FastForwardButton");
		hud.m_flightPathButton = Button("FlightPathButton", root, hud, "FlightPathButton");
		// The three commander buttons call BombButton, TimeFreezeButton and EnergyBallButton on
		// the HUD by name.
		hud.m_commanderButton1 = Button("CommanderButton1", root, hud, "BombButton");
		hud.m_commanderButton2 = Button("CommanderButton2", root, hud, "TimeFreezeButton");
		hud.m_commanderButton3 = Button("CommanderButton3", root, hud, "EnergyBallButton");
		Button("MainMenuButton", root, hud, "MainMenuButton");
		hud.m_emphasisArrow = Make("EmphasisArrow", root).transform;
		hud.m_tutorialBuildSquareHighlight = Make("BuildSquareHighlight", null).transform;

		var waveIndicator = Make("WaveIndicator", root);
		waveIndicator.AddComponent<UIButton>();
		var indicator = waveIndicator.AddComponent<WaveIndicator>();
		indicator.m_label = Text("WaveLabel", waveIndicator.transform, "");
		indicator.m_titanIcon = Button("TitanIcon", waveIndicator.transform, null, "");
		indicator.m_researchIcon = Button("ResearchIcon", waveIndicator.transform, null, "");
		hud.m_waveIndicator = indicator;

		var message = Make("TutorialMessage", root);
		message.AddComponent<UIButton>();
		message.AddComponent<EZScreenPlacement>().renderCamera = uiCamera;
		var tutorialMessage = message.AddComponent<TutorialMessage>();
		// The OK button targets the HUD with an empty method name.
		tutorialMessage.m_okButton = Button("OkButton", message.transform, hud, "");
		tutorialMessage.m_message = Text("MessageText", message.transform, "");
		tutorialMessage.m_message.maxWidth = 300;
		hud.m_tutorialMessage = tutorialMessage;

		hud.m_towerSelector = BuildSelector(hud, root, towers);
		hud.m_towerSelectedDialog = BuildSelectedDialog(hud, root);
		// Records the selector's world position right after it is built under the HUD.
		hud.m_tutorialTowerSelectorTweenPos = hud.m_towerSelector.transform.position;
		return hud;
	}

	/// <summary>
	/// One category object per TowerCategory value, each given the towers whose CategoryOf matches,
	/// in the order of the towers array. With the nine towers here, Guns gets gun, skywatch and
	/// reaping; Artillery gets flame, mortar and rocket; Utility gets comm, disruption and holding.
	/// A category with no match gets an empty array.
	/// </summary>
	static TowerBuildSelector BuildSelector(HUD hud, Transform root, Tower[] towers)
	{
		var selectorObject = Make("TowerSelector", root);
		selectorObject.AddComponent<MeshRenderer>();
		Box(selectorObject, Vector3.one);
		var selector = selectorObject.AddComponent<TowerBuildSelector>();
		Transform s = selectorObject.transform;

		// The button is made with a null script, because the BackgroundButton it must call is
		// added to the button's own object afterwards and then assigned as its target for
		// ClearMenus.
		var background = Button("SelectorBackground", s, null, "ClearMenus");
		var backgroundScript = background.gameObject.AddComponent<BackgroundButton>();
		backgroundScript.m_hud = hud;
		background.scriptWithMethodToInvoke = backgroundScript;
		selector.m_backgroundButton = background;
		selector.m_backButton = Button("BackButton", s, selector, "BackButton");

		var infoObject = Make("TowerInfoDialog", s);
		var info = infoObject.AddComponent<TowerInfoDialog>();
		info.m_towerName = Text("TowerInfoName", infoObject.transform, "");
		info.m_towerName.gameObject.AddComponent<EZScreenPlacement>().renderCamera = hud.m_uiCamera;
		info.m_towerInfo = Text("TowerInfoText", infoObject.transform, "");
		info.m_towerInfo.gameObject.AddComponent<EZScreenPlacement>().renderCamera = hud.m_uiCamera;
		selector.m_towerInfoDialog = info;

		var categories = new List<TowerBuildSelectorCategory>();
		foreach (TowerCategory category in Enum.GetValues(typeof(TowerCategory)))
		{
			var categoryObject = Make("Category" + category, s);
			categoryObject.AddComponent<UIButton>();
			var cat = categoryObject.AddComponent<TowerBuildSelectorCategory>();
			cat.m_towerSelector = selector;
			cat.m_hud = hud;
			cat.m_available = true;
			cat.m_category = category;
			var buttons = new List<TowerButtonType>();
			foreach (Tower tower in towers)
			{
				if (CategoryOf(tower.m_towerType) != category) continue;
				// Tower buttons are parented to the selector, not to the category object. The
				// category transform is only stored on the button.
				buttons.Add(new TowerButtonType { m_type = tower.m_towerType, m_button = TowerButton(hud, s, tower, categoryObject.transform, background) });
			}
			cat.m_towerButtonTypes = buttons.ToArray();
			categories.Add(cat);
		}
		selector.m_towerCategories = categories.ToArray();
		// Marks every entry of the selector's status array true. The array's length comes from
		// TowerBuildSelector.
		for (int i = 0; i < selector.m_towerStatus.Length; i++) selector.m_towerStatus[i] = true;
		return selector;
	}

	/// <summary>
	/// Any type not listed, including Comm, Disruption, Holding and DisruptionLightning, falls to
	/// Utility.
	/// </summary>
	public static TowerCategory CategoryOf(TowerType type)
	{
		switch (type)
		{
			case TowerType.Gun: case TowerType.Skywatch: case TowerType.Reaping: return TowerCategory.Guns;
			case TowerType.Flame: case TowerType.Mortar: case TowerType.Rocket: return TowerCategory.Artillery;
			default: return TowerCategory.Utility;
		}
	}

	/// <summary>
	/// The build button's UIButton calls TowerBuildButton.ButtonClicked on the same object. The
	/// object is left inactive when it returns, with cost, name, geometry and halo children.
	/// </summary>
	static GameObject TowerButton(HUD hud, Transform parent, Tower tower, Transform category, UIButton background)
	{
		var go = Make("Build" + tower.m_towerName, parent);
		var buildButton = go.AddComponent<TowerBuildButton>();
		var button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = buildButton;
		button.methodToInvoke = "ButtonClicked";
		button.width = 64;
		button.height = 64;
		buildButton.m_tower = tower;
		buildButton.m_button = button;
		buildButton.m_hud = hud;
		buildButton.m_costLabel = Text("Cost", go.transform, "");
		buildButton.m_nameLabel = Text("Name", go.transform, "");
		buildButton.m_geometry = Make("Geometry", go.transform).transform;
		buildButton.m_halo = Button("Halo", go.transform, null, "");
		buildButton.m_towerCategory = category;
		buildButton.m_backgroundButton = background;
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The dialog's background button starts inactive and calls ClearMenus on its BackgroundButton.
	/// The upgrade cost and sale value labels are children of their buttons, and the upgrade
	/// button's transform also serves as the label holder.
	/// </summary>
	static TowerSelectedDialog BuildSelectedDialog(HUD hud, Transform root)
	{
		var background = Button("DialogBackground", root, null, "ClearMenus");
		var backgroundScript = background.gameObject.AddComponent<BackgroundButton>();
		backgroundScript.m_hud = hud;
		background.scriptWithMethodToInvoke = backgroundScript;
		background.gameObject.SetActive(false);

		var go = Make("TowerSelectedDialog", root);
		var dialog = go.AddComponent<TowerSelectedDialog>();
		dialog.m_hud = hud;
		dialog.m_backgroundButton = background;
		dialog.m_towerNameLabel = Text("SelectedTowerName", go.transform, "");
		dialog.m_upgradeButton = Button("UpgradeButton", go.transform, dialog, "UpgradeButton");
		dialog.m_upgradeCostLabel = Text("UpgradeCost", dialog.m_upgradeButton.transform, "");
		dialog.m_upgradeLabelHolder = dialog.m_upgradeButton.transform;
		dialog.m_sellButton = Button("SellButton", go.transform, dialog, "SellButton");
		dialog.m_saleValueLabel = Text("SaleValue", dialog.m_sellButton.transform, "");
		return dialog;
	}
}
