using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The save rules of GameData through its own calls, and the engine timing that LoadScene rests on.</summary>
[Collection("engine")]
public class GameDataTests
{
	static string SaveFile { get { return Path.Combine(Application.dataPath, "User", "Data", "savedata.dat"); } }

	static void NewDataFolder()
	{
		Application.dataPath = HostSession.NewDataPath();
		GameData.build = 22;
	}

	[Fact]
	public void FirstLoadCreatesTheSaveFileWithDefaults()
	{
		NewDataFolder();
		GameData.LoadGameData();
		Assert.True(File.Exists(SaveFile));
		Assert.Equal(2, GameData.overallQuality);
		Assert.Equal(13, GameData.resolution);
		Assert.Equal(10, GameData.musicVolume);
		Assert.Equal(10, GameData.sfxVolume);
		Assert.Equal(GameData.Languages.English, GameData.language);
		Assert.Contains("\"resolution\":13", File.ReadAllText(SaveFile));
	}

	[Fact]
	public void SavedValuesLoadBack()
	{
		NewDataFolder();
		GameData.LoadGameData();
		GameData.musicVolume = 3;
		GameData.language = GameData.Languages.Korean;
		GameData.resolution = 4;
		GameData.fullscreen = false;
		GameData.SaveGameData();
		GameData.musicVolume = 10;
		GameData.language = GameData.Languages.English;
		GameData.LoadGameData();
		Assert.Equal(3, GameData.musicVolume);
		Assert.Equal(GameData.Languages.Korean, GameData.language);
		Assert.Equal(4, GameData.resolution);
		Assert.Equal(1280, Screen.width);
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void CorruptFileGivesDefaultsAndIsRewritten()
	{
		NewDataFolder();
		GameData.LoadGameData();
		File.WriteAllText(SaveFile, "{ not json");
		GameData.sfxVolume = 1;
		GameData.LoadGameData();
		Assert.Equal(10, GameData.sfxVolume);
		Assert.Contains("\"sfxVolume\":10", File.ReadAllText(SaveFile));
	}

	static void Loader(string sceneName)
	{
		LoadScene loader = new GameObject("loader").AddComponent<LoadScene>();
		loader.sceneName = sceneName;
		loader.timer = 1f;
	}

	[Fact]
	public void LoadSceneLoadsOnlyAfterItsTimerAndNotWithAnEmptyName()
	{
		Engine.RegisterScene("TimerStart", () => Loader("TimerEnd"));
		Engine.RegisterScene("TimerEnd", () => Loader(string.Empty));
		Engine.Load("TimerStart");
		for (int i = 0; i < 9; i++) Engine.Frame(0.1f);
		Assert.Equal("TimerStart", Engine.ActiveScene);
		Engine.Frame(0.1f);
		Engine.Frame(0.1f);
		Assert.Equal("TimerEnd", Engine.ActiveScene);
		StringWriter printed = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(printed);
		for (int i = 0; i < 12; i++) Engine.Frame(0.1f);
		System.Console.SetOut(console);
		Assert.Equal("TimerEnd", Engine.ActiveScene);
		Assert.Contains("Incorrect level name in LoadScene", printed.ToString());
	}
}
