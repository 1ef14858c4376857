/*
 * Runs the two-stage bot setup for a versus match, reading Rewired player 0 each frame. Stage 0
 * adds or removes bots in slots that no player occupies and gives each new bot a colour; Accept
 * there needs at least two players and bots together. In team mode, stage 1 then walks the joined
 * bots in slot order, and Left and Right cycle each bot's team through 0-3. Moving forward copies
 * the bots and their teams into GameData and opens the level select, while backing out of stage 0
 * returns to player select. Both exits disable the Menu map.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class VersusModeBotSelect : MonoBehaviour
{
    /* Fields ---------------------------*/
    public GameObject botMenuStage0, botMenuStage1;

    public GameObject[] characterSelectBoxes;

    public Text numberOfBotsJoined, whatBotToAssignToTeam;

    // Menu Control Fields
    private bool menuInit;
    /// <summary>
    /// 0 while choosing how many bots join and 1 while assigning teams; Update dispatches input on
    /// this value.
    /// </summary>
    private int botMenuStage;
    /// <summary>
    /// Slot index of the bot whose team is being edited in stage 1, or -1 just before the first
    /// search.
    /// </summary>
    private int assignBotNumberToTeam;
    /// <summary>
    /// numberOfBotsThatCanJoin counts the slots without a player, and numberOfBotsThatHaveJoined
    /// always equals the number of true entries in botsJoined.
    /// </summary>
    private int numberOfBotsThatCanJoin, numberOfBotsThatHaveJoined;
    private bool[] botsJoined;
    /// <summary>
    /// Team chosen for each slot during stage 1; it is copied to GameData.characterTeams only for
    /// joined bots.
    /// </summary>
    private int[] botTeam;

    // Rewired
    private Player rewiredPlayer;

    /* Loops ---------------------------------------------------*/
    void OnEnable()
    {
        // The arrays and the Rewired player are created once, while the counts and flags below are
        // reset on every enable, so a reopened menu starts with no bots.
        InitMenu();

        botMenuStage = 0;
        numberOfBotsThatCanJoin = 0;
        numberOfBotsThatHaveJoined = 0;

        for (int i = 0; i < 4; i++)
        {
            // Every slot without a player may take a bot; for example, players in slots 0 and 2
            // leave room for two bots.
            if (!GameData.playersActive[i])
            {
                numberOfBotsThatCanJoin++;
            }

            botsJoined[i] = false;
            botTeam[i] = 0;
        }

        ResetGUI();

        UpdateInputControls(true);
    }

    void Update()
    {
        // Check the controls
        switch (botMenuStage)
        {
            case 0:
                BotMenuStage0();
                break;
            case 1:
                BotMenuStage1();
                break;
        }
    }

    /* Menu Controls --------------------------*/
    private void BotMenuStage0()
    {
        // Only one action is handled per frame, checked in the order Accept, Cancel, Right, Left.
        if (rewiredPlayer.GetButtonDown("Accept"))
        {
            ContinueToNextMenu();
        }
        else if (rewiredPlayer.GetButtonDown("Cancel"))
        {
            LoadPlayerSelectMenu();
        }
        else if (rewiredPlayer.GetButtonDown("Right"))
        {
            IncreaseBotsToJoin();
        }
        else if (rewiredPlayer.GetButtonDown("Left"))
        {
            DecreaseBotsToJoin();
        }
    }

    private void BotMenuStage1()
    {
        if (rewiredPlayer.GetButtonDown("Accept"))
        {
            FindNextBotToAssignToTeam(true);
        }
        else if (rewiredPlayer.GetButtonDown("Cancel"))
        {
            FindPreviousBotToAssignToTeam();
        }
        else if (rewiredPlayer.GetButtonDown("Right"))
        {
            IncreaseBotTeam();
        }
        else if (rewiredPlayer.GetButtonDown("Left"))
        {
            DecreaseBotTeam();
        }
    }

    private void ContinueToNextMenu()
    {
        // Check to see if there are any bots
        int totalNumberOfPlayersAndBots = 0;

        // Uses botsJoined rather than GameData.botsActive, because that is written only when
        // leaving forward.
        for (int i = 0; i < 4; i++)
        {
            if (GameData.playersActive[i] || botsJoined[i])
            {
                totalNumberOfPlayersAndBots++;
            }
        }

        // For example, one player and no bots gives 1, so Accept does nothing.
        if (totalNumberOfPlayersAndBots < 2)
        {
            // Not enough bots or players in the game so don't do anything
            return;
        }

        if (GameData.teamMode)
        {
            // Show the team menu
            botMenuStage = 1;
            botMenuStage0.SetActive(false);
            botMenuStage1.SetActive(true);
            ShowCharacterColorsAndTeams();
        }
        else
        {
            LoadLevelSelectMenu();
        }
    }

    public void IncreaseBotsToJoin()
    {
        if (numberOfBotsThatHaveJoined < numberOfBotsThatCanJoin)
        {
            numberOfBotsThatHaveJoined++;
            numberOfBotsJoined.text = numberOfBotsThatHaveJoined.ToString();

            // Find a bot available to join and switch it to joined
            int foundBotToJoin = 0;

            // A new bot takes the lowest free non-player slot and removal clears the highest
            // joined slot, so the joined bots always fill the lowest available slots.
            for (int i = 0; i < 4; i++)
            {
                if (!botsJoined[i] && !GameData.playersActive[i])
                {
                    foundBotToJoin = i;
                    botsJoined[i] = true;
                    break;
                }
            }

            // Assign a color
            for (int i = 0; i < (GameData.numberOfCharacterColors - 1); i++)
            {
                // Tries colour indices in order up to numberOfCharacterColors - 2 and stops at the
                // first one no other slot holds; if every one clashes, the last one tried stays.
                // For example, with slots holding colours 0 and 1, the new bot gets colour 2.
                GameData.characterColors[foundBotToJoin] = GameData.GetColor(i);

                if (!HasCharacterColorBeenChosen(foundBotToJoin))
                {
                    break;
                }
            }
        }
    }

    public void DecreaseBotsToJoin()
    {
        if (numberOfBotsThatHaveJoined > 0)
        {
            numberOfBotsThatHaveJoined--;
            numberOfBotsJoined.text = numberOfBotsThatHaveJoined.ToString();

            // Clears the highest-numbered joined slot; the count was already lowered above.
            for (int i = 3; i > -1; i--)
            {
                if (botsJoined[i])
                {
                    botsJoined[i] = false;
                    return;
                }
            }
        }
    }

    private void FindNextBotToAssignToTeam(bool updateGUIOfCurrentBot)
    {
        if (updateGUIOfCurrentBot)
        {
            // The bot just edited keeps its box but loses its arrows.
            UpdateCharacterSelectBox(assignBotNumberToTeam, true, false, false);
        }

        // Find the next bot that is joined
        for (int i = assignBotNumberToTeam + 1; i < 4; i++)
        {
            // The search starts after the current slot, so from -1 slot 0 is checked first; once
            // past the last joined bot, Accept moves on to the level select.
            if (botsJoined[i] && i != assignBotNumberToTeam)
            {
                UpdateCharacterSelectBox(i, true, false, true);

                whatBotToAssignToTeam.text = "ASSIGN BOT " + (i + 1).ToString() + " TO TEAM";
                assignBotNumberToTeam = i;

                return;
            }
        }

        // If no bot is found, then go to the next menu
        LoadLevelSelectMenu();
    }

    private void FindPreviousBotToAssignToTeam()
    {
        UpdateCharacterSelectBox(assignBotNumberToTeam, true, false, false);
        // Find the previous bot that is joined
        for (int i = assignBotNumberToTeam; i > -1; i--)
        {
            // The loop starts at the current slot and skips it, so the nearest joined bot below
            // gets the arrows. From the first bot, Cancel returns to stage 0 and the values in
            // botTeam are kept.
            if (botsJoined[i] && i != assignBotNumberToTeam)
            {
                UpdateCharacterSelectBox(i, true, false, true);

                whatBotToAssignToTeam.text = "ASSIGN BOT " + (i + 1).ToString() + " TO TEAM";
                assignBotNumberToTeam = i;

                return;
            }
        }

        // If no bot is found, then go to the previous menu
        botMenuStage = 0;
        botMenuStage1.SetActive(false);
        botMenuStage0.SetActive(true);
    }

    private void IncreaseBotTeam()
    {
        //Increment the team
        botTeam[assignBotNumberToTeam]++;

        // Check if bot team is out of bounds
        if (botTeam[assignBotNumberToTeam] > 3)
        {
            // Wraps 3 to 0 here and 0 to 3 below, so Right and Left cycle through four teams.
            botTeam[assignBotNumberToTeam] = 0;
        }

        UpdateBotTeamNameAndColor(assignBotNumberToTeam);
    }

    private void DecreaseBotTeam()
    {
        // decrease the team
        botTeam[assignBotNumberToTeam]--;

        // Check if bot team is out of bounds
        if (botTeam[assignBotNumberToTeam] < 0)
        {
            botTeam[assignBotNumberToTeam] = 3;
        }

        UpdateBotTeamNameAndColor(assignBotNumberToTeam);
    }

    private void UpdateBotTeamNameAndColor(int newBotNumber)
    {
        // Update Team Info
        characterSelectBoxes[newBotNumber].transform.FindChild("Information/Team_Color/Text_Team").GetComponent<Text>().text = GameData.GetColorName(botTeam[newBotNumber]) + " TEAM";
        characterSelectBoxes[newBotNumber].transform.FindChild("Information/Team_Color/Text_Team").GetComponent<Text>().color = GameData.GetColor(botTeam[newBotNumber]);
    }

    private void UpdatePlayerTeamNameAndColor(int newPlayerNumber)
    {
        // Update Team Info
        characterSelectBoxes[newPlayerNumber].transform.FindChild("Information/Team_Color/Text_Team").GetComponent<Text>().text = GameData.GetColorName(GameData.characterTeams[newPlayerNumber]) + " TEAM";
        characterSelectBoxes[newPlayerNumber].transform.FindChild("Information/Team_Color/Text_Team").GetComponent<Text>().color = GameData.GetColor(GameData.characterTeams[newPlayerNumber]);
    }

    //  Init Functions ---------------------------------------------------
    private void InitMenu()
    {
        if (!menuInit)
        {
            menuInit = true;

            numberOfBotsThatCanJoin = 0;
            botsJoined = new bool[4];
            botTeam = new int[4];

            // Initialize Rewired
            rewiredPlayer = ReInput.players.GetPlayer(0);
        }
    }

    private void UpdateInputControls(bool activate)
    {
        rewiredPlayer.controllers.maps.SetMapsEnabled(activate, "Menu");
    }

    private void ResetGUI()
    {
        botMenuStage1.SetActive(false);
        botMenuStage0.SetActive(true);
        numberOfBotsJoined.text = numberOfBotsThatHaveJoined.ToString();
    }

    private void ShowCharacterColorsAndTeams()
    {
        for (int i = 0; i < 4; i++)
        {
            if (GameData.playersActive[i])
            {
                // Players show their GameData team without arrows, bots show their botTeam value,
                // and empty slots have children 1 and 2 of their box hidden.
                UpdateCharacterSelectBox(i, true, true, false);
            }
            else if (botsJoined[i])
            {
                UpdateCharacterSelectBox(i, true, false, false);
            }
            else
            {
                UpdateCharacterSelectBox(i, false, false, false);
            }
        }

        // Starts before slot 0 with false, so no slot is redrawn as unselected first and a bot in
        // slot 0 is the first offered a team.
        assignBotNumberToTeam = -1;
        FindNextBotToAssignToTeam(false);
    }

    private void UpdateCharacterSelectBox(int characterNumber, bool isActive, bool isPlayer, bool showArrows)
    {
        if (isActive)
        {
            // Children 1 and 2 of each box are shown or hidden together; the box object itself
            // stays active.
            characterSelectBoxes[characterNumber].transform.GetChild(1).gameObject.SetActive(true);
            characterSelectBoxes[characterNumber].transform.GetChild(2).gameObject.SetActive(true);

            // Update Character Information
            if (isPlayer)
            {
                characterSelectBoxes[characterNumber].transform.FindChild("Character/Character_Number").GetComponent<Text>().text = "PLAYER " + (characterNumber + 1).ToString();
            }
            else
            {
                characterSelectBoxes[characterNumber].transform.FindChild("Character/Character_Number").GetComponent<Text>().text = "BOT " + (characterNumber + 1).ToString();
            }

            // The name is drawn in the slot's character colour, which IncreaseBotsToJoin sets for
            // bots.
            characterSelectBoxes[characterNumber].transform.FindChild("Character/Character_Number").GetComponent<Text>().color = GameData.characterColors[characterNumber];

            // Update Team Info
            if (isPlayer)
            {
                UpdatePlayerTeamNameAndColor(characterNumber);
            }
            else
            {
                UpdateBotTeamNameAndColor(characterNumber);
            }

            // Check if the arrows should be shown
            if (showArrows)
            {
                characterSelectBoxes[characterNumber].transform.FindChild("Information/Team_Color/Arrow_Left").gameObject.SetActive(true);
                characterSelectBoxes[characterNumber].transform.FindChild("Information/Team_Color/Arrow_Right").gameObject.SetActive(true);
            }
            else
            {
                characterSelectBoxes[characterNumber].transform.FindChild("Information/Team_Color/Arrow_Left").gameObject.SetActive(false);
                characterSelectBoxes[characterNumber].transform.FindChild("Information/Team_Color/Arrow_Right").gameObject.SetActive(false);
            }
        }
        else
        {
            characterSelectBoxes[characterNumber].transform.GetChild(1).gameObject.SetActive(false);
            characterSelectBoxes[characterNumber].transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    private bool HasCharacterColorBeenChosen(int botNumber)
    {
        for (int i = 0; i < 4; i++)
        {
            // Check each character to see if none of them are using the same color
            if (i != botNumber)
            {
                // Compares against all four slots, joined or not, except the bot itself.
                if (GameData.characterColors[i] == GameData.characterColors[botNumber])
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void LoadLevelSelectMenu()
    {
        // Settings are written before the input map is disabled and the menu is switched.
        ApplySettings();
        UpdateInputControls(false);
        MainMenuControl.current.GetComponent<MainMenuGUI>().LoadVersusModeLevelSelectMenu();
    }

    private void LoadPlayerSelectMenu()
    {
        UpdateInputControls(false);
        MainMenuControl.current.GetComponent<MainMenuGUI>().ExitVersusModeBotSelectMenu();
    }

    private void ApplySettings()
    {
        for (int i = 0; i < 4; i++)
        {
            // Slots without a joined bot get botsActive false, so bots removed in this menu are
            // cleared; characterTeams is left unchanged for those slots.
            if (botsJoined[i])
            {
                GameData.botsActive[i] = true;
                GameData.characterTeams[i] = botTeam[i];
            }
            else
            {
                GameData.botsActive[i] = false;
            }
        }
    }
}
