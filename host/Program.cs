// The start: plays the engine's part for the game's code. It registers the scenes, builds them in
// code from the project's components, loads Boot (whose LoadScene loads Main), runs frames at a
// fixed 1/60 s and takes one typed command a line (click, select, press, hold, release, wait, show)
// until input ends or the game quits.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// About 0.01667 s per frame. Run converts seconds into frames with it.
	/// </summary>
	public const float FrameTime = 1f / 60f;
	/// <summary>
	/// The scene names. Each is registered to LevelScene.Build, and they also name the level music
	/// and fill the main menu's level picker.
	/// </summary>
	public static readonly string[] Levels = { "Level_Sandbox", "Level_Abandoned_Pier", "Level_Construction_Site", "Level_Mountaintop", "Level_Subway_Station" };

	public static int Main(string[] args)
	{
		string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Data");
		// "--platform" takes the next argument as a RuntimePlatform name; any other argument
		// becomes the data path, and the last one wins. A trailing "--platform" with no value
		// throws IndexOutOfRangeException here, outside the command loop's catch.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[++i]);
			else dataPath = Path.GetFullPath(args[i]);
		}
		Application.dataPath = dataPath;
		// The persistent folder is the data folder's sibling, so /x/Data gives /x/Persistent.
		Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(dataPath), "Persistent");
		Directory.CreateDirectory(dataPath);
		Directory.CreateDirectory(Application.persistentDataPath);

		SetupInput();
		Engine.RegisterScene("Boot", MainScene.Boot);
		Engine.RegisterScene("Main", MainScene.Build);
		// Each foreach pass captures its own level variable, so every scene builds with its own
		// name.
		foreach (string level in Levels) Engine.RegisterScene(level, () => LevelScene.Build(level));
		Engine.Load("Boot");
		while (Engine.ActiveScene == "Boot") Engine.Frame(FrameTime);
		// One more frame runs after the switch away from Boot, before the first command is read.
		Engine.Frame(FrameTime);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so repeated spaces don't matter. A line whose first word
			// starts with "#" is skipped without being echoed.
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try { Command(words); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("bad command: " + line.Trim()); }
		}
		return 0;
	}

	/// <summary>Rewired's input manager data: the map category of each action that the game reads.</summary>
	static void SetupInput()
	{
		foreach (string a in new[] { "Accept", "Cancel", "Join", "Left", "Right" }) ReInput.SetCategory(a, "Menu");
		foreach (string a in new[] { "UIHorizontal", "UIVertical" }) ReInput.SetCategory(a, "UI");
		foreach (string a in new[] { "Move", "Strafe", "Roll", "Attack", "AdvancedAttackX", "AdvancedAttackY", "Defend", "Shoot", "Throw", "Pause" }) ReInput.SetCategory(a, "Gameplay");
		// Each name gets the prefix, so "Mode" becomes "ScreenshotMode".
		foreach (string a in new[] { "Mode", "Capture", "Down", "Up", "Horizontal", "Vertical", "NextFrame", "Projection", "Rotate", "RotateX", "RotateY", "SlowMotion", "SlowMotionSpeed", "Thrust" }) ReInput.SetCategory("Screenshot" + a, "Screenshot");
	}

	static void Command(string[] words)
	{
		// Everything after the command word, rejoined with single spaces, is used as an object
		// name.
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "click":
				if (EventSystem.current == null) { Console.WriteLine("no event system: click ignored"); break; }
				// Takes the first active object with that name that carries an enabled,
				// interactable Button. Same-named objects without one are skipped.
				Button button = Engine.Objects.Where(g => g.name == rest && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled && b.interactable);
				if (button == null) { Console.WriteLine("no active button " + rest); break; }
				// The button is selected first, then the click is recorded, then the listeners
				// run, and one frame follows.
				EventSystem.current.SetSelectedGameObject(button.gameObject);
				Input.Click();
				button.onClick.Invoke();
				Run(FrameTime);
				break;
			case "select":
				GameObject target = Engine.Objects.FirstOrDefault(g => g.name == rest && g.activeInHierarchy);
				if (target == null) { Console.WriteLine("no active object " + rest); break; }
				if (EventSystem.current == null) { Console.WriteLine("no event system: select ignored"); break; }
				EventSystem.current.SetSelectedGameObject(target);
				Run(FrameTime);
				break;
			case "press":
				ReInput.players.GetPlayer(int.Parse(words[1])).Press(words[2]);
				Run(FrameTime);
				break;
			case "hold":
				// The optional third word is a float, defaulting to 1. Hold and release advance no
				// frames.
				ReInput.players.GetPlayer(int.Parse(words[1])).Hold(words[2], words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 1f);
				break;
			case "release":
				ReInput.players.GetPlayer(int.Parse(words[1])).Release(words[2]);
				break;
			case "wait":
				Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>Runs frames for that many real seconds, or until the game quits.</summary>
	static void Run(float seconds)
	{
		// Frames are rounded and at least one: "wait 0.5" runs 30 frames, and "wait 0" runs 1.
		int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame(FrameTime);
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.ActiveScene);
		Console.WriteLine("screen " + Screen.width + " x " + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed"));
		Console.WriteLine("timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
		Console.WriteLine("language " + I2.Loc.LocalizationManager.CurrentLanguage);
		foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
		{
			Text text = go.GetComponent<Text>();
			// Line breaks print as " | " so each text stays on one line.
			if (text != null && text.enabled) Console.WriteLine("text " + go.name + ": " + text.text.Replace("\n", " | "));
			Image image = go.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null) Console.WriteLine("image " + go.name + ": " + image.sprite.name);
			PlayerController player = go.GetComponent<PlayerController>();
			if (player != null) Console.WriteLine("player " + player.playerNumber + " at " + go.transform.position + " " + player.state);
			BotController bot = go.GetComponent<BotController>();
			if (bot != null) Console.WriteLine("bot " + bot.botNumber + " at " + go.transform.position + " " + bot.state);
		}
		// Ends with the level details, which print nothing outside a level.
		LevelScene.Show();
	}
}
