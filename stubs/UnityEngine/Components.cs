// Stand-in for the rest of Unity that the scripts touch: camera, animator, sound, assets, text mesh, light,
// render settings, particles, key codes and languages. Nothing is drawn or played: the screen text shows them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// The enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				var g = Host.Search(o => o.tag == "MainCamera" && o.GetComponent<Camera>() != null && o.GetComponent<Camera>().enabled, false);
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		internal override string Shows() { return "fov " + fieldOfView.ToString("0.#", CultureInfo.InvariantCulture) + " turned " + transform.eulerAngles; }
	}

	public class Animator : Behaviour
	{
		static Dictionary<int, string> names = new Dictionary<int, string>();
		Dictionary<int, object> values = new Dictionary<int, object>();

		public static int StringToHash(string name)
		{
			int h = name.Aggregate(17, (a, ch) => a * 31 + ch);
			names[h] = name;
			return h;
		}

		public void SetBool(int id, bool value) { values[id] = value; }
		public void SetFloat(int id, float value) { values[id] = value; }
		public void Update(float deltaTime) { }
		internal override void Cloned() { values = new Dictionary<int, object>(); }

		internal override string Shows()
		{
			var on = values.Where(v => v.Value is bool b && b).Select(v => names[v.Key]).ToList();
			return on.Count == 0 ? null : "[" + string.Join(",", on) + "]";
		}
	}

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("[Sound] " + clip.name); }
	}

	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Material : Object { }
	public class Font : Object { }
	public class TextAsset : Object { public string text { get; internal set; } }

	public class ParticleSystem : Component
	{
		public float startRotation;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		internal override string Shows() { return text == "" ? null : "\"" + text + "\""; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		internal override string Shows() { return "color " + color; }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static Color fogColor { get; set; }
	}

	public enum KeyCode { Escape, W, Q, E }
	public enum SystemLanguage { English, Russian, Ukrainian, Belarusian }
}

namespace UnityEngine.Audio
{
	// Named by a using in Account.cs; nothing uses it.
	public class AudioMixer : Object { }
}
