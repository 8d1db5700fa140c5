/*
 * xUnit tests that play a level through the Host and Level helpers. Each starts a level with
 * choices written into the saved data first, presses HUD buttons, taps the ground and runs
 * simulated time. It then checks GameControl fields, creeps, cameras and the saved counts, and
 * most tests end by requiring Host.Errors to be empty. The AbilityRuleTests class instead builds
 * towers on grid squares and calls GameControl's query methods directly, using a bare "probe"
 * creep placed on chosen squares.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays its ability through the HUD as a player would and then checks its effect on
/// creeps and on GameControl's state.
/// </summary>
public class AbilityTests
{
	/// <summary>Starts the level with the given abilities chosen, presses play and waits for creeps on the board.</summary>
	static Scenes.LevelObjects StartWithCreeps(CommanderAbilityType one, CommanderAbilityType two)
	{
		// Abilities go into the saved data before the level loads. The recharge time is cut to 3
		// seconds afterwards, so a run of 3.5 seconds is enough to see an ability become Ready
		// again.
		Level.Start(before: data => { data.SetCommanderAbilityOne((int)one); data.SetCommanderAbilityTwo((int)two); });
		Scenes.Current.GameControl.m_abilityRechargeSeconds = 3;
		Host.Press("PlayButton");
		Host.Run(3.2f);
		return Scenes.Current;
	}

	static List<Creep> Creeps()
	{
		// Only creeps on active objects that have not died are listed, in scene order.
		return Host.ActiveObjects().Select(go => go.GetComponent<Creep>()).Where(c => c != null && !c.m_isDead).ToList();
	}

	/// <summary>How far the point lies from the path's segments, across the ground.</summary>
	static float DistanceToPath(Vector3 point, Vector3[] path)
	{
		float best = float.MaxValue;
		for (int i = 0; i + 1 < path.Length; i++)
		{
			// The y parts are zeroed, so height differences between the ball and the waypoints
			// don't count.
			Vector3 a = path[i], ab = path[i + 1] - a, ap = point - a;
			ab.y = ap.y = 0;
			// The point is projected onto the segment and clamped to its ends. The floor of 1e-6
			// keeps repeated waypoints from dividing by zero. Example: a segment from (0,0,0) to
			// (10,0,0) and a point (4,3,2) give ap=(4,0,2), t=40/100=0.4, and ap-ab*t=(0,0,2), so
			// the distance is 2.
			float t = Mathf.Clamp01(Vector3.Dot(ap, ab) / Mathf.Max(ab.sqrMagnitude, 1e-6f));
			best = Mathf.Min(best, (ap - ab * t).magnitude);
		}
		return best;
	}

	[Fact]
	public void TheBombHitsCreepsWhereItIsDroppedAndRecharges()
	{
		var level = StartWithCreeps(CommanderAbilityType.BombDrop, CommanderAbilityType.None);
		GameControl gc = level.GameControl;
		// The main camera is taken now, because Camera.main only returns an enabled camera, and it
		// is disabled during the cinematic.
		Camera main = Camera.main;
		bool cinematicBeforeCallback = true;
		// The flag stays true unless the callback runs. Asserting false afterwards proves that the
		// callback ran and that the secondary camera was still off at that moment.
		gc.AddBombDropCallback(() => cinematicBeforeCallback = gc.m_secondaryCamera.enabled);
		Creep target = Creeps().First();
		Assert.True(Host.Press("CommanderButton1"));
		Assert.True(level.Hud.m_selectingBombTarget);
		Host.TapGround(target.transform.position.x, target.transform.position.z);
		Assert.False(level.Hud.m_selectingBombTarget);
		Assert.False(cinematicBeforeCallback);
		Assert.True(gc.m_abilityCinematicInProgress);
		Assert.True(gc.m_secondaryCamera.enabled);
		Assert.False(main.enabled);
		Host.Run(2);
		// A creep counts as hit if it was either killed or lost hit points.
		Assert.True(target.m_isDead || target.GetCurrentHitPoints() < target.m_maxHitPoints);
		Assert.False(gc.m_abilityCinematicInProgress);
		Assert.True(main.enabled);
		Assert.False(gc.m_secondaryCamera.enabled);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(AbilityState.Charging, gc.m_bombStatus);
		// While the ability charges, the button press is refused.
		Assert.False(Host.Press("CommanderButton1"));
		Host.Run(3.5f);
		Assert.Equal(AbilityState.Ready, gc.m_bombStatus);
		Assert.True(Host.Press("CommanderButton1"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheEnergyBallRollsDownThePathHittingGroundCreeps()
	{
		var level = StartWithCreeps(CommanderAbilityType.BombDrop, CommanderAbilityType.EnergyBall);
		GameControl gc = level.GameControl;
		// Only creeps that are already on the board must be hit; ones spawned later are not
		// checked.
		List<Creep> onPath = Creeps();
		Vector3[] path = level.GroundPath.m_waypoints;
		// The second chosen ability is on CommanderButton3, since CommanderButton2 triggers the
		// big freeze in the freeze test.
		Assert.True(Host.Press("CommanderButton3"));
		Assert.Equal(AbilityState.Activated, gc.m_energyBallStatus);
		Transform ball = Host.ActiveObjects().First(go => go.GetComponent<EnergyBall>() != null).transform;
		// The ball keeps to the path through its smooth turns.
		for (int frame = 0; frame < 6 / Host.FrameTime; frame++)
		{
			Host.Step(Host.FrameTime);
			if (ball.gameObject.activeInHierarchy)
				Assert.True(DistanceToPath(ball.position, path) < 0.01f, "off the path at " + ball.position);
		}
		Assert.All(onPath, c => Assert.True(c.m_wasHitByEnergyBall));
		Assert.Equal(AbilityState.Charging, gc.m_energyBallStatus);
		Assert.False(gc.m_abilityCinematicInProgress);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBigFreezeStopsEveryCreepAndUsesUpOneFreeze()
	{
		var level = StartWithCreeps(CommanderAbilityType.BombDrop, CommanderAbilityType.None);
		GameControl gc = level.GameControl;
		// The freeze count starts at 10, so using one freeze must leave 9 in the saved data.
		Assert.Equal(10, gc.m_timeFreezesLeft);
		Assert.True(Host.Press("CommanderButton2"));
		Host.Run(0.5f);
		Assert.Equal(9, PersistentData.GetInstance().GetTimeFreezeCount());
		List<Creep> creeps = Creeps();
		Assert.NotEmpty(creeps);
		// A slow factor of 0 means stopped, which the unchanged position after 2 more seconds
		// confirms.
		Assert.All(creeps, c => Assert.Equal(0, c.m_slowFactor));
		Vector3 before = creeps[0].transform.position;
		Host.Run(2);
		Assert.Equal(before, creeps[0].transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheMiniFreezeSlowsOnlyCreepsInsideItsRadius()
	{
		var level = StartWithCreeps(CommanderAbilityType.MiniFreeze, CommanderAbilityType.None);
		// The extra time spreads at least two creeps along x, so one can be targeted and another
		// left far from it.
		Host.Run(1.5f);
		List<Creep> creeps = Creeps().OrderBy(c => c.transform.position.x).ToList();
		Assert.True(creeps.Count >= 2);
		Creep near = creeps.Last();
		Assert.True(Host.Press("CommanderButton1"));
		Assert.True(level.Hud.m_selectingMiniFreezeTarget);
		Host.TapGround(near.transform.position.x, near.transform.position.z);
		Host.Run(0.6f);
		Assert.Equal(0, near.m_slowFactor);
		// At least one creep more than 4 units away must keep its full slow factor of 1.
		Assert.Contains(creeps, c => c.m_slowFactor == 1 && Vector3.Distance(c.transform.position, near.transform.position) > 4);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ResourceBonusAndCommTowersAddToWhatACreepIsWorth()
	{
		var level = StartWithCreeps(CommanderAbilityType.ResourceBonus, CommanderAbilityType.None);
		GameControl gc = level.GameControl;
		Creep creep = Creeps().First();
		Assert.Equal(0, gc.GetBonusResources(creep));
		Assert.True(Host.Press("CommanderButton1"));
		// While the ability is active, the bonus equals the creep's whole resource value.
		Assert.Equal(creep.m_resourceValue, gc.GetBonusResources(creep));
		Host.Run(gc.m_resourceBonusAbilityDuration + 0.5f);
		Assert.Equal(0, gc.GetBonusResources(creep));
		Assert.Equal(AbilityState.Charging, gc.GetAbilityState(CommanderAbilityType.ResourceBonus));
	}

	[Fact]
	public void ALifeBoostChosenBeforeTheLevelAddsLifeAndIsUsedUp()
	{
		Level.Start(before: saved =>
		{
			// Two major boosts are marked used, so starting the level must use one up, leaving 1,
			// and set lives to 30. The minor boost is also marked used but has none left, so its
			// count stays 0.
			saved.SetMajorLifeBoostCount(2);
			saved.SetMajorLifeBoostUsed(true);
			saved.SetMinorLifeBoostCount(0);
			saved.SetMinorLifeBoostUsed(true);
		}, seconds: 0.1f);
		PersistentData data = PersistentData.GetInstance();
		Assert.Equal(30, Scenes.Current.GameControl.m_lives);
		Assert.Equal(1, data.GetMajorLifeBoostCount());
		Assert.Equal(0, data.GetMinorLifeBoostCount());
	}
}

public class AbilityRuleTests
{
	[Fact]
	public void FreezingAWaveDelaysItsNextSpawn()
	{
		var level = Level.Start();
		SpawnWave wave = level.GameControl.m_spawnWaves[0];
		Host.Press("PlayButton");
		// After 1.1 seconds one creep is out. A 3-second freeze holds the count at 1 for 2.5
		// seconds, and by 5 seconds the next creep has come.
		Host.Run(1.1f);
		Assert.Equal(1, level.GameControl.GetNumActiveCreeps());
		wave.FreezeSpawning(3);
		Host.Run(2.5f);
		Assert.Equal(1, level.GameControl.GetNumActiveCreeps());
		Host.Run(2.5f);
		Assert.True(level.GameControl.GetNumActiveCreeps() >= 2);
	}

	[Fact]
	public void CommTowersAndHoldingTowersSupportTheTowersAroundThem()
	{
		var level = Level.Start();
		GameControl gc = level.GameControl;
		Level.Build(1, 1, "CategoryUtility", "Comm");
		Level.Build(8, 4, "CategoryUtility", "Holding");
		Level.Build(7, 4, "CategoryUtility", "Holding");
		Host.Run(0.2f);
		Tower comm = gc.m_grid[1, 1].m_tower;
		Tower holdingA = gc.m_grid[8, 4].m_tower, holdingB = gc.m_grid[7, 4].m_tower;
		// Passing the comm tower as the last argument excludes it, so the same square then finds
		// none.
		Assert.Same(comm, gc.GetNearbyCommTower(Level.Square(2, 2), true, null));
		Assert.Null(gc.GetNearbyCommTower(Level.Square(8, 6), true, null));
		Assert.Null(gc.GetNearbyCommTower(Level.Square(2, 2), true, comm));

		var creep = new GameObject("probe").AddComponent<Creep>();
		creep.m_resourceValue = 10;
		creep.transform.position = Level.Square(2, 1);
		// A comm tower next to the creep adds half its value of 10; far away it adds nothing.
		Assert.Equal(5, gc.GetBonusResources(creep));
		creep.transform.position = Level.Square(8, 7);
		Assert.Equal(0, gc.GetBonusResources(creep));

		holdingA.m_target = creep.transform;
		Assert.Equal(1, gc.GetNumHoldingTowersTargetingCreep(creep.transform));
		holdingB.m_target = creep.transform;
		Assert.Equal(2, gc.GetNumHoldingTowersTargetingCreep(creep.transform));
		// Removing a holding tower drops its targeting from the count, even though its m_target
		// still points at the creep.
		gc.RemoveHoldingTower(holdingB);
		Assert.Equal(1, gc.GetNumHoldingTowersTargetingCreep(creep.transform));
		Assert.Equal(gc.GetBaseUpgradeDuration(comm, false), gc.GetUpgradeDuration(holdingA, true));
	}

	[Fact]
	public void ACommTowerGivesItsDamageBonusToTowersBuiltBeforeAndAfterIt()
	{
		GameControl gc = Level.Start(before: data => data.SetTowerTechLevel((int)TowerType.Comm, 2, 1)).GameControl;
		Level.Build(2, 1, "CategoryGuns", "Gun");
		Level.Build(1, 1, "CategoryUtility", "Comm");
		Level.Build(1, 2, "CategoryGuns", "Gun");
		Host.Run(0.2f);
		Tower before = gc.m_grid[2, 1].m_tower, after = gc.m_grid[1, 2].m_tower;
		// The gun built before the comm tower must get the same damage bonus as the one built
		// after it.
		Assert.True(after.m_bonusDamagePercentFromCommTower > 0);
		Assert.Equal(after.m_bonusDamagePercentFromCommTower, before.m_bonusDamagePercentFromCommTower);
	}

	[Fact]
	public void TierTwoTechGivesACommTowerThatStartsWithoutOneAResourceBonus()
	{
		var level = Level.Start(before: data => data.SetTowerTechLevel((int)TowerType.Comm, 1, 2));
		// The level's own comm bonus is zeroed first, so any bonus must come from the tier-two
		// tech.
		level.CommTower.m_resourceGainBonus = 0;
		Level.Build(1, 1, "CategoryUtility", "Comm");
		Host.Run(0.2f);
		var creep = new GameObject("probe").AddComponent<Creep>();
		creep.m_resourceValue = 10;
		creep.transform.position = Level.Square(2, 1);
		// The bonus must be 4 of the value 10, that is 40%, to three decimal places.
		Assert.Equal(4, level.GameControl.GetBonusResources(creep), 3);
	}
}
