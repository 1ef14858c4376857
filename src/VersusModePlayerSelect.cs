using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Join screen for up to four local players. Each player moves through stages: 0 not joined, 2
/// choosing a colour, 3 choosing a team (team mode only), 4 ready. Stage 1 is never assigned.
/// </summary>
public class VersusModePlayerSelect : MonoBehaviour
{

	public GameObject[] playerSelectBoxes;
	public GameObject startText;

	private bool menuInit;
	private int numberOfPlayersReady;
	private int[] playerMenuStage;
	private bool[] playerInteracting;
	private int[] characterColors;
	private int[] playerTeam;
	private Player player1Input;
	private Player player2Input;
	private Player player3Input;
	private Player player4Input;

	// Called when the scene opens
	//--------------------------
	void OnEnable ()
	{

		InitMenu ();
		// The ready count and every player's stage are reset each time the menu opens, but the
		// arrays are kept; starting colours are reset so each player starts on a different colour.
		numberOfPlayersReady = 0;

		for (int i = 0; i < 4; i++) {
			
			playerMenuStage [i] = 0;
			playerInteracting [i] = false;
			playerTeam [i] = 0;

		}

		characterColors [0] = 0;
		characterColors [1] = 1;
		characterColors [2] = 2;
		characterColors [3] = 3;

		ResetGUI ();
		UpdatePlayerControls (true);

	}
	//--------------------------

	// Update
	//--------------------------
	void Update ()
	{

		// if a player has pressed the accept button, try to start the game or player selection
		if (player1Input.GetButtonDown ("Accept") && !ArePlayersInteracting () && numberOfPlayersReady > 0) {
			
			// set the game data to reflect what players are active and which colors they chose
			ApplySettings ();

			// disable the player controls from the gameObject
			UpdatePlayerControls (false);

			// continue to game settings selection
			if (numberOfPlayersReady == 4) {
				
				// With all four slots taken by humans, bot selection is skipped and the level
				// select opens directly.
				MainMenuControl.current.GetComponent<MainMenuGUI> ().LoadVersusModeLevelSelectMenu ();

			} else { // continue to bot selection

				MainMenuControl.current.GetComponent<MainMenuGUI> ().LoadVersusModeBotSelectMenu ();

			}
			
		}
			
		// Cancel only backs out of the whole screen while player 1 has not joined; after joining,
		// player 1's Cancel steps back through their own stages instead.
		if (player1Input.GetButtonDown ("Cancel") && playerMenuStage [0] == 0) { // cancel versus mode player select when player 1 presses the back button on the join screen
			
			UpdatePlayerControls (false);

			MainMenuControl.current.GetComponent<MainMenuGUI> ().ExitVersusModePlayerSelectMenu ();

			// Returns before the per-player handling so this Cancel press is not also handled as
			// player 1 input in the same frame.
			return;

		}

		// UPDATE ALL 4 POSSIBLE PLAYERS' INPUTS
		PlayerInput (0, player1Input.GetButtonDown ("Accept"), player1Input.GetButtonDown ("Cancel"), player1Input.GetButtonDown ("Join"), player1Input.GetButtonDown ("Right"), player1Input.GetButtonDown ("Left"));
		// Player 1's Accept is also passed here, so the same press that starts the game can act on
		// player 1's box if they are still at a stage that uses Accept.
		PlayerInput (1, player2Input.GetButtonDown ("Accept"), player2Input.GetButtonDown ("Cancel"), player2Input.GetButtonDown ("Join"), player2Input.GetButtonDown ("Right"), player2Input.GetButtonDown ("Left"));
		PlayerInput (2, player3Input.GetButtonDown ("Accept"), player3Input.GetButtonDown ("Cancel"), player3Input.GetButtonDown ("Join"), player3Input.GetButtonDown ("Right"), player3Input.GetButtonDown ("Left"));
		PlayerInput (3, player4Input.GetButtonDown ("Accept"), player4Input.GetButtonDown ("Cancel"), player4Input.GetButtonDown ("Join"), player4Input.GetButtonDown ("Right"), player4Input.GetButtonDown ("Left"));

		// update the START text GUI object
		UpdateStartText ();

	}
	//--------------------------

	//-------------------------------
	void PlayerInput (int playerNumber, bool selectButtonPressed, bool cancelButtonPressed, bool joinButtonPressed, bool rightButtonPressed, bool leftButtonPressed)
	{

		// Returns early when nothing was pressed, so idle players never reach the stage switch.
		if (!selectButtonPressed && !cancelButtonPressed && !joinButtonPressed && !rightButtonPressed && !leftButtonPressed) { // if no player input has been given
			
			return;

		}

		switch (playerMenuStage [playerNumber]) {

		case 0: // player's stage where they have not joined yet

			if (joinButtonPressed) {
				
				PlayerJoinsGame (playerNumber);

			}

			break;

		case 1: // this case cannot be reached

			break;

		case 2: // player's stage where they are selecting a character color

			// Only one action runs per frame; Accept wins over Cancel, then Right, then Left.
			if (selectButtonPressed) {
				
				PlayerSelectsCharacterColor (playerNumber);

			} else if (cancelButtonPressed) {
				
				PlayerLeavesCharacterColorSelection (playerNumber);

			} else if (rightButtonPressed) {
				
				PlayerIncreasesCharacterColor (playerNumber);

			} else if (leftButtonPressed) {
				
				PlayerDecreasesCharacterColor (playerNumber);

			}

			break;

		case 3: // player's stage where they have selected a character color and are selecting a team

			if (selectButtonPressed) {
				
				PlayerSelectsTeam (playerNumber);

			} else if (cancelButtonPressed) {
				
				PlayerLeavesTeamSelection (playerNumber);

			} else if (rightButtonPressed) {
				
				PlayerIncreasesTeam (playerNumber);

			} else if (leftButtonPressed) {
				
				PlayerDecreasesTeam (playerNumber);

			}

			break;

		case 4: // player' stage where they have shown themselves to be "READY"

			if (cancelButtonPressed) {
				
				PlayerIsNotReady (playerNumber);

			}

			break;

		default:
			
			Debug.LogError ("Error - player is at incorrect menu stage, go find the error");
			break;

		}

	}
	//-------------------------------

	// Updates the current player selecting the character color for their game sprite
	//---------------------------
	void PlayerJoinsGame (int playerNumber)
	{

		// Child lookups go by name, so renaming objects in the player box breaks these paths.
		playerSelectBoxes [playerNumber].transform.FindChild ("Join").gameObject.SetActive (false);
		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color").gameObject.SetActive (true);
		UpdatePlayerColorGUI (playerNumber, characterColors [playerNumber]);

		playerInteracting [playerNumber] = true;
		// Joining goes straight from stage 0 to stage 2.
		playerMenuStage [playerNumber] = 2;
		
	}
	//---------------------------

	// Player Selects Character Color
	//----------------------
	void PlayerSelectsCharacterColor (int playerNumber)
	{

		// Confirming a colour is refused when another player past the colour stage already holds
		// that colour; two players still choosing may show the same colour.
		if (!IsPlayerColorChosen(playerNumber)) { // if the player's color chosen is not being used by another player
			
			playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color").gameObject.SetActive (false); // remove the previous menu object from player view

			if (GameData.teamMode) { // if we are playing a team mode, the player menu will continue to a team 

				playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Team").gameObject.SetActive (true);
				UpdatePlayerTeamColorGUI (playerNumber, playerTeam [playerNumber]);
				playerMenuStage [playerNumber] = 3;

			} else { // if we are not playing team mode, the player menu will continue to a done screen
				
				playerSelectBoxes [playerNumber].transform.FindChild ("Ready").gameObject.SetActive (true);
				playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Team").gameObject.SetActive (false);
				playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Color").GetComponent <Text> ().color = GameData.GetColor(characterColors[playerNumber]);
				playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Color").GetComponent <Text> ().text = GameData.GetColorName(characterColors[playerNumber]) + " CHARACTER";				
				playerMenuStage [playerNumber] = 4;
				// In non-team mode the player becomes ready at once, and numberOfPlayersReady must
				// stay equal to the number of players at stage 4.
				playerInteracting [playerNumber] = false;
				numberOfPlayersReady++;

			}

		}

	}
	//----------------------

	// player leaves character color selection
	//------------------------
	void PlayerLeavesCharacterColorSelection (int playerNumber)
	{

		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color").gameObject.SetActive (false);
		playerSelectBoxes [playerNumber].transform.FindChild ("Join").gameObject.SetActive (true);

		playerInteracting [playerNumber] = false;
		playerMenuStage [playerNumber] = 0;

	}
	//------------------------

	// Player Increases Character Color When Selecting Character Color
	//-------------------------
	void PlayerIncreasesCharacterColor (int playerNumber)
	{

		// Wraps using GameData.numberOfCharacterColors; for example with 8 colours, going up from
		// 7 gives 0.
		characterColors [playerNumber]++;

		if (characterColors [playerNumber] > (GameData.numberOfCharacterColors - 1)) {
			
			characterColors [playerNumber] = 0;

		}

		UpdatePlayerColorGUI (playerNumber, characterColors [playerNumber]);	

	}
	//-------------------------

	// Player Decreases Character Color When Selecting Character Color
	//-------------------------
	void PlayerDecreasesCharacterColor (int playerNumber)
	{

		characterColors [playerNumber]--;

		if (characterColors [playerNumber] < 0) {
			
			characterColors [playerNumber] = (GameData.numberOfCharacterColors - 1);

		}

		UpdatePlayerColorGUI (playerNumber, characterColors [playerNumber]);	

	}
	//-------------------------

	// Player Selects Team
	//------------------------
	void PlayerSelectsTeam (int playerNumber)
	{

		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Team").gameObject.SetActive (false); // remove the previous menu object from player view
		playerSelectBoxes [playerNumber].transform.FindChild ("Ready").gameObject.SetActive (true);
		playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Team").gameObject.SetActive (true);
		playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Team").GetComponent <Text> ().color = GameData.GetColor(playerTeam[playerNumber]);
		playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Team").GetComponent <Text> ().text = GameData.GetColorName(playerTeam[playerNumber]) + " TEAM";
		playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Color").GetComponent <Text> ().color = GameData.GetColor(characterColors[playerNumber]);
		playerSelectBoxes [playerNumber].transform.FindChild ("Ready/Text_Color").GetComponent <Text> ().text = GameData.GetColorName(characterColors[playerNumber]) + " CHARACTER";
		playerMenuStage [playerNumber] = 4;
		playerInteracting [playerNumber] = false;
		// Every path into stage 4 increments the ready count, and PlayerIsNotReady is the matching
		// decrement.
		numberOfPlayersReady++;

	}
	//-----------------------

	//---------------------------
	void PlayerLeavesTeamSelection (int playerNumber)
	{

		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Team").gameObject.SetActive (false); // remove the previous menu object from player view
		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color").gameObject.SetActive (true);
		UpdatePlayerColorGUI (playerNumber, characterColors [playerNumber]);
		// Going back from team choice keeps playerInteracting true, since the player is still
		// choosing.
		playerMenuStage [playerNumber] = 2;

	}
	//--------------------------

	// Player Increases Team When Selecting Team
	//--------------------------
	void PlayerIncreasesTeam (int playerNumber)
	{

		// Teams are fixed at 0..3 and wrap in both directions; the team index is also passed to
		// GameData.GetColor as a colour index.
		playerTeam [playerNumber]++;

		if (playerTeam [playerNumber] > 3) {
			
			playerTeam [playerNumber] = 0;

		}

		UpdatePlayerTeamColorGUI (playerNumber, playerTeam [playerNumber]);	

	}
	//--------------------------

	// Player Decreases Team When Selecting Team
	//----------------------------
	void PlayerDecreasesTeam (int playerNumber)
	{

		playerTeam [playerNumber]--;

		if (playerTeam [playerNumber] < 0) {
			
			playerTeam [playerNumber] = 3;

		}

		UpdatePlayerTeamColorGUI (playerNumber, playerTeam [playerNumber]);	

	}
	//----------------------------

	//---------------------
	void PlayerIsNotReady (int playerNumber)
	{

		playerSelectBoxes [playerNumber].transform.FindChild ("Ready").gameObject.SetActive (false);

		// Cancelling "ready" returns to whichever stage came just before it in the current mode.
		if (GameData.teamMode) {
			
			playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Team").gameObject.SetActive (true);
			UpdatePlayerTeamColorGUI (playerNumber, playerTeam [playerNumber]);
			playerMenuStage [playerNumber] = 3;

		} else {
			
			playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color").gameObject.SetActive (true);
			UpdatePlayerColorGUI (playerNumber, characterColors [playerNumber]);
			playerMenuStage [playerNumber] = 2;

		}

		playerInteracting [playerNumber] = true;
		numberOfPlayersReady--;

	}
	//---------------------

	// Updates the Selected text character color
	//--------------------------
	void UpdatePlayerColorGUI (int playerNumber, int newColor)
	{

		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color/Color/Color_Text").GetComponent <Text> ().color = GameData.GetColor(newColor);
		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Character_Color/Color/Color_Text").GetComponent <Text> ().text = GameData.GetColorName(newColor);

	}
	//--------------------------

	// updates the selected text team color
	//---------------------------
	void UpdatePlayerTeamColorGUI (int playerNumber, int newColor)
	{

		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Team/Color/Color_Text").GetComponent <Text> ().color = GameData.GetColor(newColor);
		playerSelectBoxes [playerNumber].transform.FindChild ("Choose_Team/Color/Color_Text").GetComponent <Text> ().text = GameData.GetColorName (newColor);

	}
	//---------------------------

	// Returns true if another player has the current player's color, and false otherwise
	//--------------------------
	bool IsPlayerColorChosen (int playerNumber)
	{

		for (int i = 0; i < 4; i++) {
			
			if (i != playerNumber) { // program will check all players against current player
				
				if (characterColors [i] == characterColors [playerNumber]) { // if a player has the current characer's color
					
					// Only players at stage 3 or 4 count as holding a colour.
					if (playerMenuStage [i] > 2) { // if the player has progressed past the color selection stage they already have a color selected
						
						return true; // player's selected color is chosen by another player, color selection is not possible

					}

				}

			}

		}
		
		return false; // no other player has a color selected that matched the current player's color

	}
	//--------------------------

	// Initiates the menu variables (only once for each active scene)
	//-----------------------
	private void InitMenu ()
	{

		if (!menuInit) {
			
			menuInit = true;
			playerMenuStage = new int[4];
			playerInteracting = new bool[4];
			characterColors = new int[4];
			playerTeam = new int[4];
			player1Input = ReInput.players.GetPlayer (0);
			player2Input = ReInput.players.GetPlayer (1);
			player3Input = ReInput.players.GetPlayer (2);
			player4Input = ReInput.players.GetPlayer (3);

		}

	}
	//-----------------------

	//--------------------------
	void UpdatePlayerControls (bool activate)
	{

		player1Input.controllers.maps.SetMapsEnabled (activate, "Menu");
		player2Input.controllers.maps.SetMapsEnabled (activate, "Menu");
		player3Input.controllers.maps.SetMapsEnabled (activate, "Menu");
		player4Input.controllers.maps.SetMapsEnabled (activate, "Menu");

	}
	//-------------------------

	// Resets visibility of the 4 player select boxes
	//--------------------------
	private void ResetGUI ()
	{

		// Expects each player box to have at least 7 children in a fixed order: the first 3 are
		// shown and children 3 to 6 are hidden. Reordering them in the hierarchy changes which
		// prompts appear.
		for (int i = 0; i < 7; i++) {
			
			if (i < 3) { // only show the first set of prompts
				
				playerSelectBoxes [0].transform.GetChild (i).gameObject.SetActive (true);
				playerSelectBoxes [1].transform.GetChild (i).gameObject.SetActive (true);
				playerSelectBoxes [2].transform.GetChild (i).gameObject.SetActive (true);
				playerSelectBoxes [3].transform.GetChild (i).gameObject.SetActive (true);

			} else { // hide the later prompts
				
				playerSelectBoxes [0].transform.GetChild (i).gameObject.SetActive (false);
				playerSelectBoxes [1].transform.GetChild (i).gameObject.SetActive (false);
				playerSelectBoxes [2].transform.GetChild (i).gameObject.SetActive (false);
				playerSelectBoxes [3].transform.GetChild (i).gameObject.SetActive (false);

			}

		}
			
	}
	//--------------------------

	// Tells the user to press the start button when at least one player has chosen its stats and no player is interacting (player has the ability to rethink its position)
	//------------------------
	private void UpdateStartText ()
	{

		// Start needs at least one ready player and nobody still choosing; Update uses the same
		// test before it accepts the start.
		if (numberOfPlayersReady > 0 && !ArePlayersInteracting()) {
			
			startText.SetActive (true);

		} else {
			
			startText.SetActive (false);

		}

	}
	//------------------------

	// Returns whether any player is currently selecting their character color or team (which prevents the player from pressing the "Start" button)
	//--------------------------
	private bool ArePlayersInteracting ()
	{

		for (int i = 0; i < playerInteracting.Length; i++) {
			
			if (playerInteracting [i]) {
				
				return true;

			}

		}

		return false;

	}
	//--------------------------

	// Applies settings from the player selects to the game data at game start
	//--------------------------
	private void ApplySettings ()
	{

		for (int i = 0; i < 4; i++) {

			if (playerMenuStage [i] == 4) { // player is fully set up
				
				// Only players at stage 4 are marked active; a player who joined but is not ready
				// is dropped from the match.
				GameData.playersActive [i] = true;
				// GameData stores the resolved colour value, while this menu keeps colour indices.
				GameData.characterColors [i] = GameData.GetColor (characterColors [i]);
				GameData.characterTeams [i] = playerTeam [i];

			} else { // player is not fully set up - make the player not active for this versus mode match
				
				GameData.playersActive [i] = false;

			}

			// Bots are cleared for every slot; the bot menu that may follow sets them again.
			GameData.botsActive [i] = false;

		}

	}
	//--------------------------
}
