// Stand-in for the Unity engine's runtime services (not the engine): Time, Application, Screen,
// QualitySettings, Cursor, Input, Debug (printing), JsonUtility and SceneManager.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public static class Application
	{
		public static string dataPath = "";
		public static string persistentDataPath = "";
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		/// <summary>
		/// Only prints the address here; Unity opens it with the system's default handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static bool fullScreen = true;
		/// <summary>The monitor's resolution.</summary>
		public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
		/// <summary>
		/// The new size shows in width and height at once here; in Unity the switch happens only
		/// once the current frame has ended.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum ShadowProjection { CloseFit, StableFit }

	public static class QualitySettings
	{
		public static int antiAliasing, lodBias, maximumLODLevel, particleRaycastBudget, pixelLightCount, shadowCascades, masterTextureLimit, vSyncCount;
		public static float shadowDistance;
		public static bool billboardsFaceCameraPosition, realtimeReflectionProbes, softVegetation;
		public static AnisotropicFiltering anisotropicFiltering;
		public static BlendWeights blendWeights;
		public static ShadowProjection shadowProjection;
		/// <summary>
		/// Does nothing here: in Unity, setting a level also loads that level's preset into the
		/// settings above.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	/// <summary>The keyboard and mouse: any key is down while the start feeds any input or a click this frame.</summary>
	public static class Input
	{
		static bool reset, clicked;
		public static bool anyKey { get { return !reset && (clicked || Rewired.ReInput.AnyInput()); } }
		public static void ResetInputAxes() { reset = true; }
		/// <summary>For the start: a mouse button is down this frame.</summary>
		public static void Click() { clicked = true; }
		internal static void EndFrame() { reset = false; clicked = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }
	}

	/// <summary>Public fields, enums as numbers; bad JSON throws ArgumentException.</summary>
	public static class JsonUtility
	{
		/// <summary>
		/// Public properties are written and read here as well as public fields, while Unity's
		/// JsonUtility handles fields only.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json)
		{
			try { return JsonSerializer.Deserialize<T>(json, options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame, as the engine does.</summary>
		public static void LoadScene(string sceneName)
		{
			if (!Engine.HasScene(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
			Engine.RequestLoad(sceneName);
		}
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
	}
}
