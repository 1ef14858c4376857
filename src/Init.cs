/*
 * Sets up the shared GameData state once per run: the first Start or scene load fills session
 * defaults, loads or creates the saved settings, and applies them to quality, physics, frame rate,
 * localization and the cursor. The GameData.init flag makes later calls do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Init : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Initialization();
    }

    // This function is called when the scene loads
    void OnLevelWasLoaded()
    {
        Initialization();
    }

    private void Initialization()
    {
        // OnLevelWasLoaded calls this on every scene load, and the flag is cleared first so that
        // only the first call runs the setup.
        if (GameData.init)
        {
            GameData.init = false;
            GameData.debugMode = false;
            GameData.version = 0.11f;
            // Must be set before LoadGameData, which compares the saved build against it and
            // writes it back.
            GameData.build = 22;
            GameData.showStartMenu = true;
            GameData.gravity = 40;
            GameData.numberOfLevels = 5;
            GameData.versusModeMatchType = GameData.MatchType.score;
            GameData.versusModeMatchLimit = 10;
            GameData.teamMode = false;
            GameData.friendlyFire = false;
            GameData.versusModeStartingWeapon = GameData.RangedWeaponType.pistol;

            GameData.playersActive = new bool[4];
            GameData.botsActive = new bool[4];

            GameData.characterColors = new Color[4];
            GameData.characterTeams = new int[4];
            GameData.numberOfCharacterColors = 10;
            GameData.characterColors[0] = GameData.GetColor(0);
            GameData.characterColors[1] = GameData.GetColor(1);
            GameData.characterColors[2] = GameData.GetColor(2);
            GameData.characterColors[3] = GameData.GetColor(3);

            Application.targetFrameRate = 60;
            Time.timeScale = 1f;

            // Must come before ApplyCustomQualitySettings, UpdateFPS and the language line, which
            // use the values it loads.
            GameData.LoadGameData();
            GameData.ApplyCustomQualitySettings();
            // Gravity is stored as a positive magnitude and pointed down the Y axis, so 40 becomes
            // (0, -40, 0).
            Physics.gravity = new Vector3(0, -GameData.gravity, 0);
            GameControl.current.UpdateFPS(GameData.fps);

            I2.Loc.LocalizationManager.CurrentLanguage = GameData.language.ToString();

            // Desktop players and the Windows editor count as mouse platforms and hide the system
            // cursor.
            if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                GameData.mousePlatform = true;
                Cursor.visible = false;
            }
            else
            {
                GameData.mousePlatform = false;
            }
        }
    }
}
