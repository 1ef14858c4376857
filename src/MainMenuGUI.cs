using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Switches between menu screens by turning whole panels on and off; each Load/Exit pair hides one
/// panel and shows its neighbour.
/// </summary>
public class MainMenuGUI : MonoBehaviour {
	// Init Variables
	public GameObject gameGUI;
	public GameObject gameInformation;
	public GameObject startMenu;
	public GameObject mainMenu;
	public GameObject optionsMenu;
	public GameObject helpMenu;
	public GameObject creditsMenu;
	public GameObject playMenu;
	public GameObject versusModeSettingsMenu;
	public GameObject versusModePlayerSelectMenu;
	public GameObject versusModeBotSelectMenu;
	public GameObject versusModeLevelSelectMenu;
	public GameObject displaySettingsMenu;
	public GameObject displayConfirmMenu;
	public GameObject gameplaySettingsMenu;
	public GameObject audioLanguageSettingsMenu;
	public GameObject controlsMenu;

	// This initializes the main menu
	void Start()
	{
		// Enable and disable specific game objects
		gameGUI.SetActive(true);
		gameInformation.SetActive(true);
		startMenu.SetActive(false);
		mainMenu.SetActive(false);
		optionsMenu.SetActive(false);
		helpMenu.SetActive(false);
		creditsMenu.SetActive(false);
		playMenu.SetActive(false);
		versusModeSettingsMenu.SetActive(false);
		versusModePlayerSelectMenu.SetActive(false);
		versusModeBotSelectMenu.SetActive(false);
		versusModeLevelSelectMenu.SetActive(false);
		displaySettingsMenu.SetActive(false);
		displayConfirmMenu.SetActive(false);
		gameplaySettingsMenu.SetActive(false);
		audioLanguageSettingsMenu.SetActive(false);
		controlsMenu.SetActive(false);
		// Show specific menus
		if (GameData.showStartMenu)
		{
			startMenu.SetActive(true);
		}
		else
		{
			mainMenu.SetActive(true);
		}
		// Enable UI mappings
		ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "UI");
		// Trigger fade in
		FadeControl.current.Invoke("FadeIn", 0.5f);
		// Trigger music fade in
		MainMenuControl.current.FadeMusicIn();
	}

	// This option loads the regular main menu
	public void LoadMainMenu()
	{
		// Update game data
		GameData.showStartMenu = false;
		// Enable and disable specific game objects
		startMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	// This option loads the options menu in the regular main menu
	public void LoadOptionsMenu()
	{
		// Enable and disable specific game objects
		mainMenu.SetActive(false);
		optionsMenu.SetActive(true);
	}

	// This option exits the options menu and reloads the regular main menu
	public void ExitOptionsMenu()
	{
		// Enable and disable specific game objects
		optionsMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	// This option loads the help menu in the regular main menu
	public void LoadHelpMenu()
	{
		// Enable and disable specific game objects
		mainMenu.SetActive(false);
		helpMenu.SetActive(true);
	}

	// This option exits the help menu and reloads the regular main menu
	public void ExitHelpMenu()
	{
		// Enable and disable specific game objects
		helpMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	public void OpenFeedbackForm()
    {
		// Open link to open tester feedback form
		Application.OpenURL("https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform");
	}

	// This option loads the credits menu in the regular main menu
	public void LoadCreditsMenu()
	{
		// Enable and disable specific game objects
		mainMenu.SetActive(false);
		creditsMenu.SetActive(true);
	}

	// This option exits the credits menu and reloads the regular main menu
	public void ExitCreditsMenu()
	{
		// Enable and disable specific game objects
		creditsMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	// This option quits the game
	public void QuitGame()
	{
		// Disable event system
		if (EventSystem.current != null)
		{
			EventSystem.current.gameObject.SetActive(false);
		}
		// Hide mouse cursor
		Cursor.visible = false;
		// Trigger fade out
		FadeControl.current.FadeOut();
		// Trigger music fade out
		MainMenuControl.current.FadeMusicOut();
		// Call QuitGame after delay
		Invoke("CallQuitGame", 2f);
	}

	// This option loads the play menu in the regular main menu
	public void LoadPlayMenu()
	{
		// Enable and disable specific game objects
		mainMenu.SetActive(false);
		playMenu.SetActive(true);
	}

	// This option exits the play menu and reloads the regular main menu
	public void ExitPlayMenu()
	{
		// Enable and disable specific game objects
		playMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	// This option loads the versus mode settings menu
	public void LoadVersusModeSettingsMenu()
	{
		// Enable and disable specific game objects
		playMenu.SetActive(false);
		versusModeSettingsMenu.SetActive(true);
		// Set game mode
		GameData.gameMode = GameData.GameMode.versus;
	}

	// This option exits the versus mode settings menu and reloads the play menu
	public void ExitVersusModeSettingsMenu()
	{
		// Enable and disable specific game objects
		versusModeSettingsMenu.SetActive(false);
		playMenu.SetActive(true);
	}

	// This option loads the versus mode player select menu
	public void LoadVersusModePlayerSelectMenu()
	{
		// Enable and disable specific game objects
		versusModeSettingsMenu.SetActive(false);
		versusModeLevelSelectMenu.SetActive(false);
		versusModePlayerSelectMenu.SetActive(true);
		// The information panel is hidden on player select and controls screens and reshown when
		// leaving them.
		gameInformation.SetActive(false);
	}

	// This option exits the versus mode player select menu and reloads the settings menu
	public void ExitVersusModePlayerSelectMenu()
	{
		// Enable and disable specific game objects
		versusModePlayerSelectMenu.SetActive(false);
		versusModeSettingsMenu.SetActive(true);
		gameInformation.SetActive(true);
	}

	// This option loads the versus mode bot select menu
	public void LoadVersusModeBotSelectMenu()
	{
		// Enable and disable specific game objects
		versusModePlayerSelectMenu.SetActive(false);
		versusModeLevelSelectMenu.SetActive(false);
		versusModeBotSelectMenu.SetActive(true);
    }

	// This option exits the versus mode bot select menu and reloads the player select menu
	public void ExitVersusModeBotSelectMenu()
	{
		// Enable and disable specific game objects
		versusModeBotSelectMenu.SetActive(false);
		versusModePlayerSelectMenu.SetActive(true);
	}

	// This option loads the versus mode level select menu
	public void LoadVersusModeLevelSelectMenu()
	{
		// Enable and disable specific game objects
		versusModePlayerSelectMenu.SetActive(false);
		versusModeBotSelectMenu.SetActive(false);
		versusModeLevelSelectMenu.SetActive(true);
		gameInformation.SetActive(true);
	}

	// This option exits the versus mode level select menu and reloads the bot/player select menu
	public void ExitVersusModeLevelSelectMenu()
	{
		gameInformation.SetActive(false);
		// If there are inactive players, load bot select menu
		for (int i = 0; i < 4; i++)
		{
			if (!GameData.playersActive[i])
			{
				// Return right away so the player select screen is not loaded as well.
				LoadVersusModeBotSelectMenu();
				return;
			}
		}
		// Else reload player select menu
		LoadVersusModePlayerSelectMenu();
	}

	// This option triggers loads the display settings in the options meu in the regular main menu
	public void LoadDisplaySettingsMenu()
	{
		// Enable and disable specific game objects
		optionsMenu.SetActive(false);
		displaySettingsMenu.SetActive(true);
	}

	// This option triggers exits the display settings in the options meu and loads the options menu in the regular main menu
	public void ExitDisplaySettingsMenu()
	{
		// Enable and disable specific game objects
		displaySettingsMenu.SetActive(false);
		optionsMenu.SetActive(true);
	}

	// This option triggers loads the display confirm settings menu
	public void LoadDisplayConfirmMenu()
	{
		// Enable and disable specific game objects
		displaySettingsMenu.SetActive(false);
		displayConfirmMenu.SetActive(true);
	}

	// This option triggers exits the display confirm settings menu and loads the options menu in the regular main menu
	public void ExitAcceptDisplayConfirmMenu()
	{
		// Enable and disable specific game objects
		displayConfirmMenu.SetActive(false);
		// Accepting the new display returns to the options menu, not to display settings.
		optionsMenu.SetActive(true);
	}

	// This option triggers exits the display confirm settings menu and loads the display settings in the options meu in the regular main menu
	public void ExitCancelDisplayConfirmMenu()
	{
		// Enable and disable specific game objects
		displayConfirmMenu.SetActive(false);
		displaySettingsMenu.SetActive(true);
	}

	// This option triggers loads the gameplay settings in the options meu in the regular main menu
	public void LoadGameplaySettingsMenu()
	{
		// Enable and disable specific game objects
		optionsMenu.SetActive(false);
		gameplaySettingsMenu.SetActive(true);
	}

	// This option triggers exits the gameplay settings in the options meu and loads the options menu in the regular main menu
	public void ExitGameplaySettingsMenu()
	{
		// Enable and disable specific game objects
		gameplaySettingsMenu.SetActive(false);
		optionsMenu.SetActive(true);
	}

	// This option triggers loads the audio and language settings in the options meu in the regular main menu
	public void LoadAudioLanguageSettingsMenu()
	{
		// Enable and disable specific game objects
		optionsMenu.SetActive(false);
		audioLanguageSettingsMenu.SetActive(true);
	}

	// This option triggers exits the audio and language settings in the options meu and loads the options menu in the regular main menu
	public void ExitAudioLanguageSettingsMenu()
	{
		// Enable and disable specific game objects
		audioLanguageSettingsMenu.SetActive(false);
		optionsMenu.SetActive(true);
	}

	// This option opens the controls settings menu
	public void LoadControlsMenu()
    {
		// Enable and disable specific game objects
		optionsMenu.SetActive(false);
		controlsMenu.SetActive(true);
		gameInformation.SetActive(false);
	}

	// This option closes the controls settings menu
	public void ExitControlsMenu()
	{
		// Save controls
		ReInput.userDataStore.Save();
		// Enable and disable specific game objects
		controlsMenu.SetActive(false);
		optionsMenu.SetActive(true);
		gameInformation.SetActive(true);
	}

	// This calls the quit game option
	void CallQuitGame()
	{
		// Cancel pending invoke
		CancelInvoke();
		// Disable mappings
		ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(false, "UI");
		// Quit game
		GameControl.current.QuitGame();
	}
}
