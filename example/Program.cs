// The start: does the engine host's part. It registers the scenes, loads the one asked for, runs the
// frame loop and reads typed commands from standard input:
//   tap X Z      a touch on the ground at world X, Z
//   press NAME   tap the UI button whose GameObject has that name
//   hold NAME    press and hold on the object of that name
//   type NAME TEXT  type into the text field of that name and confirm it
//   gui LABEL    click an immediate-mode GUI button
//   drag DX DY   a one-finger drag by that many screen pixels
//   pinch DELTA  a two-finger pinch (positive spreads the fingers)
//   wait SECONDS let the game run
//   show         print what the device shows and plays: the active UI, the camera, banner, alerts,
//                music, sounds and analytics
//   quit
using System;
using System.Collections.Generic;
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
			case "drag":
				string[] delta = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				FingerGestures.RaiseDragMove(ScreenCentre(), new Vector2(float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture)));
				Host.Step(Host.FrameTime);
				return "dragged " + argument;
			case "pinch":
				FingerGestures.RaisePinchMove(ScreenCentre() - new Vector2(50, 0), ScreenCentre() + new Vector2(50, 0), float.Parse(argument, CultureInfo.InvariantCulture));
				Host.Step(Host.FrameTime);
				return "pinched " + argument;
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

	static Vector2 ScreenCentre()
	{
		return new Vector2(Screen.width / 2f, Screen.height / 2f);
	}

	/// <summary>How far each of the device's records had been shown.</summary>
	static readonly Dictionary<string, int> s_shown = new Dictionary<string, int>();

	static Program() { Host.ResetHooks += s_shown.Clear; }

	/// <summary>The entries of a record that came since the last show.</summary>
	static List<T> Since<T>(string record, List<T> entries)
	{
		int from;
		if (!s_shown.TryGetValue(record, out from) || from > entries.Count) from = 0;
		s_shown[record] = entries.Count;
		return entries.Skip(from).ToList();
	}

	/// <summary>
	/// What the device shows and plays: the texts and controls of the active UI (toggles with their
	/// state, text fields with their content), the immediate-mode GUI, the camera, the level's state,
	/// the ad banner, and since the last show the alerts, review prompts, sounds and analytics events;
	/// the music and the analytics session.
	/// </summary>
	public static string Describe()
	{
		var lines = new List<string>();
		foreach (GameObject go in Host.ActiveObjects())
		{
			var label = go.GetComponent<SpriteText>();
			if (label != null && label.Text.Length > 0) lines.Add(go.name + ": " + label.Text.Replace("\n", " "));
			var control = go.GetComponent<AutoSpriteControlBase>();
			if (control == null) continue;
			string state = control is UIStateToggleBtn ? " " + ((UIStateToggleBtn)control).StateName : control is UITextField ? " \"" + control.Text + "\"" : "";
			lines.Add("[" + go.name + "]" + state + (control.controlIsEnabled ? "" : " (disabled)"));
		}
		lines.AddRange(GUI.lastDrawn);
		if (Camera.main != null)
		{
			Transform camera = Camera.main.transform;
			lines.Add(string.Format(CultureInfo.InvariantCulture, "camera: position ({0:0.##}, {1:0.##}, {2:0.##}), pitch {3:0.#}", camera.position.x, camera.position.y, camera.position.z, camera.eulerAngles.x + 0f));
		}
		if (Scenes.Current != null && Scenes.Current.GameControl && Application.loadedLevel != Scenes.Menu)
		{
			GameControl gc = Scenes.Current.GameControl;
			lines.Add("state: " + gc.m_gameState + ", score " + gc.m_score + ", creeps " + gc.GetNumActiveCreeps() + ", time scale " + Time.timeScale);
			lines.Add("flight path: " + (Scenes.Current.Hud.m_flightPathVisible ? "shown" : "hidden"));
		}
		lines.Add("ad banner: " + (AdMobAndroid.bannerShowing ? "shown" : "none"));
		foreach (string alert in Since("alerts", EtceteraAndroid.alerts)) lines.Add("alert: " + alert);
		foreach (string prompt in Since("reviews", EtceteraAndroid.reviewPrompts)) lines.Add("review prompt: " + prompt);
		GameObject music = GameObject.FindWithTag("BackgroundAudio");
		if (music != null) lines.Add("music: " + (music.GetComponent<BackgroundAudioPlayer>().IsPlaying() ? "playing" : "off"));
		var sounds = Since("sounds", AudioSource.played).Where(p => p.Value != null && p.Key.GetComponent<BackgroundAudioPlayer>() == null).Select(p => p.Value.name);
		if (sounds.Any()) lines.Add("sounds: " + string.Join(", ", sounds));
		lines.Add("analytics session: " + (FlurryAndroid.sessionActive ? "open" : "closed"));
		List<Dictionary<string, string>> parameters = Since("parameters", FlurryAndroid.loggedParameters);
		List<string> events = Since("events", FlurryAndroid.loggedEvents);
		for (int i = 0; i < events.Count; i++)
			lines.Add("analytics event: " + events[i] + (parameters[i] == null ? "" : " " + string.Join(", ", parameters[i].Select(p => p.Key + "=" + p.Value))));
		return string.Join(Environment.NewLine, lines);
	}
}
