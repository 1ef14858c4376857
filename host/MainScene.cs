// The Main scene, built in code as the engine would load it: the kept game controller, the camera,
// the event system, the fade, the menu controller with its 17 panels, and the demo video. Panels are
// saved inactive (MainMenuGUI.Start shows the first one). An object a component holds in a field is
// named after that field; every other button after the project method it calls, and where several
// panels call a method of the same name, after its class and method (`OptionsDisplay.ApplySettings`).
// A click on a setting's button steps the setting up, as Left/Right do while it is selected.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;

public static class MainScene
{
	public static void Build()
	{
		// The game controller is kept across scenes (DontDestroy): back in Main, the kept one stays the only one.
		if (GameControl.current == null)
		{
			GameObject controller = new GameObject("GameController", typeof(DontDestroy), typeof(GameControl), typeof(Init));
			GameObject fps = UI("fps", controller, typeof(Text), typeof(DisplayFPS));
			fps.SetActive(false);
			controller.GetComponent<GameControl>().fps = fps;
		}

		GameObject camera = new GameObject("MainCamera", typeof(Camera), typeof(CameraController), typeof(ScreenshotController), typeof(Bloom), typeof(AmbientOcclusion), typeof(LensAberrations), typeof(TonemappingColorGrading), typeof(AntiAliasing));
		camera.tag = "MainCamera";
		new GameObject("EventSystem", typeof(EventSystem));

		GameObject fadeObject = UI("FadeControl", null, typeof(Image), typeof(Animator), typeof(FadeControl));
		FadeControl fade = fadeObject.GetComponent<FadeControl>();
		fade.background = fadeObject.GetComponent<Image>();
		fade.transparentColor = Color.clear;
		fade.opaqueColor = Color.black;
		fadeObject.GetComponent<Animator>().AddState("FadeIn", 1f);
		fadeObject.GetComponent<Animator>().AddState("FadeOut", 1f);

		GameObject menu = new GameObject("MainMenuControl", typeof(MainMenuControl), typeof(MainMenuGUI));
		MainMenuControl control = menu.GetComponent<MainMenuControl>();
		control.masterSilentAudioSnapshot = new AudioMixerSnapshot("Master", "MasterSilent");
		control.musicAudioSnapshots = Enumerable.Range(0, 11).Select(i => new AudioMixerSnapshot("Music", "Music" + i)).ToArray();
		control.sfxAudioSnapshots = Enumerable.Range(0, 11).Select(i => new AudioMixerSnapshot("SFX", "SFX" + i)).ToArray();
		MainMenuGUI gui = menu.GetComponent<MainMenuGUI>();

		GameObject canvas = gui.gameGUI = UI("gameGUI", null);
		GameObject info = gui.gameInformation = UI("gameInformation", canvas);
		Label(info, "BuildInformation", "").gameObject.AddComponent<BuildInformation>();
		GameObject steam = UI("OpenSteamGreenlightPage", info, typeof(__SteamButton));
		Button(steam, steam.GetComponent<__SteamButton>().OpenSteamGreenlightPage);
		Label(steam, "Steam_Text", "VOTE FOR US ON STEAM GREENLIGHT");

		GameObject start = gui.startMenu = Panel(canvas, "startMenu", "PRESS START");
		Button(start, "LoadMainMenu", gui.LoadMainMenu);

		GameObject main = gui.mainMenu = Panel(canvas, "mainMenu", "MAIN MENU");
		Button(main, "LoadPlayMenu", gui.LoadPlayMenu);
		Button(main, "LoadOptionsMenu", gui.LoadOptionsMenu);
		Button(main, "LoadHelpMenu", gui.LoadHelpMenu);
		Button(main, "LoadCreditsMenu", gui.LoadCreditsMenu);
		Button(main, "OpenFeedbackForm", gui.OpenFeedbackForm);
		Button(main, "QuitGame", gui.QuitGame);

		Button(gui.helpMenu = Panel(canvas, "helpMenu", "HELP"), "ExitHelpMenu", gui.ExitHelpMenu);
		Button(gui.creditsMenu = Panel(canvas, "creditsMenu", "CREDITS"), "ExitCreditsMenu", gui.ExitCreditsMenu);

		GameObject play = gui.playMenu = Panel(canvas, "playMenu", "PLAY");
		Button(play, "LoadVersusModeSettingsMenu", gui.LoadVersusModeSettingsMenu);
		Button(play, "ExitPlayMenu", gui.ExitPlayMenu);

		GameObject options = gui.optionsMenu = Panel(canvas, "optionsMenu", "OPTIONS");
		Button(options, "LoadDisplaySettingsMenu", gui.LoadDisplaySettingsMenu);
		Button(options, "LoadGameplaySettingsMenu", gui.LoadGameplaySettingsMenu);
		Button(options, "LoadAudioLanguageSettingsMenu", gui.LoadAudioLanguageSettingsMenu);
		Button(options, "LoadControlsMenu", gui.LoadControlsMenu);
		Button(options, "ExitOptionsMenu", gui.ExitOptionsMenu);

		GameObject settingsPanel = gui.versusModeSettingsMenu = Panel(canvas, "versusModeSettingsMenu", "VERSUS MODE SETTINGS");
		VersusModeSettings settings = settingsPanel.AddComponent<VersusModeSettings>();
		settings.matchTypeButton = Setting(settingsPanel, "matchTypeButton", "matchTypeText", settings.IncreaseMatchType, out settings.matchTypeText);
		settings.matchLimitButton = Setting(settingsPanel, "matchLimitButton", "matchLimitText", settings.IncreaseMatchLimit, out settings.matchLimitText);
		settings.teamModeButton = Setting(settingsPanel, "teamModeButton", "teamModeText", settings.UpdateTeamMode, out settings.teamModeText);
		settings.friendlyFireButton = Setting(settingsPanel, "friendlyFireButton", "friendlyFireText", settings.UpdateFriendlyFire, out settings.friendlyFireText);
		settings.startingRangedWeaponButton = Setting(settingsPanel, "startingRangedWeaponButton", "startingRangedWeapon", settings.IncreaseRangedWeapon, out settings.startingRangedWeapon);
		Button(settingsPanel, "ApplyMatchSettings", settings.ApplyMatchSettings, gui.LoadVersusModePlayerSelectMenu);
		Button(settingsPanel, "ExitVersusModeSettingsMenu", gui.ExitVersusModeSettingsMenu);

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
			Label(UI("Color", UI("Choose_Character_Color", box)), "Color_Text", "");
			Label(UI("Color", UI("Choose_Team", box)), "Color_Text", "");
			GameObject ready = Label(box, "Ready", "READY").gameObject;
			Label(ready, "Text_Team", "");
			Label(ready, "Text_Color", "");
		}
		players.startText = Label(playersPanel, "startText", "PRESS ACCEPT TO START").gameObject;

		GameObject botsPanel = gui.versusModeBotSelectMenu = Panel(canvas, "versusModeBotSelectMenu", "BOT SELECT");
		VersusModeBotSelect bots = botsPanel.AddComponent<VersusModeBotSelect>();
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

		GameObject levelsPanel = gui.versusModeLevelSelectMenu = Panel(canvas, "versusModeLevelSelectMenu", "LEVEL SELECT");
		VersusModeLevelSelect levels = levelsPanel.AddComponent<VersusModeLevelSelect>();
		levels.levelImages = Program.Levels.Select(l => new Sprite { name = l }).ToArray();
		levels.levelImage = UI("levelImage", levelsPanel, typeof(Image)).GetComponent<Image>();
		levels.levelName = Label(levelsPanel, "levelName", "");
		levels.levelDescription = Label(levelsPanel, "levelDescription", "");
		levels.changeLevelButton = Button(levelsPanel, "changeLevelButton", levels.NextLevel);
		Button(levelsPanel, "StartLoadingLevel", levels.StartLoadingLevel);
		Button(levelsPanel, "ReturnToPreviousMenu", levels.ReturnToPreviousMenu);

		GameObject displayPanel = gui.displaySettingsMenu = Panel(canvas, "displaySettingsMenu", "DISPLAY");
		OptionsDisplay display = displayPanel.AddComponent<OptionsDisplay>();
		display.resolutionButton = Setting(displayPanel, "resolutionButton", "resolutionText", display.IncreaseResolution, out display.resolutionText);
		display.windowModeButton = Setting(displayPanel, "windowModeButton", "windowModeText", display.UpdateWindowMode, out display.windowModeText);
		Button(displayPanel, "OptionsDisplay.ApplySettings", display.ApplySettings, gui.LoadDisplayConfirmMenu);
		Button(displayPanel, "OptionsDisplay.CancelSettings", display.CancelSettings, gui.ExitDisplaySettingsMenu);

		GameObject confirmPanel = gui.displayConfirmMenu = Panel(canvas, "displayConfirmMenu", "KEEP THESE DISPLAY SETTINGS?");
		OptionsDisplayConfirm confirm = display.confirmMenu = confirmPanel.AddComponent<OptionsDisplayConfirm>();
		confirm.timerText = Label(confirmPanel, "timerText", "");
		Button(confirmPanel, "ApplySetings", confirm.ApplySetings, gui.ExitAcceptDisplayConfirmMenu);
		confirm.cancelButton = Button(confirmPanel, "cancelButton", confirm.CancelSettings, gui.ExitCancelDisplayConfirmMenu).GetComponent<Button>();

		GameObject gameplayPanel = gui.gameplaySettingsMenu = Panel(canvas, "gameplaySettingsMenu", "GAMEPLAY");
		OptionsGameplay gameplay = gameplayPanel.AddComponent<OptionsGameplay>();
		gameplay.updateControlsUIButton = Setting(gameplayPanel, "updateControlsUIButton", "updateControlsUIText", gameplay.UpdateControlsUI, out gameplay.updateControlsUIText);
		gameplay.deathEffectButton = Setting(gameplayPanel, "deathEffectButton", "deathEffectText", gameplay.UpdateDeathEffect, out gameplay.deathEffectText);
		gameplay.fpsButton = Setting(gameplayPanel, "fpsButton", "fpsText", gameplay.UpdateFPS, out gameplay.fpsText);
		Button(gameplayPanel, "OptionsGameplay.ApplySettings", gameplay.ApplySettings, gui.ExitGameplaySettingsMenu);
		Button(gameplayPanel, "OptionsGameplay.CancelSettings", gameplay.CancelSettings, gui.ExitGameplaySettingsMenu);

		GameObject audioPanel = gui.audioLanguageSettingsMenu = Panel(canvas, "audioLanguageSettingsMenu", "AUDIO AND LANGUAGE");
		OptionsAudioLanguage audio = audioPanel.AddComponent<OptionsAudioLanguage>();
		audio.musicVolumeButton = Setting(audioPanel, "musicVolumeButton", "musicVolumeText", audio.IncreaseMusicVolume, out audio.musicVolumeText);
		audio.sfxVolumeButton = Setting(audioPanel, "sfxVolumeButton", "sfxVolumeText", audio.IncreaseSFXVolume, out audio.sfxVolumeText);
		audio.languagebutton = Setting(audioPanel, "languagebutton", "languageText", audio.IncreaseLanguage, out audio.languageText);
		audio.warningText = Label(audioPanel, "warningText", "THE LANGUAGE CHANGES FULLY AFTER RETURNING TO THE MAIN MENU").gameObject;
		Button(audioPanel, "OptionsAudioLanguage.ApplySettings", audio.ApplySettings, gui.ExitAudioLanguageSettingsMenu);
		Button(audioPanel, "OptionsAudioLanguage.CancelSettings", audio.CancelSettings, gui.ExitAudioLanguageSettingsMenu);

		GameObject controlsPanel = gui.controlsMenu = Panel(canvas, "controlsMenu", "CONTROLS");
		ControlsUI controls = controlsPanel.AddComponent<ControlsUI>();
		controls.gamepadControlsUI = Label(controlsPanel, "gamepadControlsUI", "GAMEPAD CONTROLS").gameObject;
		controls.keyboardControlsUI = Label(controlsPanel, "keyboardControlsUI", "KEYBOARD CONTROLS").gameObject;
		Button(controlsPanel, "ExitControlsMenu", gui.ExitControlsMenu);

		// The movie is blank; the label stands for its picture.
		DemoVideo demo = UI("DemoVideo", null, typeof(DemoVideo)).GetComponent<DemoVideo>();
		demo.video = new MovieTexture { name = "DemoVideo" };
		demo.videoHolder = UI("videoHolder", demo.gameObject);
		demo.videoHolder.SetActive(false);
		demo.videoImage = UI("videoImage", demo.videoHolder, typeof(RawImage)).GetComponent<RawImage>();
		demo.videoAudio = UI("videoAudio", demo.videoHolder, typeof(AudioSource)).GetComponent<AudioSource>();
		Label(demo.videoHolder, "videoLabel", "DEMO VIDEO");
	}

	static GameObject UI(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Text Label(GameObject parent, string name, string text)
	{
		Text label = UI(name, parent, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Panel(GameObject parent, string name, string title)
	{
		GameObject panel = UI(name, parent, typeof(Image));
		Label(panel, "Title", title);
		panel.SetActive(false);
		return panel;
	}

	static GameObject Button(GameObject go, params UnityAction[] calls)
	{
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		foreach (UnityAction call in calls) button.onClick.AddListener(call);
		return go;
	}

	static GameObject Button(GameObject parent, string name, params UnityAction[] calls)
	{
		return Button(UI(name, parent), calls);
	}

	/// <summary>A setting's button with its value text inside.</summary>
	static GameObject Setting(GameObject panel, string name, string textName, UnityAction click, out Text text)
	{
		GameObject button = Button(panel, name, click);
		text = Label(button, textName, "");
		return button;
	}
}
