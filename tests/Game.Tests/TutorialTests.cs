/*
 * Plays both tutorial scenes from their first message to the hand-over, acting as a player would:
 * waiting for each message, pressing OK, tapping squares and building towers. WaitForMessage paces
 * every step. It advances simulated frames until the tutorial message is shown and starts with the
 * expected text, then asserts it. Ok and Build wait 1.5 seconds before acting, then give the next
 * message only 1 or 2 seconds to appear. HandsOverWhileTheLevelRuns then checks that the level
 * keeps spawning and ends without errors.
 */
using System;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Both read through Scenes.Current, so they follow whichever scene the test has loaded.
	/// </summary>
	static HUD Hud { get { return Scenes.Current.Hud; } }
	static string Message { get { return Hud.m_tutorialMessage.m_message.Text; } }

	/// <summary>Lets the game run until the message starts with the text, as a player waits for it.</summary>
	static void WaitForMessage(string start, float maxSeconds = 60)
	{
		// One step runs first, so that a message caused by the last action has a frame in which to
		// appear before the loop checks it.
		Host.Step(Host.FrameTime);
		// Time is counted in frame steps, not wall time. After maxSeconds the loop stops, and the
		// asserts below fail showing the message on screen at that point.
		for (float t = 0; t < maxSeconds && !(Hud.m_tutorialMessage.gameObject.activeInHierarchy && Message.StartsWith(start)); t += Host.FrameTime)
			Host.Step(Host.FrameTime);
		Assert.StartsWith(start, Message);
		Assert.True(Hud.m_tutorialMessage.gameObject.activeInHierarchy);
	}

	/// <summary>Reads the message for a moment first, as a player does.</summary>
	static void Ok(string next)
	{
		Host.Run(1.5f);
		// Press returns false when no OK button can be pressed, and the message shown then goes
		// into the failure text.
		Assert.True(Host.Press("OkButton"), "no OK button under: " + Message);
		WaitForMessage(next, 1);
	}

	static void Build(int x, int z, string category, string tower, string next)
	{
		Host.Run(1.5f);
		Assert.True(Level.Build(x, z, category, tower), "could not build " + tower);
		WaitForMessage(next, 2);
	}

	/// <summary>The level goes on after the tutorial's last message and ends with its last wave.</summary>
	static void HandsOverWhileTheLevelRuns()
	{
		GameControl gc = Scenes.Current.GameControl;
		Assert.Equal(GameState.Spawning, gc.m_gameState);
		// Waves must remain when the tutorial hands over, so the level still has something to
		// play.
		Assert.True(gc.m_currentWaveIndex < gc.m_spawnWaves.Length);
		Host.Run(60);
		Assert.Equal(GameState.Ended, gc.m_gameState);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheFirstTutorialRunsFromBuildingToItsLastMessage()
	{
		Level.Start(Scenes.Tutorial1);
		WaitForMessage("Welcome, Commander.");
		// The controls the tutorial locks are disabled from its start.
		Assert.False(Host.Press("PauseButton"));
		Assert.False(Hud.m_flightPathButton.controlIsEnabled);
		Ok("We have picked");
		Ok("The invaders will always march");
		Assert.True(Host.Press("PlayButton"));
		WaitForMessage("When invaders reach the exit");
		Ok("You need to build a tower");
		Ok("Resources are earned");
		// Tapping (0, 0) does not enter build mode, and only the tap at (2, 5) moves the tutorial
		// on.
		Level.Tap(0, 0);
		Assert.False(Hud.m_buildMode);
		Level.Tap(2, 5);
		WaitForMessage("You can tap outside the circle", 1);
		Assert.True(Host.Press("CategoryGuns"));
		WaitForMessage("You can press and hold", 1);
		Assert.True(Host.Press("BuildGun"));
		// Resources still read 400 after this first press. The next messages lead through a hold
		// on the button before the tap that follows.
		Assert.Equal(400, Scenes.Current.GameControl.m_availableResources);
		Assert.True(Host.Hold("BuildGun"));
		Assert.True(Host.Press("SelectorBackground"));
		WaitForMessage("Tap the Gun tower to build it.", 1);
		Assert.True(Host.Press("BuildGun"));
		WaitForMessage("Notice that the path changed", 1);
		Ok("Press OK and we will send out another enemy");
		Assert.True(Host.Press("OkButton"));
		WaitForMessage("Excellent!");
		Ok("You want to guide invaders");
		Ok("Build a Disruption tower");
		Build(2, 4, "CategoryUtility", "Disruption", "Now you need to close off the top");
		Ok("If an invader is hit by multiple");
		Ok("Instead, build a Flame tower.");
		Build(1, 6, "CategoryArtillery", "Flame", "You need to close off part of the path");
		Ok("Build a Gun tower here");
		Build(8, 3, "CategoryGuns", "Gun", "...and another here");
		Build(7, 4, "CategoryGuns", "Gun", "Good.  Press OK");
		Assert.True(Host.Press("OkButton"));
		// Whole waves run here, so these waits allow up to 90 seconds.
		WaitForMessage("Excellent.  Press OK to send in another wave.", 90);
		Assert.True(Host.Press("OkButton"));
		WaitForMessage("The last invader flew over", 90);
		Ok("You can see where flying invaders will go");
		Assert.True(Host.Press("FlightPathButton"));
		WaitForMessage("Build a Skywatch tower here.", 1);
		Build(3, 7, "CategoryGuns", "Skywatch", "Press OK to test your defenses again.");
		Assert.True(Host.Press("OkButton"));
		WaitForMessage("Excellent!\n\nNow you should upgrade a tower.", 90);
		Ok("Select the Skywatch tower.");
		Level.Tap(3, 7);
		WaitForMessage("If you decide you no longer need a tower", 1);
		// Selling is refused while the tutorial runs.
		Assert.False(Host.Press("SellButton"));
		Ok("To view the range of a tower");
		Assert.True(Host.Hold("TowerSelectedDialog"));
		WaitForMessage("Tap anywhere on the screen", 1);
		Assert.True(Host.Press("DialogBackground"));
		WaitForMessage("Tap to upgrade this tower", 1);
		Assert.True(Host.Press("UpgradeButton"));
		WaitForMessage("Finally, add a Mortar tower.", 1);
		Ok("Invaders are not hurt as much by Flame towers");
		Build(4, 2, "CategoryArtillery", "Mortar", "Invaders will continue spawning");
		Ok("You can build and upgrade your towers at any time");
		Ok("You are in charge now.");
		Assert.True(Host.Press("OkButton"));
		Assert.False(Hud.m_tutorialMessage.gameObject.activeInHierarchy);
		Assert.Equal(1000, Scenes.Current.GameControl.m_tutorialWaveLimit);
		Assert.False(Scenes.Current.GameControl.m_tutorialBuildSquareActive);
		HandsOverWhileTheLevelRuns();
	}

	[Fact]
	public void TheSecondTutorialRunsFromTheCommTowerToItsLastMessage()
	{
		Level.Start(Scenes.Tutorial2);
		WaitForMessage("Welcome, Commander.");
		Ok("This battle zone has multiple exits.");
		Ok("Place a Comm tower here.");
		Build(3, 2, "CategoryUtility", "Comm", "Place a Skywatch tower here");
		Build(3, 1, "CategoryGuns", "Skywatch", "Place a Reaping tower here.");
		Build(2, 4, "CategoryGuns", "Reaping", "Place a Rocket tower here.");
		Build(4, 6, "CategoryArtillery", "Rocket", "Place a Holding tower here.");
		Build(2, 5, "CategoryUtility", "Holding", "Now that you have set up a solid defense");
		Assert.True(Host.Press("PlayButton"));
		WaitForMessage("Excellent - it looks like your defense is working", 120);
		Ok("Wait, what is that?");
		Assert.True(Host.Press("OkButton"));
		WaitForMessage("You need to help your towers!", 20);
		// The time scale is 0 while this message waits for the ability, and it returns to 1 once
		// the target is tapped.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Press("CommanderButton1"));
		Assert.True(Hud.m_selectingBombTarget);
		Creep titan = null;
		// Looks among the active objects for a live boss to aim the ability at. If there are
		// several, the last one found wins.
		foreach (GameObject go in Host.ActiveObjects())
		{
			Creep creep = go.GetComponent<Creep>();
			if (creep != null && creep.m_isBoss && !creep.m_isDead) titan = creep;
		}
		Assert.NotNull(titan);
		Host.TapGround(titan.transform.position.x, titan.transform.position.z);
		Assert.Equal(1, Time.timeScale);
		WaitForMessage("There are several abilities you can use.", 60);
		Ok("The Energy Ball will hit invaders");
		Ok("The Big Freeze will stop all invaders");
		Ok("After using any ability");
		Ok("Your view zoomed in on the titan");
		Ok("There is one last advanced concept");
		Ok("Defeating all invaders in a Research Wave");
		Ok("Research Waves are distinguished");
		Assert.True(Host.Press("OkButton"));
		WaitForMessage("All invaders grant some amount of tech points", 120);
		Ok("It is up to you now, Commander.");
		Assert.True(Host.Press("OkButton"));
		Assert.False(Hud.m_tutorialMessage.gameObject.activeInHierarchy);
		// Every commander ability slot is handed back, the big freeze's among them.
		Host.Step(Host.FrameTime);
		Assert.True(Hud.m_commanderButton2.controlIsEnabled);
		Assert.Equal(1000, Scenes.Current.GameControl.m_tutorialWaveLimit);
		// Only wave index 4 remains a trophy wave after the hand-over.
		Assert.Equal(new[] { 4 }, Scenes.Current.GameControl.m_trophyWaveIndices);
		HandsOverWhileTheLevelRuns();
	}
}
