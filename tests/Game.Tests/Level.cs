using System;
using UnityEngine;

/// <summary>Starts the example's scenes on a fresh save and plays its board, as the start does.</summary>
static class Level
{
	/// <summary>Starts one of the example's scenes (the level by default) on a fresh save, as the start
	/// does: before sets up the saved data first, and the game then runs for the given seconds.</summary>
	public static Scenes.LevelObjects Start(int scene = Scenes.Level, Action<PersistentData> before = null, float seconds = 0.2f)
	{
		Host.Reset();
		Save.Fresh();
		if (before != null) before(PersistentData.GetInstance());
		Scenes.RegisterAll();
		Host.LoadScene(scene);
		Host.Run(seconds);
		return Scenes.Current;
	}

	/// <summary>What the game logs to the console while the action runs.</summary>
	public static string Output(Action action)
	{
		var output = new System.IO.StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>The world centre of square (x, z) of the example's board.</summary>
	public static Vector3 Square(int x, int z)
	{
		return new Vector3((x - 5) * Scenes.SquareSize, 0, (z - 4) * Scenes.SquareSize);
	}

	public static void Tap(int x, int z)
	{
		Vector3 p = Square(x, z);
		Host.TapGround(p.x, p.z);
		Host.Step(Host.FrameTime);
	}

	/// <summary>Tap the square, pick the category and the tower, as a player does.</summary>
	public static bool Build(int x, int z, string category, string towerName)
	{
		Tap(x, z);
		return Host.Press(category) && Host.Press("Build" + towerName);
	}
}
