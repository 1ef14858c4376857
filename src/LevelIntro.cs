using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the level start sequence: black background, name card after 1.5 s, then the level 2 s after
/// that.
/// </summary>
public class LevelIntro : MonoBehaviour
{
	// Init Variables
	public AudioSource audioComp;
	public GameObject background;
	public GameObject text;
	public Sprite[] levelIntroTexts;

	// This initializes the level intro
	public void InitializeLevelIntro()
	{
		// Cancel pending invoke
		CancelInvoke("InitializeLevelIntro");
		// Enable background
		background.SetActive(true);
		text.SetActive(false);
		// Update level intro text for different levels
		switch (GameData.level)
		{
			case GameData.Levels.abandonedPier:
				// Index 0 is the fallback for any other level, so levelIntroTexts needs at least
				// five entries.
				text.GetComponent<Image>().sprite = levelIntroTexts[1];
				break;
			case GameData.Levels.constructionSite:
				text.GetComponent<Image>().sprite = levelIntroTexts[2];
				break;
			case GameData.Levels.mountaintop:
				text.GetComponent<Image>().sprite = levelIntroTexts[3];
				break;
			case GameData.Levels.subwayStation:
				text.GetComponent<Image>().sprite = levelIntroTexts[4];
				break;
			default:
				text.GetComponent<Image>().sprite = levelIntroTexts[0];
				break;
		}
		// Restart level music
		LevelControl.current.RestartMusic();
		// Play audio if any
		Invoke("PlayAudio", 0.3f);
		// Show level name after delay
		Invoke("ShowLevelName", 1.5f);
	}

	// This shows the level name
	void ShowLevelName()
	{
		// Cancel pending invoke
		CancelInvoke("ShowLevelName");
		// Disable and enable camera
		CameraController.current.DeactivateDynamicCamera();
		CameraController.current.UpdateCameraType(GameData.CameraType.level, null);
		// Enable and disable specific game objects
		background.SetActive(false);
		text.SetActive(true);
		// Play audio if any
		Invoke("PlayAudio", 0.8f);
		// Trigger music fade in
		LevelControl.current.Invoke("FadeMusicIn", 1.2f);
		// Start level after delay
		Invoke("StartLevel", 2f);
		// Reset kills count
		ScoreController.current.ResetScore();
	}

	// This starts the level
	void StartLevel()
	{
		// Cancel pending invoke
		CancelInvoke("StartLevel");
		// Enable and disable specific game objects
		background.SetActive(false);
		text.SetActive(false);
		// Enable dynamic camera
		CameraController.current.ActivateDynamicCamera();
		// Start level after delay
		LevelControl.current.Invoke("StartLevel", 0.5f);
	}

	// This plays the level intro audio if any
	void PlayAudio()
	{
		// Cancel pending invoke
		CancelInvoke("PlayAudio");
		// Stopping first makes a repeat call restart the clip from its beginning.
		audioComp.Stop();
		audioComp.Play();
	}

	// On destroy
    void OnDestroy()
    {
		CancelInvoke();
    }
}
