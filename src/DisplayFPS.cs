using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a smoothed frame time and frame rate.
/// </summary>
public class DisplayFPS : MonoBehaviour
{
	// Init Variables
	float deltaTime;
	Text textComp;

	// On Start
	void Start()
	{
		textComp = GetComponent<Text>();
	}

	// On Enabled
	void OnEnable()
	{
		deltaTime = 0f;
	}

	// Update
	void Update()
	{
		// If/Else check to determine whether game is paused
		if (Time.timeScale == 1f)
		{
			// Display FPS
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
			float frameTime = deltaTime * 1000f;
			float fps = 1f / deltaTime;
			textComp.text = string.Format("{0:0.0} ms ({1:0.} fps)", frameTime, fps);
		}
		else
		{
			// Display default text
			textComp.text = "16.6 ms (60 fps)";
		}
	}
}
