/*
 * Drives the Main scene through the host with typed commands, then checks the show output and the
 * save file on disk. The constants are command prefixes that reach a menu from boot, each ending
 * in "; " so a test can append to it. Run wraps HostSession.Run with checks on the whole output.
 * Job01 reuses one data folder across three runs, and Job26 starts the process itself to read its
 * output line by line.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The Main scene's jobs (1-10, 23-26), each driven through host/ as a user does.</summary>
public class MainMenuTests
{
	const string Options = "click LoadMainMenu; click LoadOptionsMenu; ";
	const string VersusSettings = "click LoadMainMenu; click LoadPlayMenu; click LoadVersusModeSettingsMenu; ";
	/// <summary>
	/// Applying the versus settings leads on to player select.
	/// </summary>
	const string PlayerSelect = VersusSettings + "click ApplyMatchSettings; ";
	/// <summary>
	/// One player joins and readies. The second Accept goes on to bot select, Right adds one bot,
	/// and the last Accept reaches level select.
	/// </summary>
	const string OnePlayerAndABot = PlayerSelect + "press 0 Join; press 0 Accept; press 0 Accept; press 0 Right; press 0 Accept; ";

	/// <summary>Runs the commands; every click finds its button and no message method throws.</summary>
	static HostSession Run(string commands, string dataPath = null)
	{
		HostSession session = HostSession.Run(commands, dataPath);
		// Checks span the whole output, not only the shows, so a failing click or a thrown
		// exception anywhere fails the test.
		Assert.DoesNotContain("no active", session.Output);
		Assert.DoesNotContain("Exception", session.Output);
		return session;
	}

	/// <summary>Asserts that the output (of a `show`, or of the whole run) has each of the lines.</summary>
	static void Shown(string show, params string[] lines)
	{
		// Substring checks: "text fps: " passes for any fps value, and a line may be part of a
		// longer one.
		foreach (string line in lines) Assert.Contains(line, show);
	}

	[Fact]
	public void Job01_BootWritesTheSaveFileThenLoadsIt()
	{
		// The first boot writes the save file. The save stores the resolution as a number: 13
		// alongside 1920 x 1080 at boot, and 2 leads to 1280 x 720 in the second run.
		HostSession first = Run("show");
		Shown(first.LastShow, "scene Main", "text BuildInformation: BUILD 22 | VERSION 0.11", "screen 1920 x 1080 fullscreen");
		string saved = File.ReadAllText(first.SaveFile);
		Assert.Contains("\"resolution\":13", saved);
		File.WriteAllText(first.SaveFile, saved.Replace("\"resolution\":13", "\"resolution\":2").Replace("\"fps\":false", "\"fps\":true").Replace("\"build\":22", "\"build\":21"));
		HostSession second = Run("wait 1; show", first.DataPath);
		Shown(second.LastShow, "screen 1280 x 720 fullscreen", "text fps: ", "BUILD 22");
		Assert.Contains("\"build\":22", File.ReadAllText(first.SaveFile)); // a save of an older build takes the new one
		File.WriteAllText(first.SaveFile, "not a save");
		// An unreadable save falls back to the boot defaults and is written again with them.
		HostSession third = Run("show", first.DataPath);
		Assert.Contains("screen 1920 x 1080 fullscreen", third.LastShow);
		Assert.Contains("\"resolution\":13", File.ReadAllText(first.SaveFile));
	}

	[Fact]
	public void Job02_MainMenuNavigation()
	{
		HostSession s = Run("show; click LoadMainMenu; show; click LoadPlayMenu; show; click ExitPlayMenu; click LoadOptionsMenu; show; click LoadControlsMenu; show; "
			+ "click ExitControlsMenu; click ExitOptionsMenu; click LoadHelpMenu; show; click ExitHelpMenu; click LoadCreditsMenu; show; click ExitCreditsMenu; show");
		// Titles are taken from the whole output in print order, so eight titles for eight shows
		// also means each show printed exactly one.
		string[] titles = Regex.Matches(s.Output, "text Title: (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
		Assert.Equal(new[] { "PRESS START", "MAIN MENU", "PLAY", "OPTIONS", "CONTROLS", "HELP", "CREDITS", "MAIN MENU" }, titles);
	}

	[Fact]
	public void Job03_DisplayOptionsRevertAfterTenSecondsUnlessAccepted()
	{
		// After apply, the new mode holds with a 10 s countdown. 10.5 s without ApplySetings
		// reverts it and stays on DISPLAY, while accepting keeps it, returns to OPTIONS and saves
		// it even 11 s on.
		HostSession s = Run(Options + "click LoadDisplaySettingsMenu; select resolutionButton; press 0 Right; select windowModeButton; press 0 Right; click OptionsDisplay.ApplySettings; show; wait 10.5; show; "
			+ "select resolutionButton; press 0 Right; press 0 Right; click OptionsDisplay.ApplySettings; click ApplySetings; wait 11; show");
		Shown(s.Shows[0], "screen 1024 x 768 windowed", "text timerText: REVERTING BACK IN 10 SECONDS");
		Shown(s.Shows[1], "screen 1920 x 1080 fullscreen", "text Title: DISPLAY");
		Shown(s.Shows[2], "screen 1152 x 864 fullscreen", "text Title: OPTIONS");
		Assert.Contains("\"resolution\":1,\"fullscreen\":true", File.ReadAllText(s.SaveFile));
	}

	[Fact]
	public void Job04_GameplayOptionsApplySavesAndCancelRestores()
	{
		// The fps toggle takes effect on screen before apply, and apply saves both values.
		// Toggling fps again, then cancelling, restores the applied ON, so the fps text is back.
		HostSession s = Run(Options + "click LoadGameplaySettingsMenu; select fpsButton; press 0 Right; select deathEffectButton; press 0 Right; show; click OptionsGameplay.ApplySettings; "
			+ "click LoadGameplaySettingsMenu; select fpsButton; press 0 Right; show; click OptionsGameplay.CancelSettings; show");
		List<string> shows = s.Shows;
		Shown(shows[0], "text fps: ", "text fpsText: ON", "text deathEffectText: OFF");
		Assert.Contains("\"deathEffect\":false,\"fps\":true", File.ReadAllText(s.SaveFile));
		Assert.DoesNotContain("text fps: ", shows[1]);
		Assert.Contains("text fps: ", shows[2]);
	}

	[Fact]
	public void Job05_AudioAndLanguageApplySavesAndSetsTheLanguage()
	{
		// Each Left takes a volume down 10%, so three presses take music from 100% to 70%, saved
		// as 7. The language shows as NEDERLANDS at once, but only apply switches it to Dutch,
		// saved as 1.
		HostSession s = Run(Options + "click LoadAudioLanguageSettingsMenu; select musicVolumeButton; press 0 Left; press 0 Left; press 0 Left; select sfxVolumeButton; press 0 Left; "
			+ "select languagebutton; press 0 Right; show; click OptionsAudioLanguage.ApplySettings; show");
		Shown(s.Shows[0], "text musicVolumeText: 70%", "text sfxVolumeText: 90%", "text languageText: NEDERLANDS", "language English");
		Shown(s.Shows[1], "language Dutch");
		string saved = File.ReadAllText(s.SaveFile);
		Assert.Contains("\"language\":1,", saved);
		Assert.Contains("\"musicVolume\":7,\"sfxVolume\":9", saved);
	}

	[Fact]
	public void Job06_ControlsScreenShowsTheHintsSetAndSavesTheMapsOnLeaving()
	{
		// Toggling updateControlsUIButton swaps the gamepad hints for the keyboard hints.
		HostSession s = Run(Options + "click LoadControlsMenu; show; click ExitControlsMenu; click LoadGameplaySettingsMenu; select updateControlsUIButton; press 0 Right; "
			+ "click OptionsGameplay.ApplySettings; click LoadControlsMenu; show");
		List<string> shows = s.Shows;
		Assert.Contains("text gamepadControlsUI", shows[0]);
		Assert.DoesNotContain("keyboardControlsUI", shows[0]);
		Assert.Contains("text keyboardControlsUI", shows[1]);
		Assert.DoesNotContain("gamepadControlsUI", shows[1]);
		// The parent of DataPath is the test's own temp folder from NewDataPath, so Persistent
		// lies beside Data.
		Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(s.DataPath), "Persistent", "Rewired", "UserData.json")));
	}

	[Fact]
	public void Job07_VersusSettingsCycleAndApplyToGameData()
	{
		// Back from player select, the settings screen reads GameData again.
		HostSession s = Run(VersusSettings + "select matchTypeButton; press 0 Right; select matchLimitButton; press 0 Right; "
			+ "select teamModeButton; press 0 Right; select friendlyFireButton; press 0 Left; select startingRangedWeaponButton; press 0 Left; press 0 Left; click ApplyMatchSettings; press 0 Cancel; show");
		// Each control is stepped once, except the weapon, stepped twice with Left. Given the
		// order pistol, shotgun, grenade launcher, bazooka, none, two steps back from pistol pass
		// none and land on BAZOOKA. With STOCK chosen, the limit reads in lives.
		Shown(s.LastShow, "text matchTypeText: STOCK", "text matchLimitText: 1 LIFE", "text teamModeText: ON", "text friendlyFireText: ON", "text startingRangedWeapon: BAZOOKA");
	}

	[Fact]
	public void Job08_PlayerSelectJoinColoursReadyAndStart()
	{
		// Both players start on distinct colours. Player 2's Left toward BLUE is refused, so only
		// player 1 is ready. Player 2 then picks RED and readies, the start text appears, and
		// player 1's Accept opens bot select.
		List<string> shows = Run(PlayerSelect + "press 0 Join; press 1 Join; show; press 1 Left; press 0 Accept; press 1 Accept; show; press 1 Right; press 1 Accept; show; press 0 Accept; show").Shows;
		Shown(shows[0], "Color_Text: BLUE", "Color_Text: RED");
		Shown(shows[1], "Text_Color: BLUE CHARACTER", "Color_Text: BLUE"); // player 2 is refused the colour player 1 holds
		Assert.Single(Regex.Matches(shows[1], "Ready: READY"));
		Shown(shows[2], "Text_Color: RED CHARACTER", "text startText");
		Shown(shows[3], "text Title: BOT SELECT");
	}

	[Fact]
	public void Job09_BotSelectNeedsTwoFighters()
	{
		// Player 0 readies and starts. An Accept with 0 bots stays on bot select, since one
		// fighter is not enough; a bot makes two, and Accept opens level select.
		List<string> shows = Run(PlayerSelect + "press 0 Join; press 0 Accept; press 0 Accept; press 0 Accept; show; press 0 Right; press 0 Accept; show").Shows;
		Shown(shows[0], "text Title: BOT SELECT", "text numberOfBotsJoined: 0");
		Shown(shows[1], "text Title: LEVEL SELECT");

		// In team mode a bot in the first slot (only player 2 joined) is offered a team too.
		List<string> team = Run(VersusSettings + "click teamModeButton; click ApplyMatchSettings; press 1 Join; press 1 Accept; press 1 Right; press 1 Accept; press 0 Accept; "
			+ "press 0 Right; press 0 Accept; show; press 0 Right; press 0 Right; press 0 Accept; click StartLoadingLevel; wait 6.5; show").Shows;
		// The bot takes the free slot 0, so it is printed as "bot 0". Two Rights on the team
		// prompt put it on team 2.
		Shown(team[0], "text whatBotToAssignToTeam: ASSIGN BOT 1 TO TEAM");
		Assert.Matches("bot 0 holds .* team 2", team[1]);
	}

	[Fact]
	public void Job10_LevelSelectLoadsTheChosenLevel()
	{
		// The scene is still Main 1.8 s after StartLoadingLevel and is the level 2.1 s after, so
		// the load falls between the two.
		List<string> shows = Run(OnePlayerAndABot + "select changeLevelButton; press 0 Right; show; click StartLoadingLevel; wait 1.8; show; wait 0.3; show").Shows;
		Shown(shows[0], "text levelName: ABANDONED PIER");
		Shown(shows[1], "scene Main");
		Shown(shows[2], "scene Level_Abandoned_Pier");
	}

	[Fact]
	public void Job23_DemoVideoAfterThirtySecondsIdleStoppedByInput()
	{
		// The demo starts between 29 and 31 s idle, and any press stops it.
		List<string> shows = Run("wait 29; show; wait 2; show; press 0 Accept; show").Shows;
		Assert.DoesNotContain("DEMO VIDEO", shows[0]);
		Shown(shows[1], "text videoLabel: DEMO VIDEO");
		Assert.DoesNotContain("DEMO VIDEO", shows[2]);
	}

	[Fact]
	public void Job24_FpsDisplayText()
	{
		HostSession s = Run(Options + "click LoadGameplaySettingsMenu; select fpsButton; press 0 Right; click OptionsGameplay.ApplySettings; wait 3; show");
		// 1000 / 60 = 16.67 ms, printed as 16.7, is the frame time that goes with 60 fps.
		Assert.Contains("text fps: 16.7 ms (60 fps)", s.LastShow);
	}

	[Fact]
	public void Job25_SteamButtonShownAndLinksPrinted()
	{
		HostSession s = Run("show; click OpenSteamGreenlightPage; click LoadMainMenu; click OpenFeedbackForm");
		Shown(s.LastShow, "text Steam_Text");
		// Application.OpenURL in the stubs prints "OpenURL: " and the address, so clicking a link
		// button shows up as that line in the output.
		Shown(s.Output, "OpenURL: http://steamcommunity.com/sharedfiles/filedetails/?id=748201804", "OpenURL: https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform");
	}

	[Fact]
	public void Job26_QuitSavesThenTheProgramEnds()
	{
		// Starts the process itself so that it can delete the save after boot and still send more
		// commands.
		string data = HostSession.NewDataPath();
		string save = Path.Combine(data, "User", "Data", "savedata.dat");
		using (Process host = HostSession.Start(data))
		{
			host.StandardInput.Write("click LoadMainMenu\nshow\n");
			// Blocks until the echo of the first show, so boot has ended and the save exists
			// before it is deleted.
			while (host.StandardOutput.ReadLine() != "> show") { }
			File.Delete(save); // written at boot: only the quit can write it again
			host.StandardInput.Write("click QuitGame\nwait 1.9\nshow\nwait 0.2\nshow\n");
			host.StandardInput.Close();
			string rest = host.StandardOutput.ReadToEnd();
			Assert.True(host.WaitForExit(60000));
			// Only one of the two queued shows runs, and "wait 0.2" is still echoed: the program
			// ends after the 1.9 s show and before the one 0.2 s later.
			Assert.Single(Regex.Matches(rest, "> show"));
			Assert.Contains("> wait 0.2", rest);
		}
		Assert.True(File.Exists(save));
	}
}
