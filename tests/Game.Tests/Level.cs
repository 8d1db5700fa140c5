using UnityEngine;

/// <summary>Starts the example's level scene on a fresh save, as the start does.</summary>
static class Level
{
	public static Scenes.LevelObjects Start()
	{
		Host.Reset();
		Save.Fresh();
		Scenes.RegisterAll();
		Host.LoadScene(Scenes.Level);
		Host.Run(0.2f);
		return Scenes.Current;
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
