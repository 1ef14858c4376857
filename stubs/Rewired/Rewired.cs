// Replacement for the Rewired input asset (not the asset): four players whose buttons and axes are
// fed by the start's typed input, map categories that really gate which actions read (the action to
// category table is set by the start, as Rewired's input manager data would), one joystick a player
// (its vibration felt by no one here), and a user data store that saves the players' map state to a file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		internal static readonly Dictionary<string, string> categories = new Dictionary<string, string>();
		public static readonly PlayerHelper players = new PlayerHelper();
		public static readonly UserDataStore userDataStore = new UserDataStore();

		/// <summary>For the start: which map category an action belongs to.</summary>
		public static void SetCategory(string action, string category) { categories[action] = category; }

		internal static bool AnyInput() { return players.all.Any(p => p.Active); }
	}

	public class PlayerHelper
	{
		internal readonly List<Player> all = Enumerable.Range(0, 4).Select(i => new Player(i)).ToList();
		public Player GetPlayer(int playerId) { return all[playerId]; }
	}

	public class Player
	{
		class Input { public float value; public int fromFrame; public bool once; }

		readonly Dictionary<string, Input> inputs = new Dictionary<string, Input>();
		public readonly int id;
		public readonly ControllerHelper controllers = new ControllerHelper();

		internal Player(int id) { this.id = id; }

		/// <summary>For the start: the action is pressed for the next frame only.</summary>
		public void Press(string action) { inputs[action] = new Input { value = 1f, fromFrame = Time.frameCount + 1, once = true }; }
		/// <summary>For the start: a held button, or an axis at the value, from the next frame until released.</summary>
		public void Hold(string action, float value) { inputs[action] = new Input { value = value, fromFrame = Time.frameCount + 1 }; }
		public void Release(string action) { inputs.Remove(action); }

		internal bool Active { get { return inputs.Values.Any(i => Live(i)); } }
		bool Live(Input i) { return i.once ? i.fromFrame == Time.frameCount : i.fromFrame <= Time.frameCount; }

		Input Read(string action)
		{
			if (!inputs.TryGetValue(action, out Input i) || !Live(i)) return null;
			string category;
			if (!ReInput.categories.TryGetValue(action, out category) || !controllers.maps.IsEnabled(category)) return null;
			return i;
		}

		public float GetAxis(string action) { return Read(action)?.value ?? 0f; }
		public float GetAxisRaw(string action) { return GetAxis(action); }
		public bool GetButton(string action) { return GetAxis(action) != 0f; }
		public bool GetButtonDown(string action) { Input i = Read(action); return i != null && i.value != 0f && i.fromFrame == Time.frameCount; }
	}

	public class ControllerHelper
	{
		public readonly MapHelper maps = new MapHelper();
		public readonly IList<Joystick> Joysticks = new List<Joystick> { new Joystick() };
		public int joystickCount { get { return Joysticks.Count; } }

		public class MapHelper
		{
			internal readonly HashSet<string> enabled = new HashSet<string>();
			public void SetMapsEnabled(bool state, string categoryName) { if (state) enabled.Add(categoryName); else enabled.Remove(categoryName); }
			internal bool IsEnabled(string category) { return enabled.Contains(category); }
		}
	}

	public class Joystick
	{
		public bool supportsVibration = true;
		public void SetVibration(float leftMotorLevel, float rightMotorLevel) { }
		public void StopVibration() { }
	}

	/// <summary>Saves each player's enabled map categories to persistentDataPath/Rewired/UserData.json.</summary>
	public class UserDataStore
	{
		string path { get { return Path.Combine(Application.persistentDataPath, "Rewired", "UserData.json"); } }

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var state = ReInput.players.all.ToDictionary(p => "player" + p.id, p => p.controllers.maps.enabled.OrderBy(c => c).ToArray());
			File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(state));
		}
	}
}
