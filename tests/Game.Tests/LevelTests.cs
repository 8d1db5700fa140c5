/*
 * Plays the example level through Level.Start, taps and presses. It checks the HUD, building,
 * refused spots, upgrading, selling, waves, lives, game speed, grid mapping, pathing, callbacks
 * and each tower's weapon. Every Level.Start begins on a fresh save, so the only data set before a
 * scene loads comes from a before action. Board squares are given as (column, row) and turned into
 * world positions by Level.Square, while GetGridSquare takes world x and z. For example, (3, 6)
 * becomes (-4, 4) and (1, 1) becomes (-8, -6), so a square is 2 units across.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// True when any waypoint lies within 0.1 of the square's centre in both x and z; height is
	/// ignored.
	/// </summary>
	static bool PathCrosses(SpawnPath path, int x, int z)
	{
		Vector3 p = Level.Square(x, z);
		return path.m_waypoints.Any(w => Mathf.Abs(w.x - p.x) < 0.1f && Mathf.Abs(w.z - p.z) < 0.1f);
	}

	[Fact]
	public void LevelStartsWithTheHudShowingResourcesLivesAndWave()
	{
		var level = Level.Start();
		Assert.Equal("$100", level.Hud.m_resourceText.Text);
		Assert.Equal("20", level.Hud.m_lifeText.Text);
		Assert.Equal("Wave 0/3", level.Hud.m_waveText.Text);
		Assert.Equal(GameState.InitialBuilding, level.GameControl.m_gameState);
		Assert.True(level.GroundPath.IsReady());
		// The route passes the spawn square (0, 4) or starts farther left, beyond x -9.
		Assert.True(PathCrosses(level.GroundPath, 0, 4) || level.GroundPath.m_waypoints[0].x < -9);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ATowerIsBuiltByTapSelectorAndButtonAndCostsItsPrice()
	{
		var level = Level.Start();
		// Square (3, 6) lies on the starting route, so a tower there forces a re-route.
		Assert.True(PathCrosses(level.GroundPath, 3, 6));
		Assert.True(Level.Build(3, 6, "CategoryGuns", "Gun"));
		Host.Run(0.2f);
		GridSquare square = level.GameControl.GetGridSquare(-4, 4);
		Assert.NotNull(square.m_tower);
		Assert.Equal(TowerType.Gun, square.m_tower.m_towerType);
		// The starting 100 resources, less the gun tower's price, leave 70.
		Assert.Equal(70, level.GameControl.m_availableResources);
		Assert.Equal("$70", level.Hud.m_resourceText.Text);
		Assert.False(square.m_pathfindingNode.walkable);
		Assert.False(level.Hud.m_buildMode);
		// The route goes around the tower, through the other open square of the wall's gap.
		Assert.False(PathCrosses(level.GroundPath, 3, 6));
		Assert.True(PathCrosses(level.GroundPath, 3, 7));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBuildButtonsAndTheDragThresholdFitTheScreen()
	{
		try
		{
			// The dpi is set in the before hook so it takes effect before the scene loads. At 320
			// dpi the drag threshold is 16, and the finally block puts back 160 for later tests.
			Level.Start(before: data => Screen.dpi = 320);
			Assert.Equal(16, GameObject.Find("UIManager").GetComponent<UIManager>().dragThreshold);
			// 64-pixel buttons under a UI camera of 48 pixels a unit, each one resized once.
			foreach (int open in new[] { 1, 2 })
			{
				Level.Tap(3, 6);
				Assert.True(Host.Press("CategoryGuns"));
				var buttons = Host.ActiveObjects().Select(go => go.GetComponent<TowerBuildButton>()).Where(b => b != null).ToList();
				Assert.True(buttons.Count > 1);
				// 64 pixels at 48 a unit is about 1.333 units, and the width must stay at that
				// value on the second opening as well.
				Assert.All(buttons, b => Assert.Equal(64f / 48, b.m_button.width, 3));
				Assert.True(Host.Press("SelectorBackground"));
			}
		}
		finally { Screen.dpi = 160; }
	}

	[Fact]
	public void ATowerThatWouldCutEveryRouteIsRefused()
	{
		var level = Level.Start();
		Assert.True(Level.Build(3, 6, "CategoryGuns", "Gun"));
		Host.Run(0.2f);
		// With (3, 6) taken, (3, 7) is the last open square of the gap, so the tap turns the
		// indicator red, opens no build menu and leaves resources at 70.
		Level.Tap(3, 7);
		Assert.False(level.Hud.m_buildMode);
		Assert.Null(level.GameControl.GetGridSquare(-4, 6).m_tower);
		Assert.Equal(Color.red, level.GameControl.m_selectionIndicator.renderer.material.color);
		Assert.False(Host.Press("CategoryGuns"));
		Assert.Equal(70, level.GameControl.m_availableResources);
	}

	[Fact]
	public void TheSpawnAndExitSquaresTakeNoTower()
	{
		var level = Level.Start();
		foreach (int x in new[] { 0, 9 })
		{
			// Column 0 and column 9 of row 4 are the spawn and exit squares, and tapping them
			// spends none of the 100 resources.
			Level.Tap(x, 4);
			Assert.False(level.Hud.m_buildMode);
			Assert.False(Host.Press("CategoryGuns"));
		}
		Assert.Equal(100, level.GameControl.m_availableResources);
	}

	[Fact]
	public void ATowerIsUpgradedAndThenSold()
	{
		var level = Level.Start();
		GameControl gc = level.GameControl;
		Level.Build(1, 1, "CategoryGuns", "Gun");
		Host.Run(0.2f);
		Level.Tap(1, 1);
		Assert.Same(gc.GetGridSquare(-8, -6).m_tower, gc.GetSelectedTower());
		Assert.Equal("Upgrade $40", level.Hud.m_towerSelectedDialog.m_upgradeCostLabel.Text);
		Assert.True(Host.Press("UpgradeButton"));
		// The 70 left after the build, minus the 40 upgrade, gives 30.
		Assert.Equal(30, gc.m_availableResources);
		// Waiting one second past the base upgrade duration lets the level-2 tower finish its
		// upgrade and become active again.
		Host.Run(gc.m_baseUpgradeDurationPerLevel + 1);
		Tower upgraded = gc.GetGridSquare(-8, -6).m_tower;
		Assert.Equal(2, upgraded.GetLevel());
		Assert.True(upgraded.m_isTowerActive);

		Level.Tap(1, 1);
		Assert.Same(upgraded, gc.GetSelectedTower());
		Assert.True(Host.Hold("TowerSelectedDialog"));
		Assert.True(Host.Press("DialogBackground"));
		Assert.True(Host.Press("SellButton"));
		Host.Run(0.1f);
		// The dialog's background went with the dialog.
		Assert.False(Host.Press("DialogBackground"));
		// Sold for half of the 30 + 40 invested.
		Assert.Equal(65, gc.m_availableResources);
		Assert.Null(gc.GetGridSquare(-8, -6).m_tower);
		Assert.True(gc.GetGridSquare(-8, -6).m_pathfindingNode.walkable);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TowersKillCreepsForResourcesAndScoreAndTheLevelIsWon()
	{
		var level = Level.Start();
		GameControl gc = level.GameControl;
		// The two guns cost 60 of the 100, leaving 40, so ending above 40 shows that kills paid
		// resources.
		Level.Build(4, 7, "CategoryGuns", "Gun");
		Level.Build(2, 6, "CategoryGuns", "Gun");
		Host.Run(0.2f);
		Assert.True(Host.Press("PlayButton"));
		// Four seconds after Play the first wave is spawning, and 60 more seconds are enough for
		// all three waves to end in victory.
		Host.Run(4);
		Assert.Equal(GameState.Spawning, gc.m_gameState);
		Assert.True(gc.GetNumActiveCreeps() > 0);
		Host.Run(60);
		Assert.True(gc.m_score > 0);
		Assert.True(gc.m_availableResources > 40);
		Assert.Equal(GameState.Ended, gc.m_gameState);
		Assert.True(gc.m_levelWon);
		Assert.Equal("Victory", level.Hud.m_waveText.Text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EachWaveIsAnnouncedWithItsOwnCreepName()
	{
		var level = Level.Start();
		Host.Press("PlayButton");
		var label = level.Hud.m_waveIndicator.m_label;
		foreach (string name in new[] { "Crawler", "Drone", "Crawler" })
		{
			int wave = level.GameControl.m_currentWaveIndex;
			while (level.GameControl.m_currentWaveIndex == wave) Host.Step(Host.FrameTime);
			Host.Run(1);
			Assert.True(label.gameObject.activeInHierarchy);
			Assert.Equal(name, label.Text);
		}
	}

	[Fact]
	public void EscapedCreepsCostLivesUntilTheLevelIsLost()
	{
		// Three lives are set before the scene loads and no tower is built, so 20 seconds of play
		// lose all three, each one reported once through the callback.
		GameControl gc = Level.Start(before: data => data.SetPlayerStartingLife(3), seconds: 0.1f).GameControl;
		int livesLost = 0;
		gc.AddLifeLostCallback(() => livesLost++);
		Host.Press("PlayButton");
		Host.Run(20);
		Assert.Equal(3, livesLost);
		Assert.Equal(0, gc.m_lives);
		Assert.Equal(GameState.Ended, gc.m_gameState);
		Assert.False(gc.m_levelWon);
		Assert.Equal("Defeat", Scenes.Current.Hud.m_waveText.Text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseAndFastForwardChangeTheGameSpeedUnlessDisabled()
	{
		var level = Level.Start();
		Host.Press("PlayButton");
		Host.Press("FastForwardButton");
		Assert.Equal(2, Time.timeScale);
		Host.Press("PauseButton");
		Assert.Equal(0, Time.timeScale);
		float before = Time.time;
		Host.Run(1);
		// At time scale 0, a second of running leaves Time.time unchanged.
		Assert.Equal(before, Time.time);
		Host.Press("PlayButton");
		Assert.Equal(1, Time.timeScale);
		level.Hud.m_disablePauseButton = true;
		level.Hud.UpdateGameStateDependentControls();
		// Once the button is disabled and the controls are refreshed, pressing it finds nothing,
		// and calling PauseButton directly also leaves the speed at 1.
		Assert.False(Host.Press("PauseButton"));
		level.Hud.PauseButton();
		Assert.Equal(1, Time.timeScale);
	}
}

public class LevelRuleTests
{
	[Fact]
	public void WorldAndGridIndicesAgreeWithTheGridLayout()
	{
		var level = Level.Start();
		GameControl gc = level.GameControl;
		// For every square, its centre and a point 0.9 toward one corner map back to the same grid
		// entry, and the waypoint rounding formula gives back the column and the row.
		for (int x = 0; x < Scenes.Columns; x++)
		{
			for (int z = 0; z < Scenes.Rows; z++)
			{
				Vector3 centre = Level.Square(x, z);
				Assert.Same(gc.m_grid[x, z], gc.GetGridSquare(centre.x, centre.z));
				Assert.Same(gc.m_grid[x, z], gc.GetGridSquare(centre.x + 0.9f, centre.z - 0.9f));
				Assert.Equal(centre, gc.m_grid[x, z].m_position);
				Assert.Equal(centre, gc.m_grid[x, z].m_pathfindingNode.position);
				// The mapping SpawnPath and CreepPathing use for waypoints.
				Assert.Equal(x, (int)(Mathf.Round(centre.x - gc.m_gridCenter.x) / gc.m_gridSquareSize + gc.m_gridOffsetX));
				Assert.Equal(z, (int)(Mathf.Round(centre.z - gc.m_gridCenter.z) / gc.m_gridSquareSize + gc.m_gridOffsetZ));
			}
		}
		// Column 0 is centred at x -10 with its edge at -11, and row 7 at z 6 with its edge at 7,
		// so x -12 and z 8 lie off the board.
		Assert.Null(gc.GetGridSquare(-12, 0));
		Assert.Null(gc.GetGridSquare(0, 8));
		// Wall squares are not buildable; the rest are.
		Assert.False(gc.m_grid[3, 2].m_enabled);
		Assert.False(gc.m_grid[6, 7].m_enabled);
		Assert.True(gc.m_grid[3, 6].m_enabled);
		// Three waypoints span three squares, which is 6 world units.
		Assert.Equal(3 * Scenes.SquareSize, gc.GetPathDistanceFromNumWaypoints(3));
	}

	[Fact]
	public void ACreepWhosePathFailedAsksForANewOneAtItsNextWaypoint()
	{
		var level = Level.Start();
		Host.Press("PlayButton");
		Host.Run(1.5f);
		Creep creep = Host.ActiveObjects().Select(go => go.GetComponent<Creep>()).First(c => c != null && !c.m_isDead);
		Pathfinding.Node[] nodes = AstarPath.active.astarData.graphs[0].nodes;
		// The walkable flags are saved so they can be restored; with every node blocked, the next
		// request fails and clears the creep's waypoints, and after restoring them the creep has a
		// route again within two seconds.
		bool[] walkable = nodes.Select(n => n.walkable).ToArray();
		foreach (Pathfinding.Node n in nodes) n.walkable = false;
		creep.m_creepPathing.RequestNewPath();
		Host.Step(Host.FrameTime);
		Assert.Null(creep.m_creepPathing.m_waypoints);
		for (int i = 0; i < nodes.Length; i++) nodes[i].walkable = walkable[i];
		Host.Run(2);
		Assert.NotNull(creep.m_creepPathing.m_waypoints);
	}

	[Fact]
	public void PathMarkersOfAShortPathKeepCyclingAfterTheirFirstLoop()
	{
		var level = Level.Start();
		// Four markers along row 4 make a short path, and five seconds is enough time to run past
		// its first loop.
		level.GroundPath.UpdateVisualMarkers(new[] { Level.Square(0, 4), Level.Square(1, 4), Level.Square(2, 4), Level.Square(3, 4) }, false, 0);
		Host.Run(5);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TowerLocationValidityFollowsTheRoutesLeft()
	{
		var level = Level.Start();
		PointBuildControl build = level.GameControl.m_pointBuildControl;
		Assert.True(build.IsTowerLocationValid(Level.Square(3, 6)));
		Assert.True(build.IsTowerLocationValid(Level.Square(0, 0)));
		Level.Build(3, 6, "CategoryGuns", "Gun");
		Host.Run(0.2f);
		// Once (3, 6) holds a tower, (3, 7) would cut the last route and is refused, while (6, 1),
		// away from the gap, stays valid.
		Assert.False(build.IsTowerLocationValid(Level.Square(3, 7)));
		Assert.True(build.IsTowerLocationValid(Level.Square(6, 1)));
	}

	[Fact]
	public void WavesStartInOrderOnlyBelowTheTutorialWaveLimit()
	{
		var level = Level.Start();
		GameControl gc = level.GameControl;
		gc.m_tutorialWaveLimit = 1;
		Host.Press("PlayButton");
		Host.Run(15);
		// With the limit at 1, the game holds at wave index 1 even after 15 seconds; raising the
		// limit to 2 lets the next wave start within a second.
		Assert.Equal(1, gc.m_currentWaveIndex);
		Assert.Equal("Wave 1/3", level.Hud.m_waveText.Text);
		gc.m_tutorialWaveLimit = 2;
		Host.Run(1);
		Assert.Equal(2, gc.m_currentWaveIndex);
		// The second wave's first group is made of flying creeps.
		Assert.True(gc.m_spawnWaves[1].m_spawnGroups[0].m_creepPrefab.m_isFlying);
	}

	[Fact]
	public void CallbackRegistriesIgnoreDuplicatesAndToleranceCompares()
	{
		var level = Level.Start();
		GameControl gc = level.GameControl;
		int calls = 0;
		TutorialCallback once = null;
		// The callback removes itself on its first run, and adding the same delegate twice
		// registers it only once, so two AddResources calls give one call.
		once = () => { calls++; gc.RemoveResourceCallback(once); };
		gc.AddResourceCallback(once);
		gc.AddResourceCallback(once);
		gc.AddResources(5);
		gc.AddResources(5);
		Assert.Equal(1, calls);
		// In floats, 0.1 + 0.2 differs from 0.3 only by rounding and counts as equal, while a gap
		// of 0.01 does not.
		Assert.True(GameControl.FloatsEqual(0.1f + 0.2f, 0.3f));
		Assert.False(GameControl.FloatsEqual(1.0f, 1.01f));
		int[] clashing = { 10, 13, 18 };
		// No creep collider mask may include the dead-creep layer or any of layers 10, 13 and 18.
		foreach (int mask in new[] { GameControl._maskCreepCollidersGround, GameControl._maskCreepCollidersAir, GameControl._maskCreepCollidersBoth, GameControl._maskCreepCollidersBoss })
		{
			Assert.Equal(0, mask & (1 << GameControl._layerCreepCollidersDead));
			foreach (int layer in clashing) Assert.Equal(0, mask & (1 << layer));
		}
	}
}

public class TowerWeaponTests
{
	/// <summary>The damage the level's towers of that name dealt so far, as the damage report gives it.</summary>
	static float DamageBy(string towerName)
	{
		string line = Level.Output(GameStats.Report).Split('\n').First(l => l.Contains(": " + towerName + " Tower.  Total: "));
		// Takes the first report line that names the tower and parses the number after "Total: "
		// up to the next space; the invariant culture makes '.' the decimal point.
		return float.Parse(line.Split("Total: ")[1].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>Each tower type fires its own weapon, without tech and with a point in each tech tier.</summary>
	[Theory]
	[InlineData(TowerType.Gun)]
	[InlineData(TowerType.Skywatch)]
	[InlineData(TowerType.Reaping)]
	[InlineData(TowerType.Flame)]
	[InlineData(TowerType.Mortar)]
	[InlineData(TowerType.Rocket)]
	[InlineData(TowerType.Disruption)]
	[InlineData(TowerType.Holding)]
	public void ATowerDealsDamageWithItsWeaponWithOrWithoutBoughtTech(TowerType type)
	{
		// Each tower plays on a fresh level on square (4, 7) for 25 seconds, once with no tech and
		// once with one point in each of the three tiers.
		foreach (int points in new[] { 0, 1 })
		{
			var level = Level.Start(before: data => { for (int tier = 0; tier < 3; tier++) data.SetTowerTechLevel((int)type, tier, points); });
			Assert.True(Level.Build(4, 7, "Category" + Scenes.CategoryOf(type), type.ToString()));
			Host.Press("PlayButton");
			Host.Run(25);
			Assert.True(DamageBy(type.ToString()) > 0, type + " with " + points + " tech points dealt no damage");
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void AFlameTowerWithOnlyTierThreeTechFlaresOnAMultiHitAndCoolsBack()
	{
		// Only tier index 2, the third tier, gets a point.
		Level.Start(before: data => data.SetTowerTechLevel((int)TowerType.Flame, 2, 1));
		Assert.True(Level.Build(4, 7, "CategoryArtillery", "Flame"));
		Host.Press("PlayButton");
		Host.Run(0.2f);
		Assert.Empty(Host.Errors);
		ParticleAnimator flames = Scenes.Current.GameControl.m_grid[4, 7].m_tower.GetComponentInChildren(typeof(ParticleAnimator)) as ParticleAnimator;
		Color[] normal = flames.colorAnimation;
		// colorAnimation is compared by reference: frames step for up to 25 seconds until a
		// different array is set, and 0.6 seconds later the original array itself must be back.
		for (float t = 0; t < 25 && flames.colorAnimation == normal; t += Host.FrameTime)
			Host.Step(Host.FrameTime);
		Assert.NotSame(normal, flames.colorAnimation);
		Host.Run(0.6f);
		Assert.Same(normal, flames.colorAnimation);
	}
}
