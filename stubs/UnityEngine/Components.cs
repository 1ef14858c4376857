// Stand-in for the Unity engine's built-in components (not the engine, no renderer): Camera,
// Renderer/Material colour, textures (blank pixels; EncodeToPNG writes a real PNG), sprites, audio
// and particles (silent and unseen: they only take the calls), trails, and the Animator with its
// states and StateMachineBehaviours, which the start sets up as an animator controller asset would.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component, ICloneFixup
	{
		public bool enabled = true;
		public Material material = new Material();
		void ICloneFixup.AfterClone() { material = new Material { color = material.color }; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public enum TextureFormat { RGB24 = 3 }
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		/// <summary>No renderer: the pixels read stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>A real RGB PNG of the (blank) pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BinaryPrimitives.WriteUInt32BigEndian(header, (uint)width);
			BinaryPrimitives.WriteUInt32BigEndian(header.AsSpan(4), (uint)height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[4];
			BinaryPrimitives.WriteUInt32BigEndian(b, (uint)data.Length);
			s.Write(b);
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(typed);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in typed)
			{
				crc ^= x;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			BinaryPrimitives.WriteUInt32BigEndian(b, ~crc);
			s.Write(b);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	/// <summary>A blank movie: nothing is shown.</summary>
	public class MovieTexture : Texture
	{
		public bool loop;
		public AudioClip audioClip = new AudioClip();
		public void Play() { }
		public void Stop() { }
	}

	public class Sprite : Object { }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		/// <summary>No renderer: nothing is drawn.</summary>
		public void Render() { }

		/// <summary>A plain projection of the point onto the screen, orthographic or perspective.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float half = orthographic ? orthographicSize : Math.Max(local.z, 0.01f) * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((local.x / (half * aspect) + 1f) * Screen.width / 2f, (local.y / half + 1f) * Screen.height / 2f, local.z);
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>No one can hear it here: nothing plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play() { }
		public void Stop() { }
	}

	/// <summary>No renderer: nothing is emitted.</summary>
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public void Emit(int count) { }
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>
	/// Bools, and triggers that enter the state of the same name: its behaviours get OnStateEnter,
	/// and OnStateExit once the state's length has run in scaled time.
	/// </summary>
	public class Animator : Behaviour
	{
		public class State { public string name; public float length; public StateMachineBehaviour[] behaviours; }

		public List<State> states = new List<State>();
		[NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[NonSerialized] State current;
		[NonSerialized] float enteredAt;
		[NonSerialized] static readonly List<Animator> all = new List<Animator>();

		public Animator()
		{
			if (all.Count == 0) Engine.AnimationStep += StepAll;
			all.Add(this);
		}

		/// <summary>For the start, as the animator controller asset: a state, its length and its behaviours.</summary>
		public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
		{
			states.Add(new State { name = name, length = length, behaviours = behaviours });
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = 23;
				foreach (char c in name) h = h * 31 + c;
				return h;
			}
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { bools[id] = value; }

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id)
		{
			if (!gameObject.activeInHierarchy) return;
			State next = states.FirstOrDefault(s => StringToHash(s.name) == id);
			if (next == null) return;
			Exit();
			current = next;
			enteredAt = Time.time;
			foreach (StateMachineBehaviour b in next.behaviours) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}

		void Exit()
		{
			State s = current;
			current = null;
			if (s != null) foreach (StateMachineBehaviour b in s.behaviours) b.OnStateExit(this, new AnimatorStateInfo(), 0);
		}

		static void StepAll()
		{
			all.RemoveAll(a => a.destroyed);
			foreach (Animator a in all.ToList())
			{
				if (a.go == null || a.current == null) continue;
				if (!a.gameObject.activeInHierarchy) { a.current = null; continue; }
				if (a.enabled && Time.time - a.enteredAt >= a.current.length)
				{
					try { a.Exit(); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
		}
	}
}
