// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool destroyed;

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj, float t = 0) { Host.Destroy(obj, t); }
		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Host.Clone(original, position, rotation); }
		internal Object CloneRaw() { return (Object)MemberwiseClone(); }
		/// <summary>
		/// Gives only the name; Unity's Object.ToString also appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.roots.Add(this);
		}

		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (!value)
			{
				foreach (var c in Host.Tree(this)) if (c is MonoBehaviour m) m.coroutines.Clear();
			}
			else if (activeInHierarchy && !Host.building) Host.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			if (!Host.building && activeInHierarchy) Host.Awake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}

		/// <summary>
		/// Checks the object's own components even when it is inactive; Unity's
		/// GetComponentInChildren without includeInactive returns components only from active
		/// objects.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			var t = GetComponent<T>();
			if (t != null) return t;
			foreach (var child in transform.children)
				if (child.gameObject.active && (t = child.gameObject.GetComponentInChildren<T>()) != null) return t;
			return default(T);
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!Host.Send(this, methodName, value)) Debug.Log("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		public static GameObject Find(string name) { return Host.Search(g => g.name == name, false); }
		public static GameObject FindWithTag(string tag) { return Host.Search(g => g.tag == tag, false); }
	}

	public class Component : Object
	{
		internal bool awoken, started;
		// When its object last became active in the scene: scripts are updated in that order.
		internal int enabledAt;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		// What the component shows on the screen as text; null shows nothing.
		internal virtual string Shows() { return null; }
		// Resets engine state that a clone must not share with its original.
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled here only stores the flag, while on a Unity script it also calls
		/// OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			coroutines.Add(c);
			c.Step();
			if (c.done) coroutines.Remove(c);
			return c;
		}

		public void StopAllCoroutines() { coroutines.Clear(); }
		internal override void Cloned() { coroutines = new List<Coroutine>(); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal bool done;
		int frame;
		double until;

		// Runs the routine to its next yield once what it waits for is over.
		internal void Tick()
		{
			if (Host.frame > frame && Time.timeAsDouble >= until) Step();
		}

		/// <summary>
		/// Only WaitForSeconds gets a wait of its own: every other yielded value, WaitForEndOfFrame
		/// and a nested Coroutine included, resumes on the next frame, whereas Unity resumes
		/// WaitForEndOfFrame late in the same frame and waits for a nested coroutine to finish.
		/// </summary>
		internal void Step()
		{
			if (!routine.MoveNext()) { done = true; return; }
			frame = Host.frame;
			var w = routine.Current as WaitForSeconds;
			until = w == null ? 0 : Time.timeAsDouble + w.seconds - 1e-6;
		}
	}

	public class Transform : Component
	{
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform p;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		internal Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }

		internal Vector3 TransformPoint(Vector3 v)
		{
			var l = lp + lr * Vector3.Scale(ls, v);
			return p == null ? l : p.TransformPoint(l);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			var v = Quaternion.Inverse(lr) * ((p == null ? w : p.InverseTransformPoint(w)) - lp);
			return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return p; }
			// Local scale is left as it is, unlike Unity, which also adjusts it to keep the world
			// scale.
			set
			{
				var pos = position;
				var rot = rotation;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (p != null) p.children.Remove(this);
			else Host.roots.Remove(gameObject);
			p = value;
			if (p != null) p.children.Add(this);
			else Host.roots.Add(gameObject);
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.Find(c => c.gameObject.name == part)) == null) return null;
			return t;
		}

		public void LookAt(Vector3 target)
		{
			var d = target - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
	}
}
