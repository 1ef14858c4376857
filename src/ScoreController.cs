/*
 * Keeps per-character and per-team scores, kills and deaths for a versus match, mirrors scores
 * into on-screen Text labels, and decides when the match ends. Awake publishes the instance
 * through the static current field. Start allocates four slots per array and shows the score
 * canvas only in versus mode, and ResetScore uses those arrays to zero the stats and choose which
 * labels appear. In score matches UpdateScore counts up toward the match limit, while in stock
 * matches UpdateStock counts lives down and ends the match once one character or team remains.
 * Both paths record a winner and call MatchOver, which stops the level and schedules the winner
 * camera and the game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour
{
    /* Fields --------------------------------*/
    public static ScoreController current;
    /// <summary>
    /// Each array has four slots indexed by character number or team number (0-3). characterScores
    /// and teamScores hold points in score matches and remaining lives in stock matches.
    /// </summary>
    [HideInInspector]
    public int[] characterScores, characterKills, characterDeaths, teamScores, teamKills, teamDeaths;

    // UI
    public GameObject scoreCanvas;
    /// <summary>
    /// Indexed like the score arrays. ResetScore colours all of them and shows only those in use,
    /// and UpdateGameOverVersusModeTeamStats later checks which team labels are active.
    /// </summary>
    public Text[] characterScoresGUI, teamScoresGUI;

    // Versus Mode Game Over GUI
    public Text versusModeWinnerText;
    /// <summary>
    /// Four stat rows each: child 0 holds the name, child 1 kills, child 2 deaths and child 3 kills
    /// minus deaths.
    /// </summary>
    public GameObject[] gameOverVersusModeCharacterStats, gameOverVersusModeTeamStats;

    // Camera
    private Transform winner;

    /* Initializaiton ---------------------------------------------------*/
    void Awake()
    {
        // Set in Awake so other components can reach it from their Start; OnDestroy clears it only
        // if it still points to this instance.
        current = this;
    }

    void Start()
    {
        // Allocated in Start, so every array is null until this runs, and ResetScore and the
        // update methods rely on it having run first.
        characterScores = new int[4];
        characterKills = new int[4];
        characterDeaths = new int[4];       
        teamScores = new int[4];
        teamKills = new int[4];
        teamDeaths = new int[4];

        // Any other game mode leaves the canvas in the state the scene gave it.
        switch (GameData.gameMode)
        {
            case GameData.GameMode.sandbox:
                scoreCanvas.SetActive(false);
                break;
            case GameData.GameMode.versus:
                scoreCanvas.SetActive(true);
                break;
        }
    }

    /* Score Functions ----------------------------------------------------*/
    public void ResetScore()
    {
        // Kills and deaths are cleared in every mode, for score and stock matches alike.
        ResetKillsDeaths();

        // Every slot is zeroed, in stock matches too, so a slot no fighter or team uses holds no
        // stock; each active fighter or team is set to the match limit below.
        for (int i = 0; i < characterScores.Length; i++)
        {
            characterScores[i] = 0;
            teamScores[i] = 0;
        }

        for (int i = 0; i < characterScores.Length; i++)
        {
            // Every label is recoloured and hidden on each reset, so a slot used in an earlier
            // match stays hidden unless it is active now. Character labels take the chosen
            // character colour and team labels take the colour of their team index.
            characterScoresGUI[i].color = GameData.characterColors[i];
            characterScoresGUI[i].gameObject.SetActive(false);
            teamScoresGUI[i].color = GameData.GetColor(i);
            teamScoresGUI[i].gameObject.SetActive(false);
        }

        if (GameData.gameMode == GameData.GameMode.versus)
        {            
            if (GameData.teamMode) // Team Mode
            {
                // Several characters can share a team, so the same team label may be shown and
                // written more than once. The stock value is assigned, not added: characters 0 and
                // 2 on team 1 with limit 3 both set teamScores[1] to 3, not 6.
                for (int i = 0; i < 4; i++)
                {
                    if (GameData.playersActive[i] || GameData.botsActive[i])
                    {
                        teamScoresGUI[GameData.characterTeams[i]].gameObject.SetActive(true);

                        if (GameData.versusModeMatchType == GameData.MatchType.stock)
                        {
                            teamScores[GameData.characterTeams[i]] = GameData.versusModeMatchLimit;
                        }

                        teamScoresGUI[GameData.characterTeams[i]].text = teamScores[GameData.characterTeams[i]].ToString();
                    }
                }
            }
            else // Single Player Mode
            {
                for (int i = 0; i < 4; i++)
                {
                    // A slot counts as in the match if a player or a bot occupies it.
                    if (GameData.playersActive[i] || GameData.botsActive[i])
                    {
                        characterScoresGUI[i].gameObject.SetActive(true);

                        if (GameData.versusModeMatchType == GameData.MatchType.stock)
                        {
                            characterScores[i] = GameData.versusModeMatchLimit;
                        }

                        characterScoresGUI[i].text = characterScores[i].ToString();
                    }
                }
            }
        }
    }

    private void ResetKillsDeaths()
    {
        for (int i = 0; i < 4; i++)
        {
            characterKills[i] = 0;
            characterDeaths[i] = 0;
            teamKills[i] = 0;
            teamDeaths[i] = 0;
        }
    }

    public void UpdateScore(int characterNumber, int newScoreAmount, int teamNumber, Transform character)
    {
        // Points count only while the level is running in a versus score match, so hits that
        // arrive after the match ends change nothing.
        if (LevelControl.current.levelOngoing && GameData.gameMode == GameData.GameMode.versus && GameData.versusModeMatchType == GameData.MatchType.score)
        {
            if (GameData.teamMode)
            {
                // The limit check uses >=, so a gain that overshoots still ends the match. For
                // example, with limit 10 and a team at 9, a gain of 2 gives 11 and a game over.
                teamScores[teamNumber] += newScoreAmount;
                teamScoresGUI[teamNumber].text = teamScores[teamNumber].ToString();

                if (teamScores[teamNumber] >= GameData.versusModeMatchLimit)
                {
                    // MatchOver clears levelOngoing, so any later call stops at the guard above.
                    GameOverVersusScoreMode(characterNumber, teamNumber, character);
                }
            }
            else
            {
                characterScores[characterNumber] += newScoreAmount;
                characterScoresGUI[characterNumber].text = characterScores[characterNumber].ToString();

                if (characterScores[characterNumber] >= GameData.versusModeMatchLimit)
                {
                    GameOverVersusScoreMode(characterNumber, teamNumber, character);
                }
            }
        }
    }

    public void UpdateStock(int characterNumber, int teamNumber)
    {
        // Lives are counted only during a running versus stock match.
        if (LevelControl.current.levelOngoing && GameData.gameMode == GameData.GameMode.versus && GameData.versusModeMatchType == GameData.MatchType.stock)
        {
            if (GameData.teamMode)
            {
                teamScores[teamNumber]--;

                // Clamped at zero, so further deaths of a team that is already out keep it at 0,
                // and the end-of-match check below runs again on each of them.
                if (teamScores[teamNumber] < 0)
                {
                    teamScores[teamNumber] = 0;
                }

                teamScoresGUI[teamNumber].text = teamScores[teamNumber].ToString();

                if (teamScores[teamNumber] == 0)
                {
                    // teamToCheck marks the teams already counted, so each team adds at most one
                    // to teamsLeft.
                    int teamsLeft = 0, lastTeamNumber = 0;
                    bool[] teamToCheck = { false, false, false, false };
                    System.Array.Clear(teamToCheck, 0, teamToCheck.Length);

                    // Find out how many characters are left for each team
                    for (int i = 0; i < 4; i++)
                    {
                        // The first pass counts teams with lives left; finding two means the match
                        // goes on.
                        if (teamScores[i] > 0 && !teamToCheck[i])
                        {
                            teamToCheck[i] = true;
                            teamsLeft++;
                            lastTeamNumber = i;

                            // If we found more than one team, exit the method as the game is not over
                            if (teamsLeft == 2)
                            {
                                return;
                            }
                        }
                    }

                    // As the teams are not needed in the scoreboard, find out if there is more than one team left or just one
                    // (this is useful when each character must be on their own team)
                    for (int i = 0; i < LevelControl.current.characters.Length; i++)
                    {
                        // The second pass also counts teams that still have a character object in
                        // the level, whatever their lives, using the teamNumber of a Player- or
                        // Bot-tagged object. For example, if team 0 has 2 lives and team 2 has 0
                        // but its character still exists, teamsLeft reaches 2 and the method
                        // returns.
                        if (LevelControl.current.characters[i])
                        {                            
                            if (LevelControl.current.characters[i].CompareTag("Player"))
                            {
                                if (!teamToCheck[LevelControl.current.characters[i].GetComponent<PlayerController>().teamNumber])
                                {
                                    teamToCheck[LevelControl.current.characters[i].GetComponent<PlayerController>().teamNumber] = true;
                                    teamsLeft++;
                                    lastTeamNumber = LevelControl.current.characters[i].GetComponent<PlayerController>().teamNumber;
                                }                                
                            } else if (LevelControl.current.characters[i].CompareTag("Bot"))
                            {
                                if (!teamToCheck[LevelControl.current.characters[i].GetComponent<BotController>().teamNumber])
                                {
                                    teamToCheck[LevelControl.current.characters[i].GetComponent<BotController>().teamNumber] = true;
                                    teamsLeft++;
                                    lastTeamNumber = LevelControl.current.characters[i].GetComponent<BotController>().teamNumber;
                                }
                            }
                        }

                        // If we found more than one team, exit the method as the game is not over
                        if (teamsLeft == 2)
                        {
                            return;
                        }
                    }

                    // If there is only one team left, the game is over; otherwise, do nothing (i.e. return)
                    if (teamsLeft == 1)
                    {
                        // lastTeamNumber is the single team found by either pass, and it becomes
                        // the winner.
                        GameOverVersusStockMode(lastTeamNumber);
                    } else
                    {
                        Debug.LogError("This code should not be reached");
                    }
                }
            } else
            {
                // Single mode counts the character's lives down without a clamp.
                characterScores[characterNumber]--;
                characterScoresGUI[characterNumber].text = characterScores[characterNumber].ToString();

                if (characterScores[characterNumber] == 0)
                {
                    int charactersLeft = 0, lastCharacterNumber = 0;

                    // Stops as soon as a second character with lives is seen; if exactly one
                    // remains, its index wins. For example, lives of {0,2,0,0} after a death leave
                    // one character, so index 1 wins.
                    for (int i = 0; i < characterScores.Length; i++)
                    {
                        if (characterScores[i] > 0)
                        {
                            charactersLeft++;
                            lastCharacterNumber = i;
                        }

                        if (charactersLeft == 2)
                        {
                            return;
                        }
                    }

                    if (charactersLeft == 1)
                    {
                        GameOverVersusStockMode(lastCharacterNumber);
                    } else if (charactersLeft == 0)
                    {
                        Debug.LogError("This code should not be reached");
                    }
                }
            }
        }
    }

    public void UpdateKills(int characterNumber, int teamNumber, int addKillAmount)
    {
        // Kills and deaths are added without the levelOngoing or mode guard and appear only on the
        // game-over stats rows.
        characterKills[characterNumber] += addKillAmount;
        teamKills[teamNumber] += addKillAmount;
    }

    public void UpdateDeaths(int characterNumber, int teamNumber)
    {
        characterDeaths[characterNumber]++;
        teamDeaths[teamNumber]++;
    }

    /* Game Over Functions ---------------------------------------------*/
    private void GameOverVersusScoreMode(int characterNumberWinner, int teamNumberWinner, Transform newWinner)
    {        
        if (GameData.teamMode)
        {
            // In team mode the team gets the win text, and the camera target is the character that
            // scored the winning point.
            versusModeWinnerText.text = GameData.GetColorName(teamNumberWinner) + " TEAM IS THE WINNER";
        } else
        {
            // A slot active for a player is named as a player, otherwise as a bot; the displayed
            // number is the index plus one.
            if (GameData.playersActive[characterNumberWinner])
            {
                versusModeWinnerText.text = "PLAYER " + (characterNumberWinner + 1).ToString() + " IS THE WINNER";
            } else if (GameData.botsActive[characterNumberWinner])
            {
                versusModeWinnerText.text = "BOT " + (characterNumberWinner + 1).ToString() + " IS THE WINNER";
            } else
            {
                Debug.LogError("This code should not be reached, except during DEBUG");
            }
        }

        // Kept for UpdateCameraToShowWinner, which runs after a delay.
        winner = newWinner;

        MatchOver();
    }

    private void GameOverVersusStockMode(int characterTeamNumberWinner)
    {
        if (GameData.teamMode)
        {
            versusModeWinnerText.text = GameData.GetColorName(characterTeamNumberWinner) + " TEAM IS THE WINNER";

            // Takes the first existing character on the winning team as the camera target; if none
            // is found, winner keeps the value it already had.
            for (int i = 0; i < LevelControl.current.characters.Length; i++)
            {
                if (LevelControl.current.characters[i])
                {                    
                    if (LevelControl.current.characters[i].GetComponent<PlayerController>() && LevelControl.current.characters[i].GetComponent<PlayerController>().teamNumber == characterTeamNumberWinner)
                    {
                        winner = LevelControl.current.characters[i].transform;
                        break;
                    } else if (LevelControl.current.characters[i].GetComponent<BotController>() && LevelControl.current.characters[i].GetComponent<BotController>().teamNumber == characterTeamNumberWinner)
                    {
                        winner = LevelControl.current.characters[i].transform;
                        break;
                    }
                }
            }
        } else // Single player mode
        {
            if (GameData.playersActive[characterTeamNumberWinner])
            {
                versusModeWinnerText.text = "PLAYER " + (characterTeamNumberWinner + 1).ToString() + " IS THE WINNER";
            }
            else if (GameData.botsActive[characterTeamNumberWinner])
            {
                versusModeWinnerText.text = "BOT " + (characterTeamNumberWinner + 1).ToString() + " IS THE WINNER";
            }
            else
            {
                Debug.LogError("This code should not be reached, except during DEBUG");
            }

            // With no break, the last matching object in characters becomes the target. The
            // winning index is compared with both playerNumber and botNumber.
            for (int i = 0; i < LevelControl.current.characters.Length; i++)
            {
                if (LevelControl.current.characters[i])
                {
                    if (LevelControl.current.characters[i].GetComponent<PlayerController>() && LevelControl.current.characters[i].GetComponent<PlayerController>().playerNumber == characterTeamNumberWinner)
                    {
                        winner = LevelControl.current.characters[i].transform;
                    }
                    else if (LevelControl.current.characters[i].GetComponent<BotController>() && LevelControl.current.characters[i].GetComponent<BotController>().botNumber == characterTeamNumberWinner)
                    {
                        winner = LevelControl.current.characters[i].transform;
                    }
                }
            }
        }

        MatchOver();
    }

    private void UpdateCameraToShowWinner()
    {
        // Cancels any further pending calls of itself so the camera switches only once.
        CancelInvoke("UpdateCameraToShowWinner");

        // Without a winner Transform the camera is left unchanged.
        if (winner)
        {
            CameraController.current.DeactivateDynamicCamera();
            CameraController.current.UpdateCameraType(GameData.CameraType.levelWinner, winner);
        }
    }

    // Update Stats

    public void UpdateGameOverVersusModeCharacterStats()
    {
        // Rows for unused slots are hidden, and a player takes precedence over a bot in the same
        // slot.
        for (int i = 0; i < 4; i++)
        {
            if (GameData.playersActive[i])
            {
                UpdateCharacterStatTextVersusMode(i, true);
            }
            else
            if (GameData.botsActive[i])
            {
                UpdateCharacterStatTextVersusMode(i, false);
            } else
            {
                gameOverVersusModeCharacterStats[i].SetActive(false);
            }
        }        
    }

    // Update Stats
    public void UpdateGameOverVersusModeTeamStats()
    {
        for (int i = 0; i < 4; i++)
        {            
            // Team rows appear only in team mode and only for teams whose score label ResetScore
            // activated, so this reads the labels' active state as it is when called.
            if (GameData.teamMode && teamScoresGUI[i].gameObject.activeInHierarchy)
            {
                UpdateTeamStatTextVersusMode(i);
            } else
            {
                gameOverVersusModeTeamStats[i].SetActive(false);
            }
        }        
    }

    private void UpdateCharacterStatTextVersusMode(int characterNumber, bool isPlayer)
    {
        gameOverVersusModeCharacterStats[characterNumber].SetActive(true);

        if (isPlayer)
        {
            gameOverVersusModeCharacterStats[characterNumber].transform.GetChild(0).GetComponent<Text>().text = "PLAYER " + (characterNumber + 1).ToString();
        } else
        {
            gameOverVersusModeCharacterStats[characterNumber].transform.GetChild(0).GetComponent<Text>().text = "BOT " + (characterNumber + 1).ToString();
        }

        gameOverVersusModeCharacterStats[characterNumber].transform.GetChild(1).GetComponent<Text>().text = characterKills[characterNumber].ToString();
        gameOverVersusModeCharacterStats[characterNumber].transform.GetChild(2).GetComponent<Text>().text = characterDeaths[characterNumber].ToString();     
        // For example, 5 kills and 7 deaths show as -2.
        gameOverVersusModeCharacterStats[characterNumber].transform.GetChild(3).GetComponent<Text>().text = (characterKills[characterNumber] - characterDeaths[characterNumber]).ToString();

        // In team mode the character rows keep their existing text colour.
        if (!GameData.teamMode)
        {
            for (int i = 0; i < 4; i++)
            {
                gameOverVersusModeCharacterStats[characterNumber].transform.GetChild(i).GetComponent<Text>().color = GameData.characterColors[characterNumber];
            }
        }
    }

    private void UpdateTeamStatTextVersusMode(int teamNumber)
    {
        gameOverVersusModeTeamStats[teamNumber].SetActive(true);

        gameOverVersusModeTeamStats[teamNumber].transform.GetChild(0).GetComponent<Text>().text = GameData.GetColorName(teamNumber) + " TEAM";
        gameOverVersusModeTeamStats[teamNumber].transform.GetChild(1).GetComponent<Text>().text = teamKills[teamNumber].ToString();
        gameOverVersusModeTeamStats[teamNumber].transform.GetChild(2).GetComponent<Text>().text = teamDeaths[teamNumber].ToString();
        gameOverVersusModeTeamStats[teamNumber].transform.GetChild(3).GetComponent<Text>().text = (teamKills[teamNumber] - teamDeaths[teamNumber]).ToString();

        for (int i = 0; i < 4; i++)
        {
            gameOverVersusModeTeamStats[teamNumber].transform.GetChild(i).GetComponent<Text>().color = GameData.GetColor(teamNumber);
        }
    }

    private void MatchOver()
    {
        // Clearing levelOngoing right after scheduling the camera makes UpdateScore and
        // UpdateStock ignore all further calls. LevelControl then runs its own GameOverVersusMode
        // after the longer delay.
        Invoke("UpdateCameraToShowWinner", 0.55f);

        LevelControl.current.levelOngoing = false;
        LevelControl.current.Invoke("GameOverVersusMode", 3.5f);
    }

    private void OnDestroy()
    {
        // Only the instance that owns the static clears it, so a newer instance set in its Awake
        // is not wiped.
        if (current == this)
        {
            current = null;
        }
    }
}
