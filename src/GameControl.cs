using UnityEngine;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{

	public static GameControl current;
	public GameObject fps;

	// Boot Up: Called when GameControl object is instantiated
	//--------------------------
	void Awake ()
	{

		// The most recently woken instance becomes current.
		current = this;

	}
	//--------------------------

	// called once per frame
	//-------------------
	void Update ()
	{

		if (GameData.mousePlatform) {
			
			// Reapplied every frame, so the cursor stays confined even if something else changes
			// the lock state.
			if (Cursor.lockState != CursorLockMode.Confined) {
				
				Cursor.lockState = CursorLockMode.Confined;

			}

		}

	}
	//-------------------

	// When the Game is quit, this method is called
	//-------------------------
	public void QuitGame ()
	{

		// Data is saved before any quit, including in the editor, where the application is not
		// closed.
		GameData.SaveGameData ();

		if (Application.platform == RuntimePlatform.WindowsEditor) { // Windows editor
			
			// the editor is not quit from the game
			
		} else if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer) { // Linux, Mac OS X, Windows
			
			Application.Quit ();
		
		}

	}
	//------------------------

	// Shows or hides the Frames Per Second display
	//-------------------------
	public void UpdateFPS (bool showFPS)
	{

		if (showFPS) {
			
			fps.SetActive (true);

		} else {
			
			fps.SetActive (false);

		}

	}
	//-------------------------

	// Called on destroy of gameObject
	//---------------------------
	void OnDestroy ()
	{

		// Clears the static only if it still points here, so a newer instance is not cleared.
		if (current == this) {
			
			current = null;

		}

	}
	//---------------------------
}
