/*
 * Edits three gameplay toggles on a local copy of GameData, shows each one as text, and writes
 * them back only when ApplySettings runs. The toggles are the gamepad/keyboard controls UI choice,
 * the death effect and the FPS display. OnEnable copies the saved values and turns on the Rewired
 * "Menu" map for player 0, and Update lets Left or Right flip whichever toggle's button the
 * EventSystem has selected. The FPS toggle is sent to GameControl at once as a preview, so both
 * ApplySettings and CancelSettings resend GameData.fps and then turn the Menu map off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class OptionsGameplay : MonoBehaviour {

    public GameObject updateControlsUIButton, deathEffectButton, fpsButton;

    public Text updateControlsUIText, deathEffectText, fpsText;

    /// <summary>
    /// Working copies of the three settings, which differ from GameData until ApplySettings saves
    /// them; the next OnEnable reloads them from GameData, so edits that were not applied are
    /// dropped.
    /// </summary>
    private bool gamepadControlsUI, deathEffect, fps;

    private Player rewiredPlayer;

    void OnEnable()
    {
        gamepadControlsUI = GameData.gamepadControlsUI;
        deathEffect = GameData.deathEffect;
        fps = GameData.fps;

        UpdateControlsUIText();
        UpdateDeathEffectText();
        UpdateFPSText();

        // Fetched on every enable before UpdateMenuControls, which needs it; player 0 is the only
        // player read by this menu.
        rewiredPlayer = ReInput.players.GetPlayer(0);
        UpdateMenuControls(true);
    }

    void Update()
    {
        // Left and Right Menu Controls
        if (rewiredPlayer.GetButtonDown("Right"))
        {
            // Left and Right call the same toggle because each setting has only two states; if no
            // matching button is selected, the press does nothing.
            if (EventSystem.current.currentSelectedGameObject == updateControlsUIButton)
            {
                UpdateControlsUI();       
            } else if (EventSystem.current.currentSelectedGameObject == deathEffectButton)
            {
                UpdateDeathEffect();
            } else if (EventSystem.current.currentSelectedGameObject == fpsButton)
            {
                UpdateFPS();
            }
        }
        else if (rewiredPlayer.GetButtonDown("Left"))
        {
            if (EventSystem.current.currentSelectedGameObject == updateControlsUIButton)
            {
                UpdateControlsUI();
            } else if (EventSystem.current.currentSelectedGameObject == deathEffectButton)
            {
                UpdateDeathEffect();
            } else if (EventSystem.current.currentSelectedGameObject == fpsButton)
            {
                UpdateFPS();
            }
        }
    }

    public void UpdateControlsUI()
    {
        gamepadControlsUI = !gamepadControlsUI;
        UpdateControlsUIText();
    }

    public void UpdateDeathEffect()
    {
        deathEffect = !deathEffect;
        UpdateDeathEffectText();
    }

    public void UpdateFPS()
    {
        fps = !fps;

        // Applied at once so the change can be seen before saving; CancelSettings undoes it by
        // resending the stored GameData.fps.
        GameControl.current.UpdateFPS(fps);

        UpdateFPSText();
    }

    public void ApplySettings()
    {
        GameData.gamepadControlsUI = gamepadControlsUI;
        GameData.deathEffect = deathEffect;
        GameData.fps = fps;

        GameData.SaveGameData();

        // Sent again after saving so the FPS display matches the stored value.
        GameControl.current.UpdateFPS(GameData.fps);

        UpdateMenuControls(false);
    }

    public void CancelSettings()
    {
        GameControl.current.UpdateFPS(GameData.fps);

        UpdateMenuControls(false);
    }

    /* Private Functions -----------------------------------------------*/
    private void UpdateControlsUIText()
    {
        if (gamepadControlsUI)
        {
            updateControlsUIText.text = "GAMEPAD";
        } else
        {
            updateControlsUIText.text = "KEYBOARD";
        }
    }

    private void UpdateDeathEffectText()
    {
        if (deathEffect)
        {
            deathEffectText.text = "ON";
        } else
        {
            deathEffectText.text = "OFF";
        }
    }

    private void UpdateFPSText()
    {
        if (fps)
        {
            fpsText.text = "ON";
        } else
        {
            fpsText.text = "OFF";
        }
    }

    private void UpdateMenuControls(bool activate)
    {
        // Enables or disables the Rewired maps in the "Menu" category for player 0; ApplySettings
        // and CancelSettings switch them off when leaving this screen.
        rewiredPlayer.controllers.maps.SetMapsEnabled(activate, "Menu");
    }
}
