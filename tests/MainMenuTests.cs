using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The Main scene's jobs (PLAN.md 1-10, 23-26), each driven through host/ as a user does.</summary>
public class MainMenuTests
{
	const string Options = "click LoadMainMenu; click LoadOptionsMenu; ";
	const string PlayerSelect = "click LoadMainMenu; click LoadPlayMenu; click LoadVersusModeSettingsMenu; click ApplyMatchSettings; ";
	const string OnePlayerAndABot = PlayerSelect + "press 0 Join; press 0 Accept; press 0 Accept; press 0 Right; press 0 Accept; ";

	/// <summary>Runs the commands; every click finds its button and no message method throws.</summary>
	static HostSession Run(string commands, string dataPath = null)
	{
		HostSession session = HostSession.Run(commands, dataPath);
		Assert.DoesNotContain("no active", session.Output);
		Assert.DoesNotContain("Exception", session.Output);
		return session;
	}

	/// <summary>What each `show` printed, in order.</summary>
	static string[] Shows(HostSession session)
	{
		return session.Output.Split("> show").Skip(1).ToArray();
	}

	[Fact]
	public void Job01_BootWritesTheSaveFileThenLoadsIt()
	{
		HostSession first = Run("show");
		Assert.Contains("text BuildInformation: BUILD 22 | VERSION 0.11", first.LastShow);
		Assert.Contains("screen 1920 x 1080 fullscreen", first.LastShow);
		string saved = File.ReadAllText(first.SaveFile);
		Assert.Contains("\"resolution\":13", saved);
		File.WriteAllText(first.SaveFile, saved.Replace("\"resolution\":13", "\"resolution\":2").Replace("\"fps\":false", "\"fps\":true"));
		HostSession second = Run("wait 1; show", first.DataPath);
		Assert.Contains("screen 1280 x 720 fullscreen", second.LastShow);
		Assert.Contains("text fps: ", second.LastShow);
		File.WriteAllText(first.SaveFile, "not a save");
		HostSession third = Run("show", first.DataPath);
		Assert.Contains("screen 1920 x 1080 fullscreen", third.LastShow);
		Assert.Contains("\"resolution\":13", File.ReadAllText(first.SaveFile));
	}

	[Fact]
	public void Job02_MainMenuNavigation()
	{
		HostSession s = Run("show; click LoadMainMenu; show; click LoadPlayMenu; show; click ExitPlayMenu; click LoadOptionsMenu; show; click LoadControlsMenu; show; "
			+ "click ExitControlsMenu; click ExitOptionsMenu; click LoadHelpMenu; show; click ExitHelpMenu; click LoadCreditsMenu; show; click ExitCreditsMenu; show");
		string[] titles = Regex.Matches(s.Output, "text Title: (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
		Assert.Equal(new[] { "PRESS START", "MAIN MENU", "PLAY", "OPTIONS", "CONTROLS", "HELP", "CREDITS", "MAIN MENU" }, titles);
	}

	[Fact]
	public void Job03_DisplayOptionsRevertAfterTenSecondsUnlessAccepted()
	{
		HostSession s = Run(Options + "click LoadDisplaySettingsMenu; select resolutionButton; press 0 Right; select windowModeButton; press 0 Right; click OptionsDisplay.ApplySettings; show; wait 10.5; show; "
			+ "select resolutionButton; press 0 Right; press 0 Right; click OptionsDisplay.ApplySettings; click ApplySetings; wait 11; show");
		string[] shows = Shows(s);
		Assert.Contains("screen 1024 x 768 windowed", shows[0]);
		Assert.Contains("text timerText: REVERTING BACK IN 10 SECONDS", shows[0]);
		Assert.Contains("screen 1920 x 1080 fullscreen", shows[1]);
		Assert.Contains("text Title: DISPLAY", shows[1]);
		Assert.Contains("screen 1152 x 864 fullscreen", shows[2]);
		Assert.Contains("text Title: OPTIONS", shows[2]);
		Assert.Contains("\"resolution\":1,\"fullscreen\":true", File.ReadAllText(s.SaveFile));
	}

	[Fact]
	public void Job04_GameplayOptionsApplySavesAndCancelRestores()
	{
		HostSession s = Run(Options + "click LoadGameplaySettingsMenu; select fpsButton; press 0 Right; select deathEffectButton; press 0 Right; show; click OptionsGameplay.ApplySettings; "
			+ "click LoadGameplaySettingsMenu; select fpsButton; press 0 Right; show; click OptionsGameplay.CancelSettings; show");
		string[] shows = Shows(s);
		Assert.Contains("text fps: ", shows[0]);
		Assert.Contains("text fpsText: ON", shows[0]);
		Assert.Contains("text deathEffectText: OFF", shows[0]);
		Assert.Contains("\"deathEffect\":false,\"fps\":true", File.ReadAllText(s.SaveFile));
		Assert.DoesNotContain("text fps: ", shows[1]);
		Assert.Contains("text fps: ", shows[2]);
	}

	[Fact]
	public void Job05_AudioAndLanguageApplySavesAndSetsTheLanguage()
	{
		HostSession s = Run(Options + "click LoadAudioLanguageSettingsMenu; select musicVolumeButton; press 0 Left; press 0 Left; press 0 Left; select sfxVolumeButton; press 0 Left; "
			+ "select languagebutton; press 0 Right; show; click OptionsAudioLanguage.ApplySettings; show");
		string[] shows = Shows(s);
		Assert.Contains("text musicVolumeText: 70%", shows[0]);
		Assert.Contains("text sfxVolumeText: 90%", shows[0]);
		Assert.Contains("text languageText: NEDERLANDS", shows[0]);
		Assert.Contains("language English", shows[0]);
		Assert.Contains("language Dutch", shows[1]);
		string saved = File.ReadAllText(s.SaveFile);
		Assert.Contains("\"language\":1,", saved);
		Assert.Contains("\"musicVolume\":7,\"sfxVolume\":9", saved);
	}

	[Fact]
	public void Job06_ControlsScreenShowsTheHintsSetAndSavesTheMapsOnLeaving()
	{
		HostSession s = Run(Options + "click LoadControlsMenu; show; click ExitControlsMenu; click LoadGameplaySettingsMenu; select updateControlsUIButton; press 0 Right; "
			+ "click OptionsGameplay.ApplySettings; click LoadControlsMenu; show");
		string[] shows = Shows(s);
		Assert.Contains("text gamepadControlsUI", shows[0]);
		Assert.DoesNotContain("keyboardControlsUI", shows[0]);
		Assert.Contains("text keyboardControlsUI", shows[1]);
		Assert.DoesNotContain("gamepadControlsUI", shows[1]);
		Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(s.DataPath), "Persistent", "Rewired", "UserData.json")));
	}

	[Fact]
	public void Job07_VersusSettingsCycleAndApplyToGameData()
	{
		// Back from player select, the settings screen reads GameData again.
		HostSession s = Run("click LoadMainMenu; click LoadPlayMenu; click LoadVersusModeSettingsMenu; select matchTypeButton; press 0 Right; select matchLimitButton; press 0 Right; "
			+ "select teamModeButton; press 0 Right; select friendlyFireButton; press 0 Left; select startingRangedWeaponButton; press 0 Left; press 0 Left; click ApplyMatchSettings; press 0 Cancel; show");
		Assert.Contains("text matchTypeText: STOCK", s.LastShow);
		Assert.Contains("text matchLimitText: 1 LIFE", s.LastShow);
		Assert.Contains("text teamModeText: ON", s.LastShow);
		Assert.Contains("text friendlyFireText: ON", s.LastShow);
		Assert.Contains("text startingRangedWeapon: BAZOOKA", s.LastShow);
	}

	[Fact]
	public void Job08_PlayerSelectJoinColoursReadyAndStart()
	{
		HostSession s = Run(PlayerSelect + "press 0 Join; press 1 Join; show; press 1 Left; press 0 Accept; press 1 Accept; show; press 1 Right; press 1 Accept; show; press 0 Accept; show");
		string[] shows = Shows(s);
		Assert.Contains("Color_Text: BLUE", shows[0]);
		Assert.Contains("Color_Text: RED", shows[0]);
		Assert.Contains("Text_Color: BLUE CHARACTER", shows[1]);
		Assert.Contains("Color_Text: BLUE", shows[1]); // player 2 is refused the colour player 1 holds
		Assert.Single(Regex.Matches(shows[1], "Ready: READY"));
		Assert.Contains("Text_Color: RED CHARACTER", shows[2]);
		Assert.Contains("text startText", shows[2]);
		Assert.Contains("text Title: BOT SELECT", shows[3]);
	}

	[Fact]
	public void Job09_BotSelectNeedsTwoFighters()
	{
		HostSession s = Run(PlayerSelect + "press 0 Join; press 0 Accept; press 0 Accept; press 0 Accept; show; press 0 Right; press 0 Accept; show");
		string[] shows = Shows(s);
		Assert.Contains("text Title: BOT SELECT", shows[0]);
		Assert.Contains("text numberOfBotsJoined: 0", shows[0]);
		Assert.Contains("text Title: LEVEL SELECT", shows[1]);
	}

	[Fact]
	public void Job10_LevelSelectLoadsTheChosenLevel()
	{
		HostSession s = Run(OnePlayerAndABot + "select changeLevelButton; press 0 Right; show; click StartLoadingLevel; wait 1.8; show; wait 0.3; show");
		string[] shows = Shows(s);
		Assert.Contains("text levelName: ABANDONED PIER", shows[0]);
		Assert.Contains("scene Main", shows[1]);
		Assert.Contains("scene Level_Abandoned_Pier", shows[2]);
	}

	[Fact]
	public void Job23_DemoVideoAfterThirtySecondsIdleStoppedByInput()
	{
		HostSession s = Run("wait 29; show; wait 2; show; press 0 Accept; show");
		string[] shows = Shows(s);
		Assert.DoesNotContain("DEMO VIDEO", shows[0]);
		Assert.Contains("text videoLabel: DEMO VIDEO", shows[1]);
		Assert.DoesNotContain("DEMO VIDEO", shows[2]);
	}

	[Fact]
	public void Job24_FpsDisplayText()
	{
		HostSession s = Run(Options + "click LoadGameplaySettingsMenu; select fpsButton; press 0 Right; click OptionsGameplay.ApplySettings; wait 3; show");
		Assert.Contains("text fps: 16.7 ms (60 fps)", s.LastShow);
	}

	[Fact]
	public void Job25_SteamButtonShownAndLinksPrinted()
	{
		HostSession s = Run("show; click OpenSteamGreenlightPage; click LoadMainMenu; click OpenFeedbackForm");
		Assert.Contains("text Steam_Text", s.LastShow);
		Assert.Contains("OpenURL: http://steamcommunity.com/sharedfiles/filedetails/?id=748201804", s.Output);
		Assert.Contains("OpenURL: https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform", s.Output);
	}

	[Fact]
	public void Job26_QuitSavesThenTheProgramEnds()
	{
		string data = HostSession.NewDataPath();
		string save = Path.Combine(data, "User", "Data", "savedata.dat");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + data + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
		using (Process host = Process.Start(start))
		{
			host.StandardInput.Write("click LoadMainMenu\nshow\n");
			while (host.StandardOutput.ReadLine() != "> show") { }
			File.Delete(save); // written at boot: only the quit can write it again
			host.StandardInput.Write("click QuitGame\nwait 1.9\nshow\nwait 0.2\nshow\n");
			host.StandardInput.Close();
			string rest = host.StandardOutput.ReadToEnd();
			Assert.True(host.WaitForExit(60000));
			Assert.Single(Regex.Matches(rest, "> show"));
			Assert.Contains("> wait 0.2", rest);
		}
		Assert.True(File.Exists(save));
	}
}
