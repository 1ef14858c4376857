// The pieces the Main scene and the level scenes build alike: objects and UI objects, labels, buttons
// and settings, the camera, the fade, the audio snapshots, and the filling of the gameplay, audio and
// language, and level select panels. Each scene makes the panel itself (their panels differ).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;

public static class SceneParts
{
	public static GameObject Go(string name, GameObject parent, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject UI(string name, GameObject parent, params Type[] types) { return Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray()); }

	public static Text Label(GameObject parent, string name, string text)
	{
		Text label = UI(name, parent, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	public static GameObject Button(GameObject parent, string name, params UnityAction[] calls)
	{
		GameObject button = UI(name, parent, typeof(Image), typeof(Button));
		foreach (UnityAction call in calls) button.GetComponent<Button>().onClick.AddListener(call);
		return button;
	}

	/// <summary>A button for each call, named after the method it calls.</summary>
	public static void Buttons(GameObject parent, params UnityAction[] calls)
	{
		foreach (UnityAction call in calls) Button(parent, call.Method.Name, call);
	}

	/// <summary>A setting's button with its value text inside.</summary>
	public static GameObject Setting(GameObject panel, string name, string textName, UnityAction click, out Text text)
	{
		GameObject button = Button(panel, name, click);
		text = Label(button, textName, "");
		return button;
	}

	/// <summary>The camera, tagged MainCamera, with its controller, the screenshot controller and the five cinematic effects.</summary>
	public static GameObject MainCamera()
	{
		GameObject camera = new GameObject("MainCamera", typeof(Camera), typeof(CameraController), typeof(ScreenshotController), typeof(Bloom), typeof(AmbientOcclusion), typeof(LensAberrations), typeof(TonemappingColorGrading), typeof(AntiAliasing));
		camera.tag = "MainCamera";
		return camera;
	}

	/// <summary>The fade: a full-screen image from clear to black, with the animator's FadeIn and FadeOut states.</summary>
	public static void Fade()
	{
		GameObject fadeObject = UI("FadeControl", null, typeof(Image), typeof(Animator), typeof(FadeControl));
		FadeControl fade = fadeObject.GetComponent<FadeControl>();
		fade.background = fadeObject.GetComponent<Image>();
		fade.transparentColor = Color.clear;
		fade.opaqueColor = Color.black;
		fadeObject.GetComponent<Animator>().AddState("FadeIn", 1f);
		fadeObject.GetComponent<Animator>().AddState("FadeOut", 1f);
	}

	/// <summary>The master's silent snapshot and the eleven music and eleven sound effect volume snapshots.</summary>
	public static void Snapshots(out AudioMixerSnapshot masterSilent, out AudioMixerSnapshot[] music, out AudioMixerSnapshot[] sfx)
	{
		masterSilent = new AudioMixerSnapshot { name = "MasterSilent" };
		music = Enumerable.Range(0, 11).Select(i => new AudioMixerSnapshot { name = "Music" + i }).ToArray();
		sfx = Enumerable.Range(0, 11).Select(i => new AudioMixerSnapshot { name = "SFX" + i }).ToArray();
	}

	/// <summary>The gameplay options' settings, then apply and cancel, both leaving the panel by exit.</summary>
	public static void GameplayOptions(OptionsGameplay options, UnityAction exit)
	{
		GameObject panel = options.gameObject;
		options.updateControlsUIButton = Setting(panel, "updateControlsUIButton", "updateControlsUIText", options.UpdateControlsUI, out options.updateControlsUIText);
		options.deathEffectButton = Setting(panel, "deathEffectButton", "deathEffectText", options.UpdateDeathEffect, out options.deathEffectText);
		options.fpsButton = Setting(panel, "fpsButton", "fpsText", options.UpdateFPS, out options.fpsText);
		Button(panel, "OptionsGameplay.ApplySettings", options.ApplySettings, exit);
		Button(panel, "OptionsGameplay.CancelSettings", options.CancelSettings, exit);
	}

	/// <summary>The audio and language options' settings and warning, then apply and cancel, both leaving the panel by exit.</summary>
	public static void AudioLanguageOptions(OptionsAudioLanguage options, string warning, UnityAction exit)
	{
		GameObject panel = options.gameObject;
		options.musicVolumeButton = Setting(panel, "musicVolumeButton", "musicVolumeText", options.IncreaseMusicVolume, out options.musicVolumeText);
		options.sfxVolumeButton = Setting(panel, "sfxVolumeButton", "sfxVolumeText", options.IncreaseSFXVolume, out options.sfxVolumeText);
		options.languagebutton = Setting(panel, "languagebutton", "languageText", options.IncreaseLanguage, out options.languageText);
		options.warningText = Label(panel, "warningText", warning).gameObject;
		Button(panel, "OptionsAudioLanguage.ApplySettings", options.ApplySettings, exit);
		Button(panel, "OptionsAudioLanguage.CancelSettings", options.CancelSettings, exit);
	}

	/// <summary>The level select: a picture (a sprite named after each of images), the level's name and description, and its buttons.</summary>
	public static void LevelSelect(VersusModeLevelSelect select, string[] images)
	{
		GameObject panel = select.gameObject;
		select.levelImages = images.Select(n => new Sprite { name = n }).ToArray();
		select.levelImage = UI("levelImage", panel, typeof(Image)).GetComponent<Image>();
		select.levelName = Label(panel, "levelName", "");
		select.levelDescription = Label(panel, "levelDescription", "");
		select.changeLevelButton = Button(panel, "changeLevelButton", select.NextLevel);
		Buttons(panel, select.StartLoadingLevel, select.ReturnToPreviousMenu);
	}
}
