using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a looping attract video after 30 seconds with no input on the menu and hides it on the
/// next input.
/// </summary>
public class DemoVideo : MonoBehaviour
{
	// Init Variables
	public GameObject videoHolder;
	public MovieTexture video;
	public RawImage videoImage;
	public AudioSource videoAudio;
	bool isVideoPlaying;
	float timer;
	Player rewiredPlayer;

	// On start
	void Start()
	{
		isVideoPlaying = false;
		timer = 0f;
		rewiredPlayer = ReInput.players.GetPlayer(0);
		videoImage.texture = video;
		video.loop = true;
		videoAudio.loop = true;
		// The movie's own sound is routed through a separate AudioSource, so both must be started
		// and stopped together.
		videoAudio.clip = video.audioClip;
		// Disable video on level start
		DisableVideo();
	}

	// Update
	void Update()
	{
		if (isVideoPlaying)
		{
			// If video is currently active, disable video if button is pressed
			if (Input.anyKey || rewiredPlayer.GetAxis("UIHorizontal") != 0f || rewiredPlayer.GetAxis("UIVertical") != 0f)
			{
				DisableVideo();
			}
		}
		else
		{
			// Else count time and enable video if intro sequence played and finished
			timer += Time.deltaTime;
			// If player input reset timer
			if (Input.anyKey || rewiredPlayer.GetAxis("UIHorizontal") != 0f || rewiredPlayer.GetAxis("UIVertical") != 0f)
			{
				// Any input restarts the idle countdown, so the full 30 seconds must pass
				// untouched.
				timer = 0f;
			}
			// If timer reached 30 seconds, activate video
			if (timer > 30f)
			{
				EnableVideo();
			}
		}
    }

	// Enables video object and plays it
	void EnableVideo()
	{
		videoHolder.SetActive(true);
		video.Play();
		videoAudio.Play();
		isVideoPlaying = true;
		timer = 0f;
		// Menu music is faded out while the video plays and faded back in when it stops.
		MainMenuControl.current.FadeMusicOut();
    }

	// Disables video object and stops playing it
	void DisableVideo()
	{
		video.Stop();
		videoAudio.Stop();
		videoHolder.SetActive(false);
		isVideoPlaying = false;
		timer = 0f;
        MainMenuControl.current.FadeMusicIn();
    }
}
