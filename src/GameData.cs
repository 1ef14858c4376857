/*
 * Keeps the game's settings and session options in static fields shared across scenes, and moves
 * the saved part of them to and from a JSON file at User/Data/savedata.dat under the application
 * data folder. LoadGameData reads that file into a Data object and copies it into the statics, or
 * falls back to NewGameData defaults, and then writes the file back through SaveGameData.
 * SetCustomQualitySettings chooses quality values as presets, but they reach Unity only when
 * ApplyCustomQualitySettings runs, and the screen changes only through SetGameDisplay. GetColor
 * and GetColorName share the indices 0 to 9.
 */
using Rewired;
using System.IO;
using UnityEngine;

public class GameData : MonoBehaviour
{
    public enum BotType { normal, dash, defend, melee, range };
    public enum BulletType { pistolBullet, shotgunBullet, grenadeLauncherGrenade, bazookaRocket };
    public enum CameraType { menu, level, levelWinner };
    public enum CharacterAnimation { stand, walk, run, jump, fall, roll, attack, defend, dead };
    public enum CharacterState { stand, roll, attack, defend, hit, wait, delay, pickUp, chase, fight, dead, debug };
    public enum GameMode { sandbox, versus };
    /// <summary>
    /// Init passes a member's name through ToString as the localization language, so renaming a
    /// member changes the language string that is sent.
    /// </summary>
    public enum Languages { English, Dutch, Spanish, French, Italian, German, Russian, Korean };
    /// <summary>
    /// Init sets numberOfLevels to 5, the number of members here.
    /// </summary>
    public enum Levels { sandbox, abandonedPier, constructionSite, mountaintop, subwayStation };
    public enum MatchType { score, stock };
    public enum MeleeWeaponType { katana };
    public enum RangedWeaponType { none, pistol, shotgun, grenadeLauncher, bazooka };

    /// <summary>
    /// These statics are not reset between scenes; Init fills the session values once and
    /// LoadGameData fills the saved ones.
    /// </summary>
    public static bool debugMode, mousePlatform, showStartMenu, postProcessingEffects, deathEffect, fps, teamMode, friendlyFire, gamepadControlsUI;

    public static float version, gravity;

    public static int build, antiAliasing, lodBias, particleRaycastBudget, pixelLightCount, shadowCascades, textureQuality, vSyncCount;

    /// <summary>
    /// resolution is an index into the SetGameDisplay table, 0 to 13; musicVolume and sfxVolume
    /// start at 10 in NewGameData.
    /// </summary>
    public static int resolution, musicVolume, sfxVolume, numberOfLevels, versusModeMatchLimit, numberOfCharacterColors;

    /// <summary>
    /// overallQuality holds the preset number 0 to 2, or 3 once SetCustomQualitySettings gets any
    /// other value; qualityLevel is the Unity quality level given to SetQualityLevel.
    /// </summary>
    public static int gifNumber, screenshotNumber, screenshotResolution, overallQuality, qualityLevel;

    public static bool fullscreen, billboardsFaceCameraPosition, realtimeReflectionProbes, softVegetation;

    public static float shadowDistance;

    public static Levels level;

    public static GameMode gameMode;

    public static RangedWeaponType versusModeStartingWeapon;

    public static Languages language;

    public static MatchType versusModeMatchType;

    public static AnisotropicFiltering anisotropicFiltering;

    public static BlendWeights blendWeights;

    public static ShadowProjection shadowProjection;

    /// <summary>
    /// Init allocates these arrays, along with characterColors and characterTeams, with four
    /// entries each, so indices 0 to 3 are valid.
    /// </summary>
    public static bool[] playersActive, botsActive;

    public static Color[] characterColors;

    public static int[] characterTeams;

    /// <summary>
    /// Starts true so the first Init.Initialization call does the setup and clears it; later calls
    /// skip the setup.
    /// </summary>
    public static bool init = true;


    
    /// <summary>
    /// Creates the User folder tree and sets defaults for every saved setting except build, which
    /// Init sets. Directory.CreateDirectory does nothing for a folder that already exists, so
    /// repeat calls only reset the values. It neither saves nor applies quality.
    /// </summary>
    private static void NewGameData()
    {
        Directory.CreateDirectory(Application.dataPath + Path.DirectorySeparatorChar + "User");
        // User/Data must exist before SaveGameData writes savedata.dat, because File.WriteAllText
        // does not create folders.
        Directory.CreateDirectory(Application.dataPath + Path.DirectorySeparatorChar + "User" + Path.DirectorySeparatorChar + "Data");
        Directory.CreateDirectory(Application.dataPath + Path.DirectorySeparatorChar + "User" + Path.DirectorySeparatorChar + "GIFs");
        Directory.CreateDirectory(Application.dataPath + Path.DirectorySeparatorChar + "User" + Path.DirectorySeparatorChar + "Screenshots");

        overallQuality = 2;
        // Preset 2 fills every quality field, but the values reach Unity only when
        // ApplyCustomQualitySettings runs.
        SetCustomQualitySettings(overallQuality);
        language = Languages.English;
        // Index 13 keeps the monitor's current resolution, so a first run does not force a fixed
        // size.
        resolution = 13;
        fullscreen = true;
        musicVolume = 10;
        sfxVolume = 10;
        gamepadControlsUI = true;
        postProcessingEffects = true;
        deathEffect = true;
        fps = false;
        gifNumber = 0;
        screenshotNumber = 0;
        screenshotResolution = 2;
        SetGameDisplay(resolution, fullscreen);
    }

    /// <summary>
    /// Init calls this after it sets build. A missing file, or one that JsonUtility rejects, gives
    /// defaults; in either case the result is written back, so a first run creates the file.
    /// </summary>
    public static void LoadGameData()
    {
        int loadedBuild = 0;
        Data data = null;

        if (File.Exists(Application.dataPath + Path.DirectorySeparatorChar + "User" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + "savedata.dat"))
        {
            try
            {
                // Only ArgumentException, which JsonUtility raises for malformed JSON, is caught;
                // read errors such as IOException propagate to the caller.
                data = JsonUtility.FromJson<Data>(File.ReadAllText(Application.dataPath + Path.DirectorySeparatorChar + "User" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + "savedata.dat"));
            }
            catch (System.ArgumentException)
            {
                data = null;
            }
        }

        if (data != null)
        {
            loadedBuild = data.build;

            if (loadedBuild < build)
            {
                for (; loadedBuild < build; loadedBuild++)
                {
                    switch (loadedBuild)
                    {
                    }
                }
            }

            // The build stays the one Init set, so SaveGameData below records it and the upgrades
            // above run once.
            overallQuality = data.overallQuality;
            qualityLevel = data.qualityLevel;
            antiAliasing = data.antiAliasing;
            anisotropicFiltering = data.anisotropicFiltering;
            billboardsFaceCameraPosition = data.billboardsFaceCameraPosition;
            blendWeights = data.blendWeights;
            lodBias = data.lodBias;
            particleRaycastBudget = data.particleRaycastBudget;
            pixelLightCount = data.pixelLightCount;
            realtimeReflectionProbes = data.realtimeReflectionProbes;
            shadowCascades = data.shadowCascades;
            shadowDistance = data.shadowDistance;
            shadowProjection = data.shadowProjection;
            softVegetation = data.softVegetation;
            textureQuality = data.textureQuality;
            vSyncCount = data.vSyncCount;
            language = data.language;
            resolution = data.resolution;
            fullscreen = data.fullscreen;
            musicVolume = data.musicVolume;
            sfxVolume = data.sfxVolume;
            gamepadControlsUI = data.gamepadControlsUI;
            postProcessingEffects = data.postProcessingEffects;
            deathEffect = data.deathEffect;
            fps = data.fps;
            gifNumber = data.gifNumber;
            screenshotNumber = data.screenshotNumber;
            screenshotResolution = data.screenshotResolution;

            // The loaded quality fields are only stored here; ApplyCustomQualitySettings is what
            // pushes them to Unity.
            SetGameDisplay(resolution, fullscreen);
        }
        else
        {
            loadedBuild = build;
            NewGameData();
        }

        // Writes even right after a load, so the file gets the current build. Fields missing from
        // an older file came back as 0 or false and are written that way.
        SaveGameData();
    }

    /// <summary>
    /// Builds a fresh Data from the current statics and replaces savedata.dat completely. Each
    /// saved field must be copied both here and in LoadGameData; a field added to Data but left out
    /// of either one is lost or never restored.
    /// </summary>
    public static void SaveGameData() 
    {
        Data data = new Data();
        data.build = build;
        data.overallQuality = overallQuality;
        data.qualityLevel = qualityLevel;
        data.antiAliasing = antiAliasing;
        data.anisotropicFiltering = anisotropicFiltering;
        data.billboardsFaceCameraPosition = billboardsFaceCameraPosition;
        data.blendWeights = blendWeights;
        data.lodBias = lodBias;
        data.particleRaycastBudget = particleRaycastBudget;
        data.pixelLightCount = pixelLightCount;
        data.realtimeReflectionProbes = realtimeReflectionProbes;
        data.shadowCascades = shadowCascades;
        data.shadowDistance = shadowDistance;
        data.shadowProjection = shadowProjection;
        data.softVegetation = softVegetation;
        data.textureQuality = textureQuality;
        data.vSyncCount = vSyncCount;
        data.language = language;
        data.resolution = resolution;
        data.fullscreen = fullscreen;
        data.musicVolume = musicVolume;
        data.sfxVolume = sfxVolume;
        data.gamepadControlsUI = gamepadControlsUI;
        data.postProcessingEffects = postProcessingEffects;
        data.deathEffect = deathEffect;
        data.fps = fps;
        data.gifNumber = gifNumber;
        data.screenshotNumber = screenshotNumber;
        data.screenshotResolution = screenshotResolution;
        File.WriteAllText(Application.dataPath + Path.DirectorySeparatorChar + "User" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + "savedata.dat", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// Deletes the whole User folder, including the GIFs and Screenshots folders and savedata.dat,
    /// then recreates the folders and the defaults. Nothing is saved or applied here, so the file
    /// stays absent until SaveGameData runs.
    /// </summary>
    public static void ResetGameData()
    {
        if (Directory.Exists(Application.dataPath + Path.DirectorySeparatorChar + "User"))
        {
            Directory.Delete(Application.dataPath + Path.DirectorySeparatorChar + "User", true);
        }

        NewGameData();
    }

    /// <summary>
    /// Maps a resolution index to a fixed size, and 13 reuses Screen.currentResolution. An index
    /// outside 0 to 13 only logs an error and leaves the screen as it is.
    /// </summary>
    public static void SetGameDisplay(int resolutionMode, bool fullscreenMode)
    {
        switch (resolutionMode)
        {
            case 0:
                Screen.SetResolution(1024, 768, fullscreenMode);
                break;
            case 1:
                Screen.SetResolution(1152, 864, fullscreenMode);
                break;
            case 2:
                Screen.SetResolution(1280, 720, fullscreenMode);
                break;
            case 3:
                Screen.SetResolution(1280, 800, fullscreenMode);
                break;
            case 4:
                Screen.SetResolution(1280, 960, fullscreenMode);
                break;
            case 5:
                Screen.SetResolution(1280, 1024, fullscreenMode);
                break;
            case 6:
                Screen.SetResolution(1360, 768, fullscreenMode);
                break;
            case 7:
                Screen.SetResolution(1366, 768, fullscreenMode);
                break;
            case 8:
                Screen.SetResolution(1440, 900, fullscreenMode);
                break;
            case 9:
                Screen.SetResolution(1680, 1050, fullscreenMode);
                break;
            case 10:
                Screen.SetResolution(1920, 1080, fullscreenMode);
                break;
            case 11:
                Screen.SetResolution(1920, 1200, fullscreenMode);
                break;
            case 12:
                Screen.SetResolution(2560, 1440, fullscreenMode);
                break;
            case 13:
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, fullscreenMode);
                break;
            default:
                Debug.LogError("Incorrect screen resolution selected");
                break;
        }
    }

    /// <summary>
    /// Writes one preset into the quality statics without touching Unity. The presets rise from 0
    /// to 2; for example, pixel lights go 1, 2, 4 and shadow cascades go 0, 2, 4. Any other value
    /// sets overallQuality to 3 and leaves the individual fields as they are.
    /// </summary>
    public static void SetCustomQualitySettings(int quality)
    {
        switch (quality)
        {
            case 0:
                overallQuality = 0;
                qualityLevel = 0;
                anisotropicFiltering = AnisotropicFiltering.Disable;
                billboardsFaceCameraPosition = true;
                blendWeights = BlendWeights.OneBone;
                lodBias = 0;
                particleRaycastBudget = 64;
                pixelLightCount = 1;
                realtimeReflectionProbes = false;
                shadowCascades = 0;
                shadowDistance = 40;
                shadowProjection = ShadowProjection.StableFit;
                softVegetation = false;
                // textureQuality feeds masterTextureLimit, where 0 is full size and each step
                // halves width and height, so 2 gives quarter-size textures.
                textureQuality = 2;
                // vSyncCount 0 turns vertical sync off, which leaves the 60 target frame rate set
                // in ApplyCustomQualitySettings as the cap.
                vSyncCount = 0;
                break;
            case 1:
                overallQuality = 1;
                qualityLevel = 1;
                anisotropicFiltering = AnisotropicFiltering.Enable;
                billboardsFaceCameraPosition = true;
                blendWeights = BlendWeights.TwoBones;
                lodBias = 1;
                particleRaycastBudget = 1024;
                pixelLightCount = 2;
                realtimeReflectionProbes = true;
                shadowCascades = 2;
                shadowDistance = 40;
                shadowProjection = ShadowProjection.CloseFit;
                softVegetation = true;
                textureQuality = 1;
                vSyncCount = 1;
                break;
            case 2:
                overallQuality = 2;
                qualityLevel = 2;
                anisotropicFiltering = AnisotropicFiltering.ForceEnable;
                billboardsFaceCameraPosition = true;
                blendWeights = BlendWeights.FourBones;
                lodBias = 2;
                particleRaycastBudget = 4096;
                pixelLightCount = 4;
                realtimeReflectionProbes = true;
                shadowCascades = 4;
                shadowDistance = 150;
                shadowProjection = ShadowProjection.CloseFit;
                softVegetation = true;
                textureQuality = 0;
                vSyncCount = 1;
                break;
            default:
                overallQuality = 3;
                break;
        }
    }

    /// <summary>
    /// Pushes the quality statics into Unity; call it after LoadGameData or
    /// SetCustomQualitySettings so that the change takes effect.
    /// </summary>
    public static void ApplyCustomQualitySettings()
    {
        Application.targetFrameRate = 60;
        // SetQualityLevel loads every setting of that level, so it must run first and the lines
        // after it override those values one by one. The true argument also applies the costly
        // changes, such as anti-aliasing.
        QualitySettings.SetQualityLevel(qualityLevel, true);
        // Anti-aliasing is set to 0 here, whatever the stored antiAliasing value is.
        QualitySettings.antiAliasing = 0;
        QualitySettings.anisotropicFiltering = anisotropicFiltering;
        QualitySettings.billboardsFaceCameraPosition = billboardsFaceCameraPosition;
        QualitySettings.blendWeights = blendWeights;
        QualitySettings.lodBias = lodBias;
        // No LOD level is skipped on any preset; lodBias alone sets how soon they switch.
        QualitySettings.maximumLODLevel = 0;
        QualitySettings.particleRaycastBudget = particleRaycastBudget;
        QualitySettings.pixelLightCount = pixelLightCount;
        QualitySettings.realtimeReflectionProbes = realtimeReflectionProbes;
        QualitySettings.shadowCascades = shadowCascades;
        QualitySettings.shadowDistance = shadowDistance;
        QualitySettings.shadowProjection = shadowProjection;
        QualitySettings.softVegetation = softVegetation;
        QualitySettings.masterTextureLimit = textureQuality;
        QualitySettings.vSyncCount = vSyncCount;
    }

    /// <summary>
    /// Returns the color for palette index 0 to 9, matching numberOfCharacterColors; any other
    /// index logs an error and returns black. Channels are written as 0–255 values divided by 255
    /// because Color takes 0 to 1, so 255f/255f gives 1.
    /// </summary>
    public static Color GetColor (int colorNumber)
    {
        Color color = Color.black;

        switch (colorNumber)
        {
            case 0:
                color = new Color(33f/255f, 150f/255f, 243f/255f, 1);
                break;
            case 1:
                color = new Color(244f/255f, 67f/255f, 54f/255f, 1);
                break;
            case 2:
                color = new Color(76f/255f, 175f/255f, 80f/255f, 1);
                break;
            case 3:
                color = new Color(255f/255f, 235f/255f, 59f/255f, 1);
                break;
            case 4:
                color = new Color(233f/255f, 30f/255f, 99f/255f, 1);
                break;
            case 5:
                color = new Color(156f/255f, 39f/255f, 176f/255f, 1);
                break;
            case 6:
                color = new Color(255f/255f, 152f/255f, 0f/255f, 1);
                break;
            case 7:
                color = new Color(121f/255f, 85f/255f, 72f/255f, 1);
                break;
            case 8:
                color = new Color(158f/255f, 158f/255f, 158f/255f, 1);
                break;
            case 9:
                color = new Color(0f/255f, 150f/255f, 136f/255f, 1);
                break;
            default:
                Debug.LogError("Incorrect color number selected");
                break;
        }

        return color;
    }

    /// <summary>
    /// Uses the same indices as GetColor and returns upper-case names; an unknown index gives
    /// BLACK, which matches GetColor's black fallback.
    /// </summary>
    public static string GetColorName(int colorNumber)
    {
        string colorName = "BLACK";

        switch (colorNumber)
        {
            case 0:
                colorName = "BLUE";
                break;
            case 1:
                colorName = "RED";
                break;
            case 2:
                colorName = "GREEN";
                break;
            case 3:
                colorName = "YELLOW";
                break;
            case 4:
                colorName = "PINK";
                break;
            case 5:
                colorName = "PURPLE";
                break;
            case 6:
                colorName = "ORANGE";
                break;
            case 7:
                colorName = "BROWN";
                break;
            case 8:
                colorName = "GREY";
                break;
            case 9:
                colorName = "TEAL";
                break;
            default:
                Debug.LogError("Incorrect color number selected");
                break;
        }

        return colorName;
    }
}

/// <summary>
/// Serializable so JsonUtility can write and read its public fields. The field names are the JSON
/// keys, so renaming one stops older files from filling it, and it then loads as 0 or false.
/// </summary>
[System.Serializable]
class Data
{
    /// <summary>
    /// Written from GameData.build but not copied back on load; only the upgrade loop in
    /// LoadGameData reads it.
    /// </summary>
    public int build;
    public int overallQuality;
    public int qualityLevel;
    public int antiAliasing;
    public AnisotropicFiltering anisotropicFiltering;
    public bool billboardsFaceCameraPosition;
    public BlendWeights blendWeights;
    public int lodBias;
    public int particleRaycastBudget;
    public int pixelLightCount;
    public bool realtimeReflectionProbes;
    public int shadowCascades;
    public float shadowDistance;
    public ShadowProjection shadowProjection;
    public bool softVegetation;
    public int textureQuality;
    public int vSyncCount;
    public GameData.Languages language;
    public int resolution;
    public bool fullscreen;
    public int musicVolume;
    public int sfxVolume;
    public bool gamepadControlsUI;
    public bool postProcessingEffects;
    public bool deathEffect;
    public bool fps;
    public int gifNumber;
    public int screenshotNumber;
    public int screenshotResolution;
}
