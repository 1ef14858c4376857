/*
 * Runs one level scene as a singleton. Awake and Start reset the menus, time scale, input maps,
 * spawn points and music, then start the level intro. StartLevel begins a round by spawning
 * players or bots for the chosen game mode into a four-slot character array, which the spawn,
 * respawn and removal methods all share. The levelOngoing flag gates every spawn and screen
 * effect. Pausing, hit slow-motion and the death screen all drive Time.timeScale and pauseAllowed.
 * Several methods cancel pending Invoke calls by their own name, so those names must match the
 * strings used to schedule them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class LevelControl : MonoBehaviour
{
    // Current Level Control
    public static LevelControl current;

    public LevelIntro levelIntro;
    [HideInInspector]
    public bool levelOngoing;
    [HideInInspector]
    public bool pauseAllowed;
    [HideInInspector]
    public bool screenshotMode;
    public AudioMixerSnapshot masterSilentAudioSnapshot;
    /// <summary>
    /// Indexed by GameData.musicVolume, and the sfx array by GameData.sfxVolume, so each array
    /// needs an entry for every value those settings can hold; sfx index 0 is also used by
    /// FadeMusicOut.
    /// </summary>
    public AudioMixerSnapshot[] musicAudioSnapshots;
    public AudioMixerSnapshot[] sfxAudioSnapshots;
    /// <summary>
    /// Index 0 is the default track and 1 to 4 map to specific levels in Start, so at least five
    /// clips are needed.
    /// </summary>
    public AudioClip[] levelMusic;
    public GameObject scoreGUI;
    public GameObject pauseMenu;
    public GameObject optionsMenu;
    public GameObject gameplaySettingsMenu;
    public GameObject audioLanguageSettingsMenu;
    public GameObject gameOverVersusMode;
    public GameObject levelChangeVersusMode;
    public GameObject deathEffectScreen;
    public Text pauseMenuTitle;
    public GameObject[] pauseMenuCharacterStats;
    public GameObject[] pauseMenuTeamStats;
    public LayerMask layerMaskMovement;
    /// <summary>
    /// GetSpawnPosition treats a spawn point as occupied when any collider on these layers lies
    /// within 4 units of it.
    /// </summary>
    public LayerMask layerMaskAim;
    public LayerMask layerMaskSolid;
    public LayerMask layerMaskWeapon;
    [HideInInspector]
    public GameObject[] characters;
    [HideInInspector]
    public int charactersAlive;
    private List<Transform> spawnPositions;
    /// <summary>
    /// Index of the last spawn point handed out; it is skipped on the next random pick so two
    /// spawns in a row don't share a point.
    /// </summary>
    private int lastSpawnPosition;
    private AudioSource audioComp;
    /// <summary>
    /// Rewired player whose Pause button Update polls. PauseLevel switches it to the pausing
    /// player, and it stays on that player afterwards.
    /// </summary>
    private Player rewiredPlayer;

    private void Awake()
    {
        // Set the LevelControl singleton to THIS.
        current = this;

        // Initiate level HUD.
        scoreGUI.SetActive(false);
        pauseMenu.SetActive(false);
        optionsMenu.SetActive(false);
        gameplaySettingsMenu.SetActive(false);
        audioLanguageSettingsMenu.SetActive(false);
        gameOverVersusMode.SetActive(false);
        levelChangeVersusMode.SetActive(false);
        deathEffectScreen.SetActive(false);

        // Activate only the score GUI for now + buffer time for loading.
        scoreGUI.SetActive(true);

        // Deactivate death effect screen - Note: The method must be called first to enable the death effect screen, so that all components are active,
        // then after a delayed invoke call the deactivate death effect screen method.
        ActivateDeathEffectScreen(Vector3.zero, null, null);
        Invoke("DeactivateDeathEffectScreen", 0.01f);

        // Time scale (reset to normal)
        Time.timeScale = 1f;

        // Enable screenshot controls
        EnableScreenshotControls();

        // Disable cursor for mouse platform
        if (GameData.mousePlatform)
        {
            Cursor.visible = false;
        }
    }

    private void Start()
    {
        // Setup characters array and counter
        charactersAlive = 0;
        characters = new GameObject[4];

        // Flags
        levelOngoing = false;
        pauseAllowed = false;
        screenshotMode = false;

        // Create and initiate set of spawn positions.
        spawnPositions = new List<Transform>();

        // Setup rewiredPlayer and enable the gameplay controls for the first player.
        rewiredPlayer = ReInput.players.GetPlayer(0);
        // Only player 0's Gameplay map is enabled here.
        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Gameplay");

        // Audio Source Component for level ambience/music
        audioComp = GetComponent<AudioSource>();

        // INITIATING THINGS
        // Reset spawn position set to have an empty spawn set, then add each tagged spawn position to the set.
        spawnPositions.Clear();
        // FindGameObjectsWithTag returns only active objects in no defined order, so indexes 0 and
        // 1 used by sandbox mode are whichever points come first.
        foreach (GameObject spawnPosition in GameObject.FindGameObjectsWithTag("SpawnPosition"))
        {
            spawnPositions.Add(spawnPosition.transform);
        }

        // Select level music and start playing it.
        switch (GameData.level)
        {
            case GameData.Levels.abandonedPier:
                GetComponent<AudioSource>().clip = levelMusic[1];
                break;
            case GameData.Levels.constructionSite:
                GetComponent<AudioSource>().clip = levelMusic[2];
                break;
            case GameData.Levels.mountaintop:
                GetComponent<AudioSource>().clip = levelMusic[3];
                break;
            case GameData.Levels.subwayStation:
                GetComponent<AudioSource>().clip = levelMusic[4];
                break;
            default:
                GetComponent<AudioSource>().clip = levelMusic[0];
                break;
        }
        GetComponent<AudioSource>().Play();
        
        // Level Intro.
        FadeControl.current.Transparent();
        // The intro starts only after the fade overlay is made transparent.
        levelIntro.InitializeLevelIntro();
    }

    private void Update()
    {
        // Hides the cursor again once play is running and unpaused, in case a menu left it
        // visible; while paused, timeScale is 0 and pauseAllowed is false, so the cursor stays
        // shown.
        if (GameData.mousePlatform && Cursor.visible && pauseAllowed && Time.timeScale > 0)
        {
            Cursor.visible = false;
        }

        // Because pauseAllowed is false while paused or during slow-motion effects, this press can
        // only pause, never unpause.
        if (rewiredPlayer.GetButtonDown("Pause") && pauseAllowed)
        {
            current.UpdatePause(rewiredPlayer.id);
        }
    }

    /// <summary>
    /// CancelInvoke drops any other pending StartLevel call so a round starts once. Game modes
    /// other than sandbox and versus spawn nothing.
    /// </summary>
    private void StartLevel()
    {
        CancelInvoke("StartLevel");

        levelOngoing = true;
        pauseAllowed = true;
        screenshotMode = false;
        lastSpawnPosition = 0;
        charactersAlive = 0;
        // Clearing matters because AddToCharacterList fills the first null slot; stale entries
        // from the last round would leave no room for new characters.
        System.Array.Clear(characters, 0, characters.Length);

        switch (GameData.gameMode)
        {
            case (GameData.GameMode.sandbox):
                SandboxGameModeInit();
                break;
            case (GameData.GameMode.versus):
                VersusGameModeInit();
                break;
        }
    }

    /// <summary>
    /// Places players 1 and 2 at the first two spawn points found, so the scene needs at least two
    /// tagged points.
    /// </summary>
    private void SandboxGameModeInit()
    {
        GameData.gameMode = GameData.GameMode.versus;

        SpawnPlayer1(spawnPositions[0]);
        SpawnPlayer2(spawnPositions[1]);
    }

    private void VersusGameModeInit()
    {
        // For each slot a human player takes precedence over a bot, and a slot with neither stays
        // empty. The slot index also selects the team and colour from GameData.
        if (GameData.playersActive[0])
        {
            SpawnPlayer1(null);
        }
        else if (GameData.botsActive[0])
        {
            SpawnBot1(null);
        }

        if (GameData.playersActive[1])
        {
            SpawnPlayer2(null);
        }
        else if (GameData.botsActive[1])
        {
            SpawnBot2(null);
        }

        if (GameData.playersActive[2])
        {
            SpawnPlayer3(null);
        }
        else if (GameData.botsActive[2])
        {
            SpawnBot3(null);
        }

        if (GameData.playersActive[3])
        {
            SpawnPlayer4(null);
        }
        else if (GameData.botsActive[3])
        {
            SpawnBot4(null);
        }
    }

    /// <summary>
    /// Shared by every SpawnPlayerN. It takes the pooled player for that number and moves it before
    /// SetActive, so it activates at the spawn point. It then resets the player's number, team and
    /// colour and records it in the character slots. spawnPosition must not be null here; the
    /// wrappers resolve null first.
    /// </summary>
    private void SpawnPlayer(Transform spawnPosition, int newPlayerNumber, int newTeamNumber, Color newPlayerColor)
    {
        if (levelOngoing)
        {
            GameObject newPlayer = ObjectPooler.current.GetPlayer(newPlayerNumber);
            newPlayer.transform.position = spawnPosition.position;
            newPlayer.transform.rotation = spawnPosition.rotation;
            newPlayer.SetActive(true);
            newPlayer.GetComponent<PlayerController>().ResetPlayer(newPlayerNumber, newTeamNumber, newPlayerColor);
            AddToCharacterList(newPlayer);
        }
    }

    /// <summary>
    /// A null spawn position means pick one with GetSpawnPosition; a given one is used as is. The
    /// other three wrappers differ only in the slot number 0 to 3 they pass.
    /// </summary>
    public void SpawnPlayer1(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnPlayer(assignedPosition, 0, GameData.characterTeams[0], GameData.characterColors[0]);
        }
    }

    public void SpawnPlayer2(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnPlayer(assignedPosition, 1, GameData.characterTeams[1], GameData.characterColors[1]);
        }
    }

    public void SpawnPlayer3(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnPlayer(assignedPosition, 2, GameData.characterTeams[2], GameData.characterColors[2]);
        }
    }

    public void SpawnPlayer4(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnPlayer(assignedPosition, 3, GameData.characterTeams[3], GameData.characterColors[3]);
        }
    }

    /// <summary>
    /// Same steps as SpawnPlayer, but with the pooled bot for that number, which is always reset as
    /// GameData.BotType.normal.
    /// </summary>
    private void SpawnBot(Transform spawnPosition, int newBotNumber, int newTeamNumber, Color newBotColor)
    {
        if (levelOngoing)
        {
            GameObject newBot = ObjectPooler.current.GetBot(newBotNumber);
            newBot.transform.position = spawnPosition.position;
            newBot.transform.rotation = spawnPosition.rotation;
            newBot.SetActive(true);
            newBot.GetComponent<BotController>().ResetBot(newBotNumber, newTeamNumber, newBotColor, GameData.BotType.normal);
            AddToCharacterList(newBot);
        }
    }

    /// <summary>
    /// Bot wrappers read team and colour from the same characterTeams and characterColors slots as
    /// the player wrappers, so player N and bot N share a slot.
    /// </summary>
    public void SpawnBot1(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnBot(assignedPosition, 0, GameData.characterTeams[0], GameData.characterColors[0]);
        }
    }

    public void SpawnBot2(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnBot(assignedPosition, 1, GameData.characterTeams[1], GameData.characterColors[1]);
        }
    }

    public void SpawnBot3(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnBot(assignedPosition, 2, GameData.characterTeams[2], GameData.characterColors[2]);
        }
    }

    public void SpawnBot4(Transform assignedSpawnPosition)
    {
        if (levelOngoing)
        {
            Transform assignedPosition = assignedSpawnPosition;
            if (assignedSpawnPosition == null)
            {
                assignedPosition = GetSpawnPosition();
            }
            SpawnBot(assignedPosition, 3, GameData.characterTeams[3], GameData.characterColors[3]);
        }
    }

    /// <summary>
    /// Picks a random spawn index, rejecting the last used one and any point with a layerMaskAim
    /// collider within 4 units, for up to 100 tries. If no roll passes, it returns the point from
    /// the last roll, even if occupied or repeated. Example: with one spawn point and
    /// lastSpawnPosition 0, every roll is 0 and rejected, so point 0 is returned after 100 tries.
    /// spawnPositions needs at least one entry.
    /// </summary>
    private Transform GetSpawnPosition()
    {
        Transform newSpawnPosition = null;
        int tries = 0;
        int newSpawnPositionNumber = 0;

        while (newSpawnPosition == null && tries < 100)
        {
            tries++;
            newSpawnPositionNumber = Random.Range(0, spawnPositions.Count);
            if (newSpawnPositionNumber != lastSpawnPosition && Physics.OverlapSphere(spawnPositions[newSpawnPositionNumber].transform.position, 4f, current.layerMaskAim).Length == 0)
            {
                newSpawnPosition = spawnPositions[newSpawnPositionNumber];
                // Updated only on an accepted pick; the fallback below leaves lastSpawnPosition
                // unchanged.
                lastSpawnPosition = newSpawnPositionNumber;
            }
        }
        if (newSpawnPosition == null)
        {
            newSpawnPosition = spawnPositions[newSpawnPositionNumber];
        }

        return newSpawnPosition;
    }

    /// <summary>
    /// When pauseAllowed is true the level is running, so this pauses; when it is false the level
    /// is paused, so this unpauses. Both are ignored outside a round or in screenshot mode.
    /// </summary>
    public void UpdatePause(int playerPaused)
    {
        if (levelOngoing && !screenshotMode)
        {
            if (pauseAllowed)
            {
                PauseLevel(playerPaused);
            }
            else
            {
                UnpauseLevel();
            }
        }
    }

    public void PauseLevel(int playerPaused)
    {
        // Set cursor to visible, for the mouse platform only.
        if (GameData.mousePlatform)
        {
            Cursor.visible = true;
        }

        // Runs before pauseAllowed and timeScale are set, because its resets set pauseAllowed true
        // and timeScale 1 and would otherwise undo the pause.
        StopAllEffects();

        pauseAllowed = false;
        Time.timeScale = 0f;

        // Fills one character row and one team row per slot 0 to 3. Character rows for empty slots
        // are hidden, and so are team rows outside team mode or for teams whose score GUI is
        // inactive.
        for (int i = 0; i < 4; i++)
        {
            if (GameData.playersActive[i])
            {
                UpdatePauseMenuCharacterStat(i, true);
            }
            else if (GameData.botsActive[i])
            {
                UpdatePauseMenuCharacterStat(i, false);
            }
            else
            {
                pauseMenuCharacterStats[i].SetActive(false);
            }

            if (GameData.teamMode && ScoreController.current.teamScoresGUI[i].gameObject.activeInHierarchy)
            {
                UpdatePauseMenuTeamStat(i);
            }
            else
            {
                pauseMenuTeamStats[i].SetActive(false);
            }
        }

        // Gives UI control only to the player who paused. rewiredPlayer now points at them, so
        // DeactivateUIControls later disables that same player's UI map.
        ActivateUIControls(playerPaused);
        StopControllersVibrating();

        pauseMenu.SetActive(true);
        // Example: playerPaused 1 gives "PLAYER 2 PAUSE".
        pauseMenuTitle.text = "PLAYER " + (playerPaused + 1).ToString() + " PAUSE";
    }

    public void UnpauseLevel()
    {
        // Set cursor visible to false, for the mouse platform only.
        if (GameData.mousePlatform)
        {
            Cursor.visible = false;
        }

        pauseAllowed = true;
        Time.timeScale = 1f;
        // Reapplies the volume snapshots over 0.1 seconds, picking up any change to
        // GameData.musicVolume or sfxVolume made while paused.
        UpdateAudioVolume();
        pauseMenu.SetActive(false);
        DeactivateUIControls();
        // ResetInputAxes clears Unity input for this frame, so the press that closed the menu
        // doesn't reach gameplay.
        Input.ResetInputAxes();
    }

    public void GameOverVersusMode()
    {
        // Cancels every pending Invoke on this component, including scheduled respawns and effect
        // resets.
        CancelInvoke();

        StopAllEffects();
        CameraController.current.StopAllEffects();

        if (GameData.mousePlatform)
        {
            Cursor.visible = true;
        }
        // With timeScale 0, scaled-time Invoke calls don't fire, so nothing scheduled runs behind
        // the game over screen.
        Time.timeScale = 0f;

        // Switches to player 0 for the game over menu, whoever paused last.
        rewiredPlayer = ReInput.players.GetPlayer(0);
        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "UI");

        StopControllersVibrating();

        gameOverVersusMode.SetActive(true);
        gameOverVersusMode.GetComponent<GameOverMenuEventSystemDelay>().DelayEventSystem(1f);

        ScoreController.current.UpdateGameOverVersusModeCharacterStats();
        ScoreController.current.UpdateGameOverVersusModeTeamStats();
    }

    public void RestartLevel()
    {
        CancelInvoke();

        StopAllEffects();

        // Drop all weapons to get them out of the way initially...
        foreach (GameObject meleeWeapon in GameObject.FindGameObjectsWithTag("MeleeWeapon"))
        {
            meleeWeapon.GetComponent<MeleeWeaponController>().DropWeapon(Vector3.zero);
        }
        foreach (GameObject rangedWeapon in GameObject.FindGameObjectsWithTag("RangedWeapon"))
        {
            rangedWeapon.GetComponent<RangedWeaponController>().DropWeapon(Vector3.zero);
        }

        // Deactivate all pooled objects.
        ObjectPooler.current.DeactivateAllPooledObjects();

        // Set cursor visible to false, for the mouse platform only, then deactivate any menus and player rewiredPlayer controls.
        if (GameData.mousePlatform)
        {
            Cursor.visible = false;
        }
        pauseMenu.SetActive(false);
        gameOverVersusMode.SetActive(false);
        // Disables the UI and Gameplay maps for all four players, the screenshot map and all
        // vibration.
        DeactivatePlayerControls();

        // Flags
        levelOngoing = false;
        pauseAllowed = false;
        screenshotMode = false;

        // Time scale
        Time.timeScale = 1f;

        // Audio
        FadeMusicOut();

        // Start level intro again.
        levelIntro.InitializeLevelIntro();
    }

    public void ExitLevel()
    {
        // Set cursor visible to false, for the mouse platform only.
        if (GameData.mousePlatform)
        {
            Cursor.visible = false;
        }

        // Time scale is restored first because Invoke runs on scaled time, and the LoadMainMenu
        // call below would never fire when exiting from the pause menu at timeScale 0.
        Time.timeScale = 1f;
        levelOngoing = false;
        pauseAllowed = false;
        screenshotMode = false;

        // Deactivate player controls.
        pauseMenu.SetActive(false);
        DeactivatePlayerControls();

        // Event System might be null; if it is not, deactivate it - Note: it causes a bug (with the restart game and return to main menu), if this is not included.
        if (EventSystem.current != null)
        {
            EventSystem.current.gameObject.SetActive(false);
        }

        FadeControl.current.FadeOut();
        FadeMusicOut();
        // Waits 2 seconds of game time after starting the screen and music fades before loading
        // the Main scene.
        Invoke("LoadMainMenu", 2f);
    }

    /// <summary>
    /// Each Load method hides the current panel and shows the next one, and the matching Exit
    /// method reverses it, returning to the panel it came from.
    /// </summary>
    public void LoadOptionsMenu()
    {
        pauseMenu.SetActive(false);
        optionsMenu.SetActive(true);
    }

    public void ExitOptionsMenu()
    {
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(true);
    }

    public void LoadGameplaySettingsMenu()
    {
        optionsMenu.SetActive(false);
        gameplaySettingsMenu.SetActive(true);
    }

    public void ExitGameplaySettingsMenu()
    {
        gameplaySettingsMenu.SetActive(false);
        optionsMenu.SetActive(true);
    }

    public void LoadAudioLanguageSettingsMenu()
    {
        optionsMenu.SetActive(false);
        audioLanguageSettingsMenu.SetActive(true);
    }

    public void ExitAudioLanguageSettingsMenu()
    {
        audioLanguageSettingsMenu.SetActive(false);
        optionsMenu.SetActive(true);
    }

    /// <summary>
    /// Same pattern for the versus game over panel and its level change panel.
    /// </summary>
    public void LoadVersusModeLevelChangeMenu()
    {
        gameOverVersusMode.SetActive(false);
        levelChangeVersusMode.SetActive(true);
    }

    public void ExitVersusModeLevelChangeMenu()
    {
        levelChangeVersusMode.SetActive(false);
        gameOverVersusMode.SetActive(true);
    }

    /// <summary>
    /// Fills a character row: child 0 holds the name ("PLAYER" or "BOT" plus slot number + 1),
    /// child 1 kills, child 2 deaths, child 3 kills minus deaths. For example, 5 kills and 7 deaths
    /// show -2. The row needs its first four Text children in that order.
    /// </summary>
    private void UpdatePauseMenuCharacterStat(int characterNumber, bool isPlayer)
    {
        pauseMenuCharacterStats[characterNumber].SetActive(true);
        if (isPlayer)
        {
            pauseMenuCharacterStats[characterNumber].transform.GetChild(0).GetComponent<Text>().text = "PLAYER " + (characterNumber + 1).ToString();
        }
        else
        {
            pauseMenuCharacterStats[characterNumber].transform.GetChild(0).GetComponent<Text>().text = "BOT " + (characterNumber + 1).ToString();
        }
        pauseMenuCharacterStats[characterNumber].transform.GetChild(1).GetComponent<Text>().text = ScoreController.current.characterKills[characterNumber].ToString();
        pauseMenuCharacterStats[characterNumber].transform.GetChild(2).GetComponent<Text>().text = ScoreController.current.characterDeaths[characterNumber].ToString();
        pauseMenuCharacterStats[characterNumber].transform.GetChild(3).GetComponent<Text>().text = (ScoreController.current.characterKills[characterNumber] - ScoreController.current.characterDeaths[characterNumber]).ToString();

        // This for loop only takes effect when deathmatch mode is active, because in team mode we are setting the team scores to the team colour instead.
        if (!GameData.teamMode)
        {
            for (int i = 0; i < 4; i++)
            {
                pauseMenuCharacterStats[characterNumber].transform.GetChild(i).GetComponent<Text>().color = GameData.characterColors[characterNumber];    
            }
        }
    }

    /// <summary>
    /// Team row with the same layout as a character row, titled with the team colour name; all four
    /// texts always take the team colour. teamNumber indexes both the team score arrays and the
    /// colour lookup.
    /// </summary>
    private void UpdatePauseMenuTeamStat(int teamNumber)
    {
        pauseMenuTeamStats[teamNumber].SetActive(true);
        pauseMenuTeamStats[teamNumber].transform.GetChild(0).GetComponent<Text>().text = GameData.GetColorName(teamNumber) + " TEAM";
        pauseMenuTeamStats[teamNumber].transform.GetChild(1).GetComponent<Text>().text = ScoreController.current.teamKills[teamNumber].ToString();
        pauseMenuTeamStats[teamNumber].transform.GetChild(2).GetComponent<Text>().text = ScoreController.current.teamDeaths[teamNumber].ToString();
        pauseMenuTeamStats[teamNumber].transform.GetChild(3).GetComponent<Text>().text = (ScoreController.current.teamKills[teamNumber] - ScoreController.current.teamDeaths[teamNumber]).ToString();

        for (int i = 0; i < 4; i++)
        {
            pauseMenuTeamStats[teamNumber].transform.GetChild(i).GetComponent<Text>().color = GameData.GetColor(teamNumber);
        }
    }

    public void FadeMusicIn()
    {
        // Drops any other pending FadeMusicIn call, then blends to the snapshots chosen by the
        // volume settings over 1 second.
        CancelInvoke("FadeMusicIn");

        musicAudioSnapshots[GameData.musicVolume].TransitionTo(1f);
        sfxAudioSnapshots[GameData.sfxVolume].TransitionTo(1f);
    }

    public void FadeMusicOut()
    {
        // Silences through the master snapshot and moves sfx to snapshot 0, both over 1 second;
        // FadeMusicIn or UpdateAudioVolume restore the settings.
        masterSilentAudioSnapshot.TransitionTo(1f);
        sfxAudioSnapshots[0].TransitionTo(1f);
    }

    public void RestartMusic()
    {
        // Stopping before Play restarts the level track from the beginning.
        audioComp.Stop();
        audioComp.Play();
    }

    private void UpdateAudioVolume()
    {
        musicAudioSnapshots[GameData.musicVolume].TransitionTo(0.1f);
        sfxAudioSnapshots[GameData.sfxVolume].TransitionTo(0.1f);
    }

    private void ActivateUIControls(int newPlayer)
    {
        // Replaces rewiredPlayer with the given player before enabling that player's UI map.
        rewiredPlayer = ReInput.players.GetPlayer(newPlayer);
        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "UI");
    }

    private void DeactivateUIControls()
    {
        rewiredPlayer.controllers.maps.SetMapsEnabled(false, "UI");
    }

    private void DeactivatePlayerControls()
    {
        // Covers all four Rewired players, whether or not their slot is active.
        for (int i = 0; i < 4; i++)
        {
            ReInput.players.GetPlayer(i).controllers.maps.SetMapsEnabled(false, "UI");
            ReInput.players.GetPlayer(i).controllers.maps.SetMapsEnabled(false, "Gameplay");
        }
        DisableScreenshotControls();
        StopControllersVibrating();
    }

    private void StopControllersVibrating()
    {
        for (int i = 0; i < 4; i++)
        {
            // Stops vibration on each player's first joystick if one is connected. It also cancels
            // any pending StopControllerVibratingN for that player, since the vibration is already
            // stopped. The name is built as "StopControllerVibrating" + i to match the four
            // methods below.
            if (ReInput.players.GetPlayer(i).controllers.joystickCount > 0)
            {
                ReInput.players.GetPlayer(i).controllers.Joysticks[0].StopVibration();
            }
            CancelInvoke("StopControllerVibrating" + i);
        }
    }

    private void EnableScreenshotControls()
    {
        // The Screenshot map exists only for player 0; it is enabled in Awake and disabled with
        // the other controls on restart or exit.
        ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "Screenshot");
    }

    private void DisableScreenshotControls()
    {
        ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(false, "Screenshot");
    }

    public void CreateBloodParticles(Vector3 newPosition, Quaternion newRotation)
    {
        // Each particle helper takes a pooled object, places it, then activates it so it starts at
        // the right spot. Spark and explosion particles leave rotation as the pool had it.
        GameObject newParticle = ObjectPooler.current.GetBloodParticle();
        newParticle.transform.position = newPosition;
        newParticle.transform.rotation = newRotation;
        newParticle.SetActive(true);
    }

    public void CreateSparkParticles(Vector3 newPosition)
    {
        GameObject newParticle = ObjectPooler.current.GetSparkParticle();
        newParticle.transform.position = newPosition;
        newParticle.SetActive(true);
    }

    public void CreateBulletHitParticles(Vector3 newPosition, Quaternion newRotation)
    {
        GameObject newParticle = ObjectPooler.current.GetBulletHitParticle();
        newParticle.transform.position = newPosition;
        newParticle.transform.rotation = newRotation;
        newParticle.SetActive(true);
    }

    public void CreateExplosionParticles(Vector3 newPosition)
    {
        GameObject newParticle = ObjectPooler.current.GetExplosionParticle();
        newParticle.transform.position = newPosition;
        newParticle.SetActive(true);
    }

    public void HitEffect()
    {
        if (levelOngoing && !screenshotMode)
        {
            // Cancelling first means repeated hits restart the timer instead of stacking resets.
            CancelInvoke("ResetHitEffect");

            pauseAllowed = false;
            Time.timeScale = 0.1f;
            CameraController.current.ActivateHitEffect(0.15f);

            // Invoke counts scaled time, so the delay is multiplied by the new timeScale. At
            // timeScale 0.1, 0.12 × 0.1 = 0.012 scaled seconds lasts 0.12 real seconds.
            Invoke("ResetHitEffect", 0.12f * Time.timeScale);
        }
    }

    private void ResetHitEffect()
    {
        CancelInvoke("ResetHitEffect");

        pauseAllowed = true;
        Time.timeScale = 1f;
    }

    public void ActivateDeathEffectScreen(Vector3 locationOfDeath, GameObject shooter, GameObject victim)
    {
        if (levelOngoing && !screenshotMode)
        {
            // A new death restarts the timer by cancelling the pending deactivation.
            CancelInvoke("DeactivateDeathEffectScreen");

            pauseAllowed = false;

            deathEffectScreen.SetActive(true);
            Time.timeScale = 0.15f;

            // The screen is shown regardless; only the 3D death effect depends on
            // GameData.deathEffect.
            if (GameData.deathEffect)
            {
                deathEffectScreen.GetComponent<DeathScreenEffect>().SetDeathEffect3D(locationOfDeath, shooter, victim);
            }

            // timeScale is 0.15 here, so 0.15 × 0.45 = 0.0675 scaled seconds, which lasts 0.45
            // real seconds.
            Invoke("DeactivateDeathEffectScreen", Time.timeScale * 0.45f);
        }
    }

    /// <summary>
    /// Ends the death screen and restores normal time and pausing; StopAllEffects also calls it.
    /// </summary>
    private void DeactivateDeathEffectScreen()
    {
        CancelInvoke("DeactivateDeathEffectScreen");

        pauseAllowed = true;

        deathEffectScreen.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Each RespawnN uses the 0-based number in its name and calls the 1-based wrapper, so
    /// RespawnPlayer0 spawns player 1 at a random spawn point. Cancelling its own name drops other
    /// pending calls, so one respawn isn't followed by a second.
    /// </summary>
    public void RespawnPlayer0()
    {
        CancelInvoke("RespawnPlayer0");
        SpawnPlayer1(null);
    }

    public void RespawnPlayer1()
    {
        CancelInvoke("RespawnPlayer1");
        SpawnPlayer2(null);
    }

    public void RespawnPlayer2()
    {
        CancelInvoke("RespawnPlayer2");
        SpawnPlayer3(null);
    }

    public void RespawnPlayer3()
    {
        CancelInvoke("RespawnPlayer3");
        SpawnPlayer4(null);
    }

    public void RespawnBot0()
    {
        CancelInvoke("RespawnBot0");
        SpawnBot1(null);
    }

    public void RespawnBot1()
    {
        CancelInvoke("RespawnBot1");
        SpawnBot2(null);
    }

    public void RespawnBot2()
    {
        CancelInvoke("RespawnBot2");
        SpawnBot3(null);
    }

    public void RespawnBot3()
    {
        CancelInvoke("RespawnBot3");
        SpawnBot4(null);
    }

    /// <summary>
    /// Requires player 0 to have at least one joystick. The other three methods do the same for
    /// players 1 to 3.
    /// </summary>
    public void StopControllerVibrating0()
    {
        CancelInvoke("StopControllerVibrating0");
        ReInput.players.GetPlayer(0).controllers.Joysticks[0].StopVibration();
    }

    public void StopControllerVibrating1()
    {
        CancelInvoke("StopControllerVibrating1");
        ReInput.players.GetPlayer(1).controllers.Joysticks[0].StopVibration();
    }

    public void StopControllerVibrating2()
    {
        CancelInvoke("StopControllerVibrating2");
        ReInput.players.GetPlayer(2).controllers.Joysticks[0].StopVibration();
    }

    public void StopControllerVibrating3()
    {
        CancelInvoke("StopControllerVibrating3");
        ReInput.players.GetPlayer(3).controllers.Joysticks[0].StopVibration();
    }

    public void AddToCharacterList(GameObject newCharacter)
    {
        // Stores the character in the first null slot. If all four slots are filled, IndexOf
        // returns -1 and the assignment throws. Duplicates are not checked.
        int newCharacterIndex = System.Array.IndexOf(characters, null);
        characters[newCharacterIndex] = newCharacter;
        charactersAlive += 1;
    }

    public void RemoveFromCharacterList(GameObject deadCharacter)
    {
        // Clears only the first slot holding this object, lowering charactersAlive by one; if no
        // slot matches, it logs an error and changes nothing.
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] == deadCharacter)
            {
                characters[i] = null;
                charactersAlive -= 1;
                return;
            }
        }
        Debug.LogError("Error - trying to remove character but he does not exist in the array");
    }

    private void LoadMainMenu()
    {
        // Cancels other pending calls of this method before loading the scene named "Main".
        CancelInvoke("LoadMainMenu");
        SceneManager.LoadScene("Main");
    }

    private void StopAllEffects()
    {
        // Both resets set timeScale to 1 and pauseAllowed to true, so callers set their own values
        // afterwards.
        ResetHitEffect();
        DeactivateDeathEffectScreen();
        CameraController.current.DeactivateScreenShake();
    }

    private void OnDisable()
    {
        // Cancels pending Invoke calls so none runs later on a disabled component.
        CancelInvoke();
    }

    private void OnDestroy()
    {
        CancelInvoke();
        // Clears the singleton only if it still points here, so a newer LevelControl that has
        // already taken over is left in place.
        if (current == this)
        {
            current = null;
        }
    }
}
