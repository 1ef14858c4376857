using I2.Loc;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Edits music, sound effect and language settings locally and writes them to GameData only on
/// apply.
/// </summary>
public class OptionsAudioLanguage : MonoBehaviour {
	// Init Variables
	public GameObject musicVolumeButton;
	public GameObject sfxVolumeButton;
	public GameObject languagebutton;
	public Text musicVolumeText;
	public Text sfxVolumeText;
	public Text languageText;
	public GameObject warningText;
	int musicVolume;
	int sfxVolume;
	int language;
	Player rewiredPlayer;

	// On Enable
	void OnEnable()
	{
		// Get music volume setting
		musicVolume = GameData.musicVolume;
		// Get sfx volume setting
		sfxVolume = GameData.sfxVolume;
		// Get language setting
		switch (GameData.language)
		{
			case GameData.Languages.English:
				language = 0;
				break;
			case GameData.Languages.Dutch:
				language = 1;
				break;
			case GameData.Languages.Spanish:
				language = 2;
				break;
			case GameData.Languages.French:
				language = 3;
				break;
			case GameData.Languages.Italian:
				language = 4;
				break;
			case GameData.Languages.German:
				language = 5;
				break;
			case GameData.Languages.Russian:
				language = 6;
				break;
			case GameData.Languages.Korean:
				language = 7;
				break;
		}
		// Display options settings
		UpdateLanguageText();
		UpdateMusicVolumeText();
		UpdateSFXVolumeText();
		// Show warning if level is loaded
		if (warningText)
        {
			// The warning only shows while a level is loaded.
			if (LevelControl.current)
            {
				warningText.SetActive(true);
            } else
            {
				warningText.SetActive(false);
			}
        }
		rewiredPlayer = ReInput.players.GetPlayer(0);
		// Enable menu controls
		UpdateMenuControls(true);
	}

	// Update
	void Update()
	{
		// Left and right change whichever setting is selected; other selections ignore them.
		if (rewiredPlayer.GetButtonDown("Right"))
		{
			// Increase settings based on current selected button
			if (EventSystem.current.currentSelectedGameObject == musicVolumeButton)
			{
				IncreaseMusicVolume();
			}
			else if (EventSystem.current.currentSelectedGameObject == sfxVolumeButton)
			{
				IncreaseSFXVolume();
			}
			else if (EventSystem.current.currentSelectedGameObject == languagebutton)
			{
				IncreaseLanguage();
			}
		}
		else if (rewiredPlayer.GetButtonDown("Left"))
		{
			// Decrease settings based on current selected button
			if (EventSystem.current.currentSelectedGameObject == musicVolumeButton)
			{
				DecreaseMusicVolume();
			}
			else if (EventSystem.current.currentSelectedGameObject == sfxVolumeButton)
			{
				DecreaseSFXVolume();
			}
			else if (EventSystem.current.currentSelectedGameObject == languagebutton)
			{
				DecreaseLanguage();
			}
		}
	}

	// This increases the music volume
	public void IncreaseMusicVolume()
	{
		// Update setting value and update volume snapshot
		musicVolume++;
		// Volume is held to 0..10, which indexes the snapshot arrays, so each needs 11 entries.
		if (musicVolume > 10)
		{
			musicVolume = 10;
		}
		if (MainMenuControl.current)
		{
			// Volume is heard at once through the mixer snapshot even before it is applied.
			MainMenuControl.current.musicAudioSnapshots[musicVolume].TransitionTo(0.1f);
		}
		// Display selected setting
		UpdateMusicVolumeText();
	}

	// This increases the sfx volume
	public void IncreaseSFXVolume()
	{
		// Update setting value and update volume snapshot
		sfxVolume++;
		if (sfxVolume > 10)
		{
			sfxVolume = 10;
		}
		if (MainMenuControl.current)
		{
			MainMenuControl.current.sfxAudioSnapshots[sfxVolume].TransitionTo(0.1f);
		}
		// Display selected setting
		UpdateSFXVolumeText();
	}

	// This increases the language
	public void IncreaseLanguage()
	{
		// Update setting value
		language++;
		// Language cycles around: past 7 returns to 0.
		if (language > 7)
		{
			language = 0;
		}
		// Display selected setting
		UpdateLanguageText();
	}

	// This decreases the music volume
	public void DecreaseMusicVolume()
	{
		// Update setting value and update volume snapshot
		musicVolume--;
		if (musicVolume < 0)
		{
			musicVolume = 0;
		}
		if (MainMenuControl.current)
		{
			MainMenuControl.current.musicAudioSnapshots[musicVolume].TransitionTo(0.1f);
		}
		// Display selected setting
		UpdateMusicVolumeText();
	}

	// This decreases the sfx volume
	public void DecreaseSFXVolume()
	{
		// Update setting value and update volume snapshot
		sfxVolume--;
		if (sfxVolume < 0)
		{
			sfxVolume = 0;
		}
		if (MainMenuControl.current)
		{
			MainMenuControl.current.sfxAudioSnapshots[sfxVolume].TransitionTo(0.1f);
		}
		// Display selected setting
		UpdateSFXVolumeText();
	}

	// This decreases the language
	public void DecreaseLanguage()
	{
		// Update setting value
		language--;
		if (language < 0)
		{
			// Below 0 cycles round to the last language, 7.
			language = 7;
		}
		// Display selected setting
		UpdateLanguageText();
	}

	// This applies the settings
	public void ApplySettings()
	{
		// Update game data settings
		GameData.musicVolume = musicVolume;
		GameData.sfxVolume = sfxVolume;
		switch (language)
		{
			case 0:
				GameData.language = GameData.Languages.English;
				break;
			case 1:
				GameData.language = GameData.Languages.Dutch;
				break;
			case 2:
				GameData.language = GameData.Languages.Spanish;
				break;
			case 3:
				GameData.language = GameData.Languages.French;
				break;
			case 4:
				GameData.language = GameData.Languages.Italian;
				break;
			case 5:
				GameData.language = GameData.Languages.German;
				break;
			case 6:
				GameData.language = GameData.Languages.Russian;
				break;
			case 7:
				GameData.language = GameData.Languages.Korean;
				break;
		}
		// Save updated settings
		GameData.SaveGameData();
		// Update audio snapshots
		if (MainMenuControl.current)
		{
			MainMenuControl.current.musicAudioSnapshots[GameData.musicVolume].TransitionTo(0.1f);
		}
		if (MainMenuControl.current)
		{
			MainMenuControl.current.sfxAudioSnapshots[GameData.sfxVolume].TransitionTo(0.1f);
		}
		// The localisation language name comes from the enum name, so enum names must match the
		// localisation language names.
		LocalizationManager.CurrentLanguage = GameData.language.ToString();
		// Disable menu controls
		UpdateMenuControls(false);
	}

	// Thus cancels the setting changes
	public void CancelSettings()
	{
		// Revert changes in audio snapshots
		if (MainMenuControl.current)
		{
			// Reverts the previewed volume to the saved value; the local values reset on next
			// open.
			MainMenuControl.current.musicAudioSnapshots[GameData.musicVolume].TransitionTo(0.1f);
		}
		if (MainMenuControl.current)
		{
			MainMenuControl.current.sfxAudioSnapshots[GameData.sfxVolume].TransitionTo(0.1f);
		}
		// Disable menu controls
		UpdateMenuControls(false);
	}

	// This updates the music volume text
	void UpdateMusicVolumeText()
	{
		// Steps of 10%: a value of 7 shows "70%".
		musicVolumeText.text = (musicVolume * 10).ToString() + "%";
	}

	// This updates the sfx volume text
	void UpdateSFXVolumeText()
	{
		sfxVolumeText.text = (sfxVolume * 10).ToString() + "%";
	}

	// This updates the language text
	void UpdateLanguageText()
	{
		switch (language)
		{
			case 0:
				languageText.text = "ENGLISH";
				break;
			case 1:
				languageText.text = "NEDERLANDS";
				break;
			case 2:
				languageText.text = "ESPAÑOL";
				break;
			case 3:
				languageText.text = "FRANÇAIS";
				break;
			case 4:
				languageText.text = "ITALIANO";
				break;
			case 5:
				languageText.text = "DEUTSCHE";
				break;
			case 6:
				languageText.text = "РУССКИЙ";
				break;
			case 7:
				languageText.text = "한국어";
				break;
		}
	}

	// This toggles the UI mappings
	void UpdateMenuControls(bool activate)
	{
		rewiredPlayer.controllers.maps.SetMapsEnabled(activate, "Menu");
	}
}
