/*
 * Drives the game through Program.Execute commands and reads back the text of Program.Describe,
 * checking that the camera stays inside the board and that controls, music, sounds, ads and
 * analytics are listed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The example's host part: the camera gestures and what `show` presents.</summary>
public class HostTests
{
	[Fact]
	public void DragsAndPinchesMoveTheCameraWithinTheBoardAndTapsStillFindTheirSquare()
	{
		var level = Level.Start();
		Transform camera = Camera.main.transform;
		// A very large drag pushes the camera to its x limit of -11, and the opposite drag lands
		// it at x 9 and z 7, so its position is clamped to the board.
		Assert.Equal("dragged 100000 0", Program.Execute("drag 100000 0"));
		Assert.Equal(-11, camera.position.x, 1);
		Program.Execute("drag -100000 -100000");
		Assert.Equal(9, camera.position.x, 1);
		Assert.Equal(7, camera.position.z, 1);
		// Pinches clamp the height the same way, between 5 and 40.
		Program.Execute("pinch 100000");
		Assert.Equal(5, camera.position.y, 1);
		Program.Execute("pinch -100000");
		Assert.Equal(40, camera.position.y, 1);
		Assert.StartsWith("camera: position (9, 40, ", Program.Describe().Split('\n').Single(l => l.StartsWith("camera")));
		// The camera has moved and zoomed, yet a tap still finds square (2, 6) and builds there.
		Assert.True(Level.Build(2, 6, "CategoryGuns", "Gun"));
		Assert.NotNull(level.GameControl.m_grid[2, 6].m_tower);
	}

	[Fact]
	public void ShowPresentsControlStatesMusicSoundsAndAnalytics()
	{
		Level.Start(Scenes.Boot, seconds: 0.5f);
		Program.Execute("press OptionsButton");
		string shown = Program.Describe();
		Assert.Contains("[MusicToggle] On", shown);
		Assert.Contains("music: playing", shown);
		Assert.Contains("ad banner: shown", shown);
		Assert.Contains("analytics session: open", shown);
		Program.Execute("press SoundToggle");
		Assert.Contains("[SoundToggle] Off", Program.Describe());

		// The first wave's portal thud is heard with the sound on, and not once it is turned off.
		foreach (bool sound in new[] { true, false })
		{
			Level.Start(before: data => data.SetSoundEnabled(sound));
			Program.Execute("press PlayButton");
			Program.Execute("wait 2");
			shown = Program.Describe();
			Assert.Contains("flight path: shown", shown);
			Assert.Equal(sound, shown.Contains("sounds: PortalDropThud"));
		}

		Level.Start(Scenes.Shop);
		Program.Execute("gui Add 10000 Free Points");
		Program.Execute("gui Upgrade Tower (1000 points)");
		shown = Program.Describe();
		Assert.Contains("analytics event: TechShop ItemType=TowerUpgrade, TowerType=Comm", shown);
		// The event appears in one Describe call and not in the next, so each event is listed only
		// once.
		Assert.DoesNotContain("analytics event", Program.Describe());
	}
}
