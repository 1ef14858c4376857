/*
 * Each time it is enabled, shows the gamepad or the keyboard controls panel, depending on
 * GameData.gamepadControlsUI, and hides the other.
 */
using UnityEngine;

public class ControlsUI : MonoBehaviour {
	public GameObject gamepadControlsUI;
	public GameObject keyboardControlsUI;

	void OnEnable() {
		if (GameData.gamepadControlsUI) {
			keyboardControlsUI.SetActive(false);
			gamepadControlsUI.SetActive(true);
		}

		else {
			gamepadControlsUI.SetActive(false);
			keyboardControlsUI.SetActive(true);
		}
	}
}
