/*
 * Edits the versus match settings: OnEnable copies GameData into local index fields, redraws every
 * label and enables the Menu map for Rewired player 0. Update sends Left/Right to whichever
 * setting button is selected, and each change only touches the local copy and its label.
 * ApplyMatchSettings writes the local values back to GameData and turns the map off; if it is
 * never called, the next OnEnable reloads GameData and the edits are lost.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VersusModeSettings : MonoBehaviour
{

	public GameObject matchTypeButton;
	public GameObject matchLimitButton;
	public GameObject teamModeButton;
	public GameObject friendlyFireButton;
	public GameObject startingRangedWeaponButton;
	public Text matchTypeText;
	public Text matchLimitText;
	public Text teamModeText;
	public Text friendlyFireText;
	public Text startingRangedWeapon;

	private int matchType;
	private int matchLimit;
	private bool teamMode;
	private bool friendlyFire;
	private int rangedWeapon;
	private Player rewiredPlayer;

	// Menu Ready
	//-------------------------
	void OnEnable ()
	{

		// Match type becomes 0 for score and 1 for stock; an unlisted enum value leaves the
		// previous index in place.
		switch (GameData.versusModeMatchType) {
			
			case GameData.MatchType.score:
				matchType = 0;
				break;

			case GameData.MatchType.stock:
				matchType = 1;
				break;

		}
		
		// Copied without clamping; only the Increase and Decrease methods wrap it into 1 to 10.
		matchLimit = GameData.versusModeMatchLimit;
		teamMode = GameData.teamMode;
		friendlyFire = GameData.friendlyFire;

		// Weapon index order 0 none to 4 bazooka must stay the same here, in ApplyMatchSettings
		// and in UpdateStartingRangedWeaponText.
		switch (GameData.versusModeStartingWeapon) {
			
			case GameData.RangedWeaponType.none:
				rangedWeapon = 0;
				break;

			case GameData.RangedWeaponType.pistol:
				rangedWeapon = 1;
				break;

			case GameData.RangedWeaponType.shotgun:
				rangedWeapon = 2;
				break;

			case GameData.RangedWeaponType.grenadeLauncher:
				rangedWeapon = 3;
				break;

			case GameData.RangedWeaponType.bazooka:
				rangedWeapon = 4;
				break;

		}

		// UpdateMatchTypeText also refreshes the limit label, so the next call redraws it a second
		// time with the same text.
		UpdateMatchTypeText ();
		UpdateMatchLimitText ();
		UpdateTeamModeText ();
		UpdateFriendlyFireText ();
		UpdateStartingRangedWeaponText ();

		// Fetched on every enable, unlike the level select menu, which caches its player once.
		rewiredPlayer = ReInput.players.GetPlayer (0);
		UpdateMenuControls (true);		

	}
	//-------------------------

	// change different settings by pressing right and left
	//--------------------------
	void Update ()
	{

		// Both directions flip the two on/off settings, while the three counters step up on Right
		// and down on Left.
		if (rewiredPlayer.GetButtonDown ("Right")) {
			
			if(EventSystem.current.currentSelectedGameObject == matchTypeButton){

				IncreaseMatchType ();

			}else if(EventSystem.current.currentSelectedGameObject == matchLimitButton){
				
				IncreaseMatchLimit ();

			}else if(EventSystem.current.currentSelectedGameObject == startingRangedWeaponButton){
				
				IncreaseRangedWeapon ();

			}else if(EventSystem.current.currentSelectedGameObject == teamModeButton){
				
				UpdateTeamMode ();

			}else if(EventSystem.current.currentSelectedGameObject == friendlyFireButton){
				
				UpdateFriendlyFire ();

			}

		}else if (rewiredPlayer.GetButtonDown ("Left")) {
			
			if(EventSystem.current.currentSelectedGameObject == matchTypeButton){
				
				DecreaseMatchType ();

			}else if(EventSystem.current.currentSelectedGameObject == matchLimitButton){
				
				DecreaseMatchLimit ();

			}else if(EventSystem.current.currentSelectedGameObject == startingRangedWeaponButton){
				
				DecreaseRangedWeapon ();

			}else if(EventSystem.current.currentSelectedGameObject == teamModeButton){
				
				UpdateTeamMode ();

			}else if(EventSystem.current.currentSelectedGameObject == friendlyFireButton){
				
				UpdateFriendlyFire ();

			}

		}

	}
	//--------------------------

	//------------------------
	public void IncreaseMatchType ()
	{

		// Only two match types exist, so stepping up from 1 gives 0.
		matchType++;
		if (matchType > 1) {
			
			matchType = 0;

		}

		// The limit label's unit depends on the match type, so this also refreshes the limit text.
		UpdateMatchTypeText ();

	}
	//------------------------

	//--------------------------
	public void DecreaseMatchType ()
	{
	
		matchType--;
		if (matchType < 0) {
			
			matchType = 1;

		}

		UpdateMatchTypeText ();

	}
	//--------------------------

	//-------------------------
	public void IncreaseMatchLimit ()
	{

		// Wraps at 10, e.g. 10 becomes 11 and then 1; a value copied from GameData above 10 also
		// resets to 1 here.
		matchLimit++;
		if (matchLimit > 10) {
			
			matchLimit = 1;

		}
		UpdateMatchLimitText ();

	}
	//-------------------------

	//----------------------
	public void DecreaseMatchLimit ()
	{
	
		// Wraps below 1, e.g. 1 becomes 0 and then 10.
		matchLimit--;
		if (matchLimit < 1) {
			
			matchLimit = 10;

		}
		UpdateMatchLimitText ();

	}
	//----------------------

	//------------------------
	public void UpdateTeamMode ()
	{

		teamMode = !teamMode;
		UpdateTeamModeText ();

	}
	//------------------------

	//--------------------------
	public void UpdateFriendlyFire ()
	{

		friendlyFire = !friendlyFire;
		UpdateFriendlyFireText ();

	}
	//---------------------------

	//-------------------------
	public void IncreaseRangedWeapon ()
	{

		// Five weapon choices, so 4 becomes 5 and then 0.
		rangedWeapon++;

		if (rangedWeapon > 4) {
			
			rangedWeapon = 0;

		}

		UpdateStartingRangedWeaponText ();

	}
	//--------------------------

	//-------------------------
	public void DecreaseRangedWeapon ()
	{
		
		// 0 becomes -1 and then 4, the last weapon index.
		rangedWeapon--;

		if (rangedWeapon < 0) {
			
			rangedWeapon = 4;

		}

		UpdateStartingRangedWeaponText ();

	}
	//--------------------------

	// Applies game settings to the game data and disables player control maps
	//---------------------------
	public void ApplyMatchSettings ()
	{
		
		// Reverses the OnEnable mapping, so 0 is score and 1 is stock.
		switch (matchType) {
			
			case 0: // score
				GameData.versusModeMatchType = GameData.MatchType.score;
				break;

			case 1: // stock
				GameData.versusModeMatchType = GameData.MatchType.stock;
				break;		

		}

		GameData.versusModeMatchLimit = matchLimit;
		GameData.teamMode = teamMode;
		GameData.friendlyFire = friendlyFire;

		switch (rangedWeapon) {
			
			case 0: // none
				GameData.versusModeStartingWeapon = GameData.RangedWeaponType.none;
				break;

			case 1: // pistol
				GameData.versusModeStartingWeapon = GameData.RangedWeaponType.pistol;
				break;

			case 2: // shotgun
				GameData.versusModeStartingWeapon = GameData.RangedWeaponType.shotgun;
				break;

			case 3: // grenade launcher
				GameData.versusModeStartingWeapon = GameData.RangedWeaponType.grenadeLauncher;
				break;

			case 4: // bazooka
				GameData.versusModeStartingWeapon = GameData.RangedWeaponType.bazooka;
				break;

		}

		// Input is turned off only after GameData holds the new values.
		UpdateMenuControls (false);

	}
	//---------------------------

	//----------------------
	private void UpdateMatchTypeText ()
	{
	
		switch (matchType) {
			
			case 0: // score
				matchTypeText.text = "SCORE";
				break;

			case 1: // stock
				matchTypeText.text = "STOCK";
				break;		

		}

		UpdateMatchLimitText ();

	}
	//----------------------

	//---------------------
	private void UpdateMatchLimitText ()
	{
		
		// The unit follows the match type and the count, e.g. score with 1 shows "1 POINT" and
		// stock with 3 shows "3 LIVES".
		switch (matchType) {
			
			case 0: // score
				if (matchLimit == 1) {
					
					matchLimitText.text = matchLimit.ToString () + " POINT";

				} else {
					
					matchLimitText.text = matchLimit.ToString () + " POINTS";

				}
				
				break;

			case 1: // stock
				if (matchLimit == 1) {
					
					matchLimitText.text = matchLimit.ToString () + " LIFE";

				} else {
					
					matchLimitText.text = matchLimit.ToString () + " LIVES";

				}
				
				break;		

		}
		
	}
	//---------------------

	//--------------------
	private void UpdateTeamModeText ()
	{

		if (teamMode) {
			
			teamModeText.text = "ON";

		} else {
			
			teamModeText.text = "OFF";

		}

	}
	//--------------------

	//-----------------------
	private void UpdateFriendlyFireText ()
	{

		if (friendlyFire) {
			
			friendlyFireText.text = "ON";

		} else {
			
			friendlyFireText.text = "OFF";

		}

	}
	//-----------------------

	//------------------------
	private void UpdateStartingRangedWeaponText ()
	{
		
		switch (rangedWeapon) {
			
			case 0: // none
				startingRangedWeapon.text = "NONE";
				break;

			case 1: // pistol
				startingRangedWeapon.text = "PISTOL";
				break;

			case 2: // shotgun
				startingRangedWeapon.text = "SHOTGUN";
				break;

			case 3: // grenade launcher
				startingRangedWeapon.text = "GRENADE LAUNCHER";
				break;

			case 4: // bazooka
				startingRangedWeapon.text = "BAZOOKA";
				break;

		}

	}
	//------------------------

	//--------------------------
	private void UpdateMenuControls (bool activate)
	{

		// Turns every Rewired map in the "Menu" category on or off for player 0 only.
		rewiredPlayer.controllers.maps.SetMapsEnabled (activate, "Menu");

	}
	//-------------------------
}
