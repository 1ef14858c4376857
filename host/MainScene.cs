// The Boot scene, the game's first: the game controller, kept across scenes, and a LoadScene that
// loads Main. The Main scene, built in code as the engine would load it: the camera, the event
// system, the fade, the menu controller with its 17 panels, and the demo video. Panels are saved
// inactive (MainMenuGUI.Start shows the first one). An object a component holds in a field is
// named after that field; every other button after the project method it calls, and where several
// panels call a method of the same name, after its class and method (`OptionsDisplay.ApplySettings`).
// A click on a setting's button steps the setting up, as Left/Right do while it is selected.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneParts;

public static class MainScene
{
	/// <summary>
	/// Program runs frames while Boot is the active scene, so this loader's switch to Main is what
	/// ends that loop.
	/// </summary>
	public static void Boot()
	{
		GameObject controller = new GameObject("GameController", typeof(DontDestroy), typeof(GameControl), typeof(Init));
		GameObject fps = UI("fps", controller, typeof(Text), typeof(DisplayFPS));
		fps.SetActive(false);
		// The FPS display starts hidden and is handed to GameControl.
		controller.GetComponent<GameControl>().fps = fps;
		LoadScene loader = new GameObject("LoadScene", typeof(LoadScene)).GetComponent<LoadScene>();
		loader.sceneName = "Main";
		// 0.1 s is six frames of Program.FrameTime.
		loader.timer = 0.1f;
	}

	public static void Build()
	{
		MainCamera();
		// This is the one EventSystem in the Main scene, because this file's Panel adds none.
		new GameObject("EventSystem", typeof(EventSystem));
		Fade();

		// The controller and the GUI share one object; the controller gets the audio snapshots,
		// and the GUI gets every panel field below.
		GameObject menu = new GameObject("MainMenuControl", typeof(MainMenuControl), typeof(MainMenuGUI));
		MainMenuControl control = menu.GetComponent<MainMenuControl>();
		Snapshots(out control.masterSilentAudioSnapshot, out control.musicAudioSnapshots, out control.sfxAudioSnapshots);
		MainMenuGUI gui = menu.GetComponent<MainMenuGUI>();

		// A chained assignment: the root canvas is both gui.gameGUI and the parent of every panel.
		GameObject canvas = gui.gameGUI = UI("gameGUI", null);
		GameObject info = gui.gameInformation = UI("gameInformation", canvas);
		Label(info, "BuildInformation", "").gameObject.AddComponent<BuildInformation>();
		GameObject steam = UI("OpenSteamGreenlightPage", info, typeof(__SteamButton));
		steam.AddComponent<Image>();
		// This button's listener is wired straight to the component's own method rather than
		// through Buttons.
		steam.AddComponent<Button>().onClick.AddListener(steam.GetComponent<__SteamButton>().OpenSteamGreenlightPage);
		Label(steam, "Steam_Text", "VOTE FOR US ON STEAM GREENLIGHT");

		GameObject start = gui.startMenu = Panel(canvas, "startMenu", "PRESS START");
		Buttons(start, gui.LoadMainMenu);
		// The main menu panel is created and assigned inside the Buttons call, before its six
		// buttons are added.
		Buttons(gui.mainMenu = Panel(canvas, "mainMenu", "MAIN MENU"), gui.LoadPlayMenu, gui.LoadOptionsMenu, gui.LoadHelpMenu, gui.LoadCreditsMenu, gui.OpenFeedbackForm, gui.QuitGame);
		Buttons(gui.helpMenu = Panel(canvas, "helpMenu", "HELP"), gui.ExitHelpMenu);
		Buttons(gui.creditsMenu = Panel(canvas, "creditsMenu", "CREDITS"), gui.ExitCreditsMenu);
		Buttons(gui.playMenu = Panel(canvas, "playMenu", "PLAY"), gui.LoadVersusModeSettingsMenu, gui.ExitPlayMenu);
		Buttons(gui.optionsMenu = Panel(canvas, "optionsMenu", "OPTIONS"), gui.LoadDisplaySettingsMenu, gui.LoadGameplaySettingsMenu, gui.LoadAudioLanguageSettingsMenu, gui.LoadControlsMenu, gui.ExitOptionsMenu);

		GameObject settingsPanel = gui.versusModeSettingsMenu = Panel(canvas, "versusModeSettingsMenu", "VERSUS MODE SETTINGS");
		VersusModeSettings settings = settingsPanel.AddComponent<VersusModeSettings>();
		// Setting returns the button and hands its text back through the out argument, so each
		// setting fills two fields in one call.
		settings.matchTypeButton = Setting(settingsPanel, "matchTypeButton", "matchTypeText", settings.IncreaseMatchType, out settings.matchTypeText);
		settings.matchLimitButton = Setting(settingsPanel, "matchLimitButton", "matchLimitText", settings.IncreaseMatchLimit, out settings.matchLimitText);
		settings.teamModeButton = Setting(settingsPanel, "teamModeButton", "teamModeText", settings.UpdateTeamMode, out settings.teamModeText);
		settings.friendlyFireButton = Setting(settingsPanel, "friendlyFireButton", "friendlyFireText", settings.UpdateFriendlyFire, out settings.friendlyFireText);
		settings.startingRangedWeaponButton = Setting(settingsPanel, "startingRangedWeaponButton", "startingRangedWeapon", settings.IncreaseRangedWeapon, out settings.startingRangedWeapon);
		// The apply button carries both the settings' ApplyMatchSettings and the GUI's step to
		// player select.
		Button(settingsPanel, "ApplyMatchSettings", settings.ApplyMatchSettings, gui.LoadVersusModePlayerSelectMenu);
		Buttons(settingsPanel, gui.ExitVersusModeSettingsMenu);

		GameObject playersPanel = gui.versusModePlayerSelectMenu = Panel(canvas, "versusModePlayerSelectMenu", "PLAYER SELECT");
		VersusModePlayerSelect players = playersPanel.AddComponent<VersusModePlayerSelect>();
		players.playerSelectBoxes = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// ResetGUI shows children 0-2 and hides 3-6; the prompts are then found by name.
			GameObject box = players.playerSelectBoxes[i] = UI("playerSelectBoxes[" + i + "]", playersPanel, typeof(Image));
			UI("Background", box, typeof(Image));
			Label(box, "Player_Number", "PLAYER " + (i + 1));
			Label(box, "Join", "PRESS JOIN");
			UI("Choose_Character", box); // for menu stage 1, which the code never reaches
			// The character-colour and team rows each hold a "Color" object with a "Color_Text"
			// label, so the same names occur twice in one box under different parents.
			Label(UI("Color", UI("Choose_Character_Color", box)), "Color_Text", "");
			Label(UI("Color", UI("Choose_Team", box)), "Color_Text", "");
			// The READY label has team and colour texts as its children.
			GameObject ready = Label(box, "Ready", "READY").gameObject;
			Label(ready, "Text_Team", "");
			Label(ready, "Text_Color", "");
		}
		players.startText = Label(playersPanel, "startText", "PRESS ACCEPT TO START").gameObject;

		GameObject botsPanel = gui.versusModeBotSelectMenu = Panel(canvas, "versusModeBotSelectMenu", "BOT SELECT");
		VersusModeBotSelect bots = botsPanel.AddComponent<VersusModeBotSelect>();
		// The two bot menu stages are siblings under the panel; the select boxes below go under
		// stage 1.
		bots.botMenuStage0 = UI("botMenuStage0", botsPanel);
		bots.numberOfBotsJoined = Label(bots.botMenuStage0, "numberOfBotsJoined", "0");
		bots.botMenuStage1 = UI("botMenuStage1", botsPanel);
		bots.whatBotToAssignToTeam = Label(bots.botMenuStage1, "whatBotToAssignToTeam", "");
		bots.characterSelectBoxes = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Children 1 and 2 are shown for a fighter; their texts and arrows are found by name.
			GameObject box = bots.characterSelectBoxes[i] = UI("characterSelectBoxes[" + i + "]", bots.botMenuStage1, typeof(Image));
			UI("Background", box, typeof(Image));
			Label(UI("Character", box), "Character_Number", "");
			GameObject team = UI("Team_Color", UI("Information", box));
			Label(team, "Text_Team", "");
			UI("Arrow_Left", team, typeof(Image));
			UI("Arrow_Right", team, typeof(Image));
		}

		gui.versusModeLevelSelectMenu = Panel(canvas, "versusModeLevelSelectMenu", "LEVEL SELECT");
		// The main menu's picker gets the scene names, while the in-level one gets the display
		// titles.
		LevelSelect(gui.versusModeLevelSelectMenu.AddComponent<VersusModeLevelSelect>(), Program.Levels);

		GameObject displayPanel = gui.displaySettingsMenu = Panel(canvas, "displaySettingsMenu", "DISPLAY");
		OptionsDisplay display = displayPanel.AddComponent<OptionsDisplay>();
		display.resolutionButton = Setting(displayPanel, "resolutionButton", "resolutionText", display.IncreaseResolution, out display.resolutionText);
		display.windowModeButton = Setting(displayPanel, "windowModeButton", "windowModeText", display.UpdateWindowMode, out display.windowModeText);
		Button(displayPanel, "OptionsDisplay.ApplySettings", display.ApplySettings, gui.LoadDisplayConfirmMenu);
		Button(displayPanel, "OptionsDisplay.CancelSettings", display.CancelSettings, gui.ExitDisplaySettingsMenu);

		GameObject confirmPanel = gui.displayConfirmMenu = Panel(canvas, "displayConfirmMenu", "KEEP THESE DISPLAY SETTINGS?");
		// The display options keep a reference to the confirm component they lead to.
		OptionsDisplayConfirm confirm = display.confirmMenu = confirmPanel.AddComponent<OptionsDisplayConfirm>();
		confirm.timerText = Label(confirmPanel, "timerText", "");
		Button(confirmPanel, "ApplySetings", confirm.ApplySetings, gui.ExitAcceptDisplayConfirmMenu);
		// Button returns the object, and the component taken from it is kept as the confirm menu's
		// cancel button.
		confirm.cancelButton = Button(confirmPanel, "cancelButton", confirm.CancelSettings, gui.ExitCancelDisplayConfirmMenu).GetComponent<Button>();

		gui.gameplaySettingsMenu = Panel(canvas, "gameplaySettingsMenu", "GAMEPLAY");
		GameplayOptions(gui.gameplaySettingsMenu.AddComponent<OptionsGameplay>(), gui.ExitGameplaySettingsMenu);

		gui.audioLanguageSettingsMenu = Panel(canvas, "audioLanguageSettingsMenu", "AUDIO AND LANGUAGE");
		// Uses a different note from the in-level audio panel.
		AudioLanguageOptions(gui.audioLanguageSettingsMenu.AddComponent<OptionsAudioLanguage>(), "THE LANGUAGE CHANGES FULLY AFTER RETURNING TO THE MAIN MENU", gui.ExitAudioLanguageSettingsMenu);

		GameObject controlsPanel = gui.controlsMenu = Panel(canvas, "controlsMenu", "CONTROLS");
		ControlsUI controls = controlsPanel.AddComponent<ControlsUI>();
		// Both control layouts are labels, kept as GameObjects.
		controls.gamepadControlsUI = Label(controlsPanel, "gamepadControlsUI", "GAMEPAD CONTROLS").gameObject;
		controls.keyboardControlsUI = Label(controlsPanel, "keyboardControlsUI", "KEYBOARD CONTROLS").gameObject;
		Buttons(controlsPanel, gui.ExitControlsMenu);

		// The movie is blank; the label stands for its picture.
		DemoVideo demo = UI("DemoVideo", null, typeof(DemoVideo)).GetComponent<DemoVideo>();
		// A named MovieTexture with no frames.
		demo.video = new MovieTexture { name = "DemoVideo" };
		demo.videoHolder = UI("videoHolder", demo.gameObject);
		// The holder starts hidden, with the image, audio and label all under it.
		demo.videoHolder.SetActive(false);
		demo.videoImage = UI("videoImage", demo.videoHolder, typeof(RawImage)).GetComponent<RawImage>();
		demo.videoAudio = UI("videoAudio", demo.videoHolder, typeof(AudioSource)).GetComponent<AudioSource>();
		Label(demo.videoHolder, "videoLabel", "DEMO VIDEO");
	}

	static GameObject Panel(GameObject parent, string name, string title)
	{
		// Every main-menu panel gets an Image and a child named just "Title". It has no event
		// system, unlike the level panels.
		GameObject panel = UI(name, parent, typeof(Image));
		Label(panel, "Title", title);
		panel.SetActive(false);
		return panel;
	}
}
