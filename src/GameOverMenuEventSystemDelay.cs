using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Keeps menu input off for a short time, e.g. so a held button cannot activate the game-over menu
/// at once.
/// </summary>
public class GameOverMenuEventSystemDelay : MonoBehaviour
{
	// Init Variables
	public GameObject eventSystem;
	bool timerActive;
	float timer;

	// Update
	void Update()
	{
		// Check if timer is active and timer has ended
		if (timerActive && timer < Time.realtimeSinceStartup)
		{
			timerActive = false;
			eventSystem.SetActive(true);
		}
	}

	// This starts the timer
	public void DelayEventSystem(float delayTime)
	{
		timerActive = true;
		// Unscaled real time is used, so the delay runs even when the game is paused with
		// timeScale 0.
		timer = Time.realtimeSinceStartup + delayTime;
		eventSystem.SetActive(false);
	}
}
