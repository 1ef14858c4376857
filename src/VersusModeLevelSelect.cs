/*
 * Runs the versus-mode level picker for Rewired player 0, in the main menu or inside a level.
 * Left/Right move a wrapping level index, but only while the change-level button is the selected
 * UI element, and each move redraws the image, name and description. StartLoadingLevel turns off
 * input and UI, fades screen and music, then after two seconds LoadLevel maps the same index to a
 * GameData.Levels value and scene name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class VersusModeLevelSelect : MonoBehaviour
{

	public Sprite[] levelImages;
	public Image levelImage;
	public Text levelName;
	public Text levelDescription;
	public GameObject changeLevelButton;

	private bool menuInit;
	private int numberOfLevels;
	private int level;
	private Player rewiredPlayer;

	// Scene Ready: Called on Level Scene Prefab
	//--------------------------
	void OnEnable ()
	{

		// InitMenu must run first because the GUI and input calls below read level and
		// rewiredPlayer; its guard keeps the last chosen level when the menu is re-enabled.
		InitMenu ();
		UpdateLevelSelectGUI ();
		UpdateInputControls (true);

	}
	//--------------------------

	// Update: called once per frame
	//--------------------------
	void Update ()
	{

		// GetButtonDown is true only on the press frame, so holding a direction moves one level
		// per press.
		if (rewiredPlayer.GetButtonDown ("Right")) {
			
			if (EventSystem.current.currentSelectedGameObject == changeLevelButton) {
				
				NextLevel ();

			}

		} else if (rewiredPlayer.GetButtonDown ("Left")) {
			
			if (EventSystem.current.currentSelectedGameObject == changeLevelButton) {
				
				PreviousLevel ();

			}

		}

	}
	//--------------------------

	// Timed Out: Loads the selected level after a short time, based on game data
	//---------------------------
	public void StartLoadingLevel ()
	{

		UpdateInputControls (false);

		if (GameData.mousePlatform) {
			
			Cursor.visible = false;

		}

		// LevelControl.current exists only when the menu was opened from inside a level, so its
		// level-change panel is hidden there.
		if (LevelControl.current) {

			LevelControl.current.levelChangeVersusMode.SetActive (false);

		}

		if (EventSystem.current != null) {

			EventSystem.current.gameObject.SetActive (false);

		}

		// Invoke runs on scaled time, so if the level was paused at timeScale 0 the delayed
		// LoadLevel would never fire without this reset.
		Time.timeScale = 1;
		FadeControl.current.FadeOut ();

		// The main menu controller wins when both exist; only one fades its music.
		if (MainMenuControl.current) {
			
			MainMenuControl.current.FadeMusicOut ();

		} else if (LevelControl.current) {
			
			LevelControl.current.FadeMusicOut ();

		}

		// The method is invoked by name, so renaming LoadLevel breaks this; OnDisable cancels the
		// load if the component is disabled within the two seconds.
		Invoke ("LoadLevel", 2f);

	}
	//---------------------------

	// Button: Player wishes to return to the previous menu
	//--------------------------
	public void ReturnToPreviousMenu ()
	{

		UpdateInputControls (false);

		if (MainMenuControl.current) {
			
			MainMenuControl.current.GetComponent<MainMenuGUI> ().ExitVersusModeLevelSelectMenu ();

		} else if (LevelControl.current) {
			
			LevelControl.current.ExitVersusModeLevelChangeMenu ();

		} else {
			
			Debug.LogError ("This code should not be reached - there should be at least a menu controller or level controller in every scene");

		}

	}
	//--------------------------

	// Button: Player wishes to change levels
	//----------------------
	public void NextLevel ()
	{

		// Wraps past the last index, e.g. with 5 levels, 4 becomes 5 and then 0.
		level++;

		if (level > (numberOfLevels - 1)) {
			
			level = 0;

		}

		UpdateLevelSelectGUI ();

	}
	//----------------------

	// Button: Player wishes to go to the previous level
	//----------------------
	public void PreviousLevel ()
	{

		// Wraps below zero, e.g. with 5 levels, 0 becomes -1 and then 4.
		level--;

		if (level < 0) {
			
			level = (numberOfLevels - 1);

		}

		UpdateLevelSelectGUI ();

	}
	//----------------------

	// Initiates the menu variables (only once for each active scene)
	//-----------------------
	private void InitMenu ()
	{

		if (!menuInit) {
			
			menuInit = true;
			// Read only once, so later changes to GameData.numberOfLevels are not seen by this
			// menu.
			numberOfLevels = GameData.numberOfLevels;
			level = 0;
			rewiredPlayer = ReInput.players.GetPlayer (0);

		}
		
	}
	//-----------------------

	// Updates the player control maps
	//-----------------------
	private void UpdateInputControls (bool activate)
	{

		rewiredPlayer.controllers.maps.SetMapsEnabled (activate, "Menu");

	}
	//-----------------------

	// Loads the correct level based on game data
	//------------------------
	private void LoadLevel ()
	{

		CancelInvoke ();

		// Indices 1 to 4 must match the cases in UpdateLevelSelectGUI; any other index, including
		// 0, loads the sandbox.
		switch (level) {

		case 1:
			GameData.level = GameData.Levels.abandonedPier;
			SceneManager.LoadScene ("Level_Abandoned_Pier");
			break;

		case 2:
			GameData.level = GameData.Levels.constructionSite;
			SceneManager.LoadScene ("Level_Construction_Site");
			break;

		case 3:
			GameData.level = GameData.Levels.mountaintop;
			SceneManager.LoadScene ("Level_Mountaintop");
			break;

		case 4:
			GameData.level = GameData.Levels.subwayStation;
			SceneManager.LoadScene ("Level_Subway_Station");
			break;

		default:
			GameData.level = GameData.Levels.sandbox;
			SceneManager.LoadScene ("Level_Sandbox");
			break;

		}

	}
	//------------------------

	// Updates the level gui
	//-----------------------
	private void UpdateLevelSelectGUI ()
	{

		// levelImages needs an entry for every index from 0 to numberOfLevels - 1.
		levelImage.sprite = levelImages [level]; 

		switch (level) {

		case 1:
			levelName.text = "ABANDONED PIER";
			levelDescription.text = "Long-range shots will not help you much on the Abandoned Pier. To kill your foes, you must get close to them. This level will not be included in the final game.";
			break;

		case 2:
			levelName.text = "CONSTRUCTION SITE";
			levelDescription.text = "Beware of the hole in the middle, as it will not stop you from falling down. This level will not be included in the final game.";
			break;

		case 3:
			levelName.text = "MOUNTAINTOP";
			levelDescription.text = "Fight on the top of a big, empty mountain, where the cold can kill you as fast as the bullets and swords. This level will not be included in the final game.";
			break;

		case 4:
			levelName.text = "SUBWAY STATION";
			levelDescription.text = "An empty subway station, or is it? This level will not be included in the final game.";
			break;

		default:
			// Any index without its own case is shown with the first image, matching the sandbox
			// that LoadLevel picks for it.
			levelImage.sprite = levelImages [0]; 
			levelName.text = "SANDBOX";
			levelDescription.text = "A level used for testing new features in the game. This level will not be included in the final game.";
			break;

		}

	}
	//-----------------------

	// On Disable: Called on Level Scene Prefab
	//------------------------
	void OnDisable () 
	{

		// Drops a pending LoadLevel so a disabled menu does not load a scene later.
		CancelInvoke ();

	}
	//------------------------
}
