// Stand-in for the Unity player: levels and prefabs, the frame loop, messages by name, and the screen as text.
// Also Time, Input, Screen, Debug, Application and Resources, which read and drive that loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Every frame lasts exactly 0.02 s of simulated time, unlike the Unity player, whose frame
		/// times vary with real time.
		/// </summary>
		const float FrameTime = 0.02f;
		public static bool QuitRequested;
		internal static List<GameObject> roots = new List<GameObject>();
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static bool building;
		internal static int frame;
		static int enables;
		static bool inFrame;
		static int pendingLevel = -1;
		static double fixedTime;
		static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void RegisterLevel(int index, Action build) { levels[index] = build; }

		// A prefab is not part of the scene: it gets no messages and is only cloned.
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			roots.Remove(prefab);
			prefabs[path] = prefab;
		}

		// Destroys the level's objects (OnDestroy), builds the level again, then wakes its active objects.
		// Called during a frame, it waits for the end of that frame, as Unity does.
		public static void LoadLevel(int index)
		{
			if (inFrame) { pendingLevel = index; return; }
			foreach (var g in roots.ToArray()) DestroyNow(g);
			doomed.Clear();
			building = true;
			try { levels[index](); }
			finally { building = false; }
			foreach (var g in roots.ToArray()) AwakeTree(g);
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n && !QuitRequested; i++) Frame();
		}

		public static void Press(KeyCode key) { Input.nextDown.Add(key); }
		public static void Release(KeyCode key) { Input.nextUp.Add(key); }

		public static void Broadcast(string message, object arg)
		{
			foreach (var c in Components()) if (c is MonoBehaviour) Call(c, message, arg);
		}

		// The message to every script on the object; false when none has it.
		public static bool Send(GameObject g, string message, object arg)
		{
			bool found = false;
			foreach (var c in g.components.ToArray())
				if (!c.destroyed && c is MonoBehaviour) found |= Call(c, message, arg);
			return found;
		}

		public static GameObject FindAny(string name) { return Search(g => g.name == name, true); }

		public static string Show()
		{
			var sb = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "time {0:0.00} s", Time.time));
			if (Time.timeScale != 1) sb.Append(", time scale " + Time.timeScale);
			if (RenderSettings.skybox != null) sb.Append(", sky " + RenderSettings.skybox.name + ", fog " + RenderSettings.fogColor);
			sb.AppendLine();
			foreach (var g in roots) Print(sb, g, 0);
			return sb.ToString();
		}

		static void Print(StringBuilder sb, GameObject g, int depth)
		{
			if (!g.active) return;
			sb.Append(' ', depth * 2).Append(g.name);
			foreach (var c in g.components)
			{
				var s = c.Shows();
				if (s != null) sb.Append("  ").Append(s);
			}
			sb.AppendLine();
			foreach (var t in g.transform.children) Print(sb, t.gameObject, depth + 1);
		}

		static void Frame()
		{
			inFrame = true;
			frame++;
			Time.unscaledDeltaTime = FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.timeAsDouble += Time.deltaTime;
			Input.NextFrame();
			var all = Components();
			foreach (var c in all)
				if (c is MonoBehaviour m && m.enabled && !m.started && Alive(m))
				{
					m.started = true;
					Call(m, "Start");
				}
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				var dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each(all, "FixedUpdate");
				Physics.Step(all);
				Time.deltaTime = dt;
			}
			Each(all, "Update");
			foreach (var c in all)
				if (c is MonoBehaviour m)
					foreach (var co in m.coroutines.ToArray())
					{
						if (!Alive(m) || !m.coroutines.Contains(co)) continue;
						co.Tick();
						if (co.done) m.coroutines.Remove(co);
					}
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.timeAsDouble)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
			inFrame = false;
			if (pendingLevel >= 0)
			{
				var level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
		}

		static void Each(List<Component> all, string message)
		{
			foreach (var c in all)
				if (c is MonoBehaviour m && m.started && m.enabled && Alive(m)) Call(m, message);
		}

		internal static bool Alive(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy; }

		// The message is looked up on the most derived class that declares it, whatever its access.
		internal static bool Call(Component c, string name, object arg = null)
		{
			var key = (c.GetType(), name);
			MethodInfo mi;
			if (!methods.TryGetValue(key, out mi))
			{
				for (var t = c.GetType(); t != null && mi == null; t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[key] = mi;
			}
			if (mi == null) return false;
			var ps = mi.GetParameters();
			try
			{
				mi.Invoke(c, ps.Length == 0 ? null : new[] { Arg(arg, ps[0].ParameterType) });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException);
			}
			return true;
		}

		static object Arg(object arg, Type type)
		{
			if (type.IsInstanceOfType(arg)) return arg;
			if (arg is string s && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		internal static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		internal static bool InScene(GameObject g)
		{
			var t = g.transform;
			while (t.parent != null) t = t.parent;
			return roots.Contains(t.gameObject);
		}

		internal static void AwakeTree(GameObject g)
		{
			if (!g.activeInHierarchy || !InScene(g)) return;
			foreach (var c in Tree(g, true).ToList())
				if (!c.destroyed && c.gameObject.activeInHierarchy)
				{
					c.enabledAt = ++enables;
					Awake(c);
				}
		}

		static IEnumerable<GameObject> Objects(GameObject g, bool activeOnly)
		{
			if (activeOnly && !g.active) yield break;
			yield return g;
			foreach (var t in g.transform.children.ToArray())
				foreach (var o in Objects(t.gameObject, activeOnly)) yield return o;
		}

		internal static IEnumerable<Component> Tree(GameObject g, bool activeOnly = false)
		{
			return Objects(g, activeOnly).SelectMany(o => o.components.ToArray());
		}

		// The components of the active objects in the scene, in the order in which they became active.
		internal static List<Component> Components()
		{
			return roots.ToArray().SelectMany(g => Tree(g, true)).OrderBy(c => c.enabledAt).ToList();
		}

		internal static GameObject Search(Func<GameObject, bool> match, bool inactiveToo)
		{
			return roots.ToArray().SelectMany(g => Objects(g, !inactiveToo)).FirstOrDefault(match);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null) doomed.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
		}

		static void DestroyNow(Object o)
		{
			if (o == null) return;
			var g = o as GameObject;
			if (g == null)
			{
				Kill(o);
				if (o is Component c) c.gameObject.components.Remove(c);
				return;
			}
			var objects = Objects(g, false).ToList();
			foreach (var x in objects) foreach (var c in x.components.ToArray()) Kill(c);
			foreach (var x in objects) x.destroyed = true;
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			else roots.Remove(g);
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is MonoBehaviour m)
			{
				m.coroutines.Clear();
				if (m.awoken) Call(m, "OnDestroy");
			}
			o.destroyed = true;
		}

		// Clones an object with its children and components; references inside the copied tree point at the copies.
		internal static Object Clone(Object o, Vector3? position, Quaternion? rotation)
		{
			var g = o as GameObject;
			if (g == null) return o.CloneRaw();
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(g, null, map);
			foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
			if (position != null)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			// While a level is building, a clone gets no Awake here, whereas Unity's Instantiate
			// calls Awake at once.
			if (!building) AwakeTree(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name + (parent == null ? "(Clone)" : "")) { tag = src.tag, layer = src.layer, active = src.active };
			if (parent != null) dst.transform.SetParentRaw(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			if (parent == null)
			{
				dst.transform.position = src.transform.position;
				dst.transform.rotation = src.transform.rotation;
			}
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (var c in src.components)
				if (!(c is Transform))
				{
					var k = (Component)c.CloneRaw();
					k.awoken = k.started = false;
					k.Cloned();
					dst.Attach(k);
					map[c] = k;
				}
			foreach (var t in src.transform.children.ToArray()) CloneTree(t.gameObject, dst.transform, map);
			return dst;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			// Only plain Object fields and arrays are remapped. References held in lists keep
			// pointing at the original, whereas Unity's Instantiate also remaps serialized lists.
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(c);
					Object to;
					if (v is Object ov && map.TryGetValue(ov, out to)) f.SetValue(c, to);
					else if (v is Object[] arr)
					{
						var a = (Object[])arr.Clone();
						for (int i = 0; i < a.Length; i++)
							if (!ReferenceEquals(a[i], null) && map.TryGetValue(a[i], out to)) a[i] = to;
						f.SetValue(c, a);
					}
				}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float time { get { return (float)timeAsDouble; } }
		public static int frameCount { get { return Host.frame; } }
		internal static double timeAsDouble;
		/// <summary>
		/// Both fields advance by the fixed frame step, so realtimeSinceStartup counts simulated
		/// frames rather than wall-clock time as in Unity.
		/// </summary>
		internal static float unscaledDeltaTime, realtimeSinceStartup;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		internal static void NextFrame()
		{
			down = nextDown;
			up = nextUp;
			nextDown = new HashSet<KeyCode>();
			nextUp = new HashSet<KeyCode>();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1000 by 700, unlike Unity, which reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1000; } }
		public static int height { get { return 700; } }
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard output, so log lines appear among the printed screen text.
		/// </summary>
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>
		/// This is a WolfGame folder under local application data, created at first use and
		/// settable. Unity's persistentDataPath is read-only.
		/// </summary>
		public static string persistentDataPath { get; set; } =
			Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "WolfGame")).FullName;

		/// <summary>
		/// Only ru, uk and be are recognised, and anything else gives English. The property is also
		/// settable, unlike Unity's read-only one.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = Language(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

		static SystemLanguage Language(string code)
		{
			return code == "ru" ? SystemLanguage.Russian : code == "uk" ? SystemLanguage.Ukrainian : code == "be" ? SystemLanguage.Belarusian : SystemLanguage.English;
		}

		/// <summary>
		/// Only prints a line and raises QuitRequested, which stops Host.Run and the command loop,
		/// whereas Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("[Application] quit");
			Host.QuitRequested = true;
		}

		/// <summary>
		/// Prints the URL, where Unity would open it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
		public static void LoadLevel(int index) { Host.LoadLevel(index); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A prefab the start registered under the path, else a text asset from the output's Resources folder.
		public static Object Load(string path, Type type)
		{
			Object o;
			if (Host.prefabs.TryGetValue(path, out o) && type.IsInstanceOfType(o)) return o;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
		}

		/// <summary>
		/// Makes a new empty asset named after the path instead of loading Unity's built-in one.
		/// </summary>
		public static Object GetBuiltinResource(Type type, string path)
		{
			var o = (Object)Activator.CreateInstance(type);
			o.name = Path.GetFileNameWithoutExtension(path);
			return o;
		}
	}
}
