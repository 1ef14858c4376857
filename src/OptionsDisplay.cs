using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Chooses a resolution and window mode and hands them to the confirm screen, which applies them.
/// </summary>
public class OptionsDisplay : MonoBehaviour
{
	// Init Variables
	public GameObject resolutionButton;
	public GameObject windowModeButton;
	public Text resolutionText;
	public Text windowModeText;
	public OptionsDisplayConfirm confirmMenu;
	int resolution;
	bool windowMode;
	Player rewiredPlayer;

	// On Enable
	void OnEnable()
	{
		// Get display settings
		resolution = GameData.resolution;
		// True means fullscreen.
		windowMode = GameData.fullscreen;
		// Display display settings
		UpdateResolutionText();
		UpdateWindowModeText();
		rewiredPlayer = ReInput.players.GetPlayer(0);
		// Enable menu controls
		UpdateMenuControls(true);
	}

	// Update 
	void Update()
	{
		if (rewiredPlayer.GetButtonDown("Right"))
		{
			// Increase settings based on current selected button
			if (EventSystem.current.currentSelectedGameObject == resolutionButton)
			{
				IncreaseResolution();
			}
			else if (EventSystem.current.currentSelectedGameObject == windowModeButton)
			{
				// Left and right both just toggle this two-state setting.
				UpdateWindowMode();
			}
		}
		else if (rewiredPlayer.GetButtonDown("Left"))
		{
			// Decrease settings based on current selected button
			if (EventSystem.current.currentSelectedGameObject == resolutionButton)
			{
				DecreaseResolution();
			}
			else if (EventSystem.current.currentSelectedGameObject == windowModeButton)
			{
				UpdateWindowMode();
			}
		}
	}

	// This increases the resolution
	public void IncreaseResolution()
	{
		// Update setting value
		resolution++;
		// Fourteen resolution choices, 0 to 13, cycling around.
		if (resolution > 13)
		{
			resolution = 0;
		}
		// Display selected setting
		UpdateResolutionText();
	}

	// This decreases the resolution
	public void DecreaseResolution()
	{
		// Update setting value
		resolution--;
		if (resolution < 0)
		{
			resolution = 13;
		}
		// Display selected setting
		UpdateResolutionText();
	}

	// This toggles the window mode
	public void UpdateWindowMode()
	{
		// Update setting value
		windowMode = !windowMode;
		// Display selected setting
		UpdateWindowModeText();
	}

	// This applies the settings
	public void ApplySettings()
	{
		// Only staged here; the confirm screen applies the values when it is enabled, so this must
		// run before that screen opens.
		confirmMenu.resolution = resolution;
		confirmMenu.windowMode = windowMode;
		// Disable menu controls
		UpdateMenuControls(false);
	}

	// Thus cancels the setting changes
	public void CancelSettings()
	{
		// Disable menu controls
		UpdateMenuControls(false);
	}

	// This updates the screen resolution text
	void UpdateResolutionText()
	{
		switch (resolution)
		{
			case 0:
				resolutionText.text = "1024 x 768";
				break;
			case 1:
				resolutionText.text = "1152 x 864";
				break;
			case 2:
				resolutionText.text = "1280 x 720";
				break;
			case 3:
				resolutionText.text = "1280 x 800";
				break;
			case 4:
				resolutionText.text = "1280 x 960";
				break;
			case 5:
				resolutionText.text = "1280 x 1024";
				break;
			case 6:
				resolutionText.text = "1360 x 768";
				break;
			case 7:
				resolutionText.text = "1366 x 768";
				break;
			case 8:
				resolutionText.text = "1440 x 900";
				break;
			case 9:
				resolutionText.text = "1680 x 1050";
				break;
			case 10:
				resolutionText.text = "1920 x 1080";
				break;
			case 11:
				resolutionText.text = "1920 x 1200";
				break;
			case 12:
				resolutionText.text = "2560 x 1440";
				break;
			case 13:
				// The last choice uses the monitor's current resolution.
				resolutionText.text = Screen.currentResolution.width.ToString() + " x " + Screen.currentResolution.height.ToString();
				break;
		}
	}

	// This updates the window mode text
	void UpdateWindowModeText()
	{
		if (windowMode)
		{
			windowModeText.text = "FULLSCREEN";
		}
		else
		{
			windowModeText.text = "WINDOWED";
		}
	}

	// This toggles the UI mappings
	void UpdateMenuControls(bool activate)
	{
		rewiredPlayer.controllers.maps.SetMapsEnabled(activate, "Menu");
	}
}
