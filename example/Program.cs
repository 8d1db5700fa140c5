// The start: does the engine host's part. It registers the scenes, loads the one asked for, runs the
// frame loop and reads typed commands from standard input:
//   tap X Z      a touch on the ground at world X, Z
//   press NAME   tap the UI button whose GameObject has that name
//   hold NAME    press and hold on the object of that name
//   type NAME TEXT  type into the text field of that name and confirm it
//   gui LABEL    click an immediate-mode GUI button
//   wait SECONDS let the game run
//   show         print the texts of the active UI
//   quit
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "level";
		Scenes.RegisterAll();
		switch (scene)
		{
			case "level":
				Host.LoadScene(Scenes.Level);
				break;
			case "menu":
				Host.LoadScene(Scenes.Boot);
				break;
			case "shop":
				Host.LoadScene(Scenes.Shop);
				break;
			case "tutorial":
				Host.LoadScene(args.Length > 1 && args[1] == "2" ? Scenes.Tutorial2 : Scenes.Tutorial1);
				break;
			default:
				Console.Error.WriteLine("usage: menu | level | tutorial 1 | tutorial 2 | shop");
				return 2;
		}
		Host.Run(0.3f);
		Console.WriteLine(Describe());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string reply = Execute(line.Trim());
			if (reply == null) break;
			if (reply.Length > 0) Console.WriteLine(reply);
		}
		return 0;
	}

	/// <summary>Carries out one command and answers with what it did; null for quit.</summary>
	public static string Execute(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		string argument = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "tap":
				string[] xz = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Host.TapGround(float.Parse(xz[0], CultureInfo.InvariantCulture), float.Parse(xz[1], CultureInfo.InvariantCulture));
				Host.Step(Host.FrameTime);
				return "tapped " + argument;
			case "press":
				bool pressed = Host.Press(argument);
				Host.Step(Host.FrameTime);
				return pressed ? "pressed " + argument : "no enabled button " + argument;
			case "hold":
				return Host.Hold(argument) ? "held " + argument : "nothing named " + argument;
			case "type":
				string[] field = argument.Split(new[] { ' ' }, 2);
				return Host.TypeText(field[0], field.Length > 1 ? field[1] : "") ? "typed into " + field[0] : "no text field " + field[0];
			case "gui":
				bool clicked = Host.ClickGui(argument);
				Host.Step(Host.FrameTime);
				return clicked ? "clicked " + argument : "no enabled GUI button " + argument;
			case "wait":
				Host.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				return "waited " + argument;
			case "show":
				return Describe();
			case "quit":
				return null;
			default:
				return "unknown command: " + parts[0];
		}
	}

	/// <summary>The texts of the active UI (labels, enabled buttons) and the immediate-mode GUI.</summary>
	public static string Describe()
	{
		var lines = new System.Collections.Generic.List<string>();
		foreach (GameObject go in Host.ActiveObjects())
		{
			var label = go.GetComponent<SpriteText>();
			if (label != null && label.Text.Length > 0) lines.Add(go.name + ": " + label.Text.Replace("\n", " "));
			var control = go.GetComponent<AutoSpriteControlBase>();
			if (control != null && !string.IsNullOrEmpty(control.methodToInvoke))
				lines.Add("[" + go.name + "]" + (control.controlIsEnabled ? "" : " (disabled)"));
		}
		lines.AddRange(GUI.lastDrawn);
		if (Scenes.Current != null && Scenes.Current.GameControl && Application.loadedLevel != Scenes.Menu)
		{
			GameControl gc = Scenes.Current.GameControl;
			lines.Add("state: " + gc.m_gameState + ", score " + gc.m_score + ", creeps " + gc.GetNumActiveCreeps() + ", time scale " + Time.timeScale);
		}
		return string.Join(Environment.NewLine, lines);
	}
}
