using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies the staged display mode on opening and reverts it if not accepted within 10 seconds.
/// </summary>
public class OptionsDisplayConfirm : MonoBehaviour
{
	// Init Variables
	public Button cancelButton;
	public Text timerText;
	[HideInInspector]
	public int resolution;
	[HideInInspector]
	public bool windowMode;
	float timer;

	void OnEnable()
	{
		// Update screen resolution based on user settings
		GameData.SetGameDisplay(resolution, windowMode);
		timer = 10f;
		timerText.text = "REVERTING BACK IN " + timer.ToString("F0") + " SECONDS";
	}


	void Update()
	{
		// Countdown to cancel setting timer is active
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			// "F0" rounds, so 9.6 remaining seconds shows as 10.
			timerText.text = "REVERTING BACK IN " + timer.ToString("F0") + " SECONDS";
		}
		else
		{
			timer = 0;
			// Trigger cancel button
			cancelButton.onClick.Invoke();
		}
	}

	// This applies the resolution settings
	public void ApplySetings()
	{
		// Update game data settings
		GameData.resolution = resolution;
		// GameData holds the last accepted display, which CancelSettings goes back to.
		GameData.fullscreen = windowMode;
		// Save updated settings
		GameData.SaveGameData();
	}

	// Thus cancels the resolution settings
	public void CancelSettings()
	{
		// Revert game data settings
		GameData.SetGameDisplay(GameData.resolution, GameData.fullscreen);
	}
}
