// Stand-in for the Unity engine (UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject).
// This is not Unity: a plain replacement that runs the game's scripts the way Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return World.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) World.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the hierarchy even when target sits lower down. Unity instead logs
			// a warning and does nothing unless target is a root GameObject or a component on one.
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type) { return World.AllComponents(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return World.AllComponents(typeof(T)).Cast<T>().ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		/// <summary>
		/// Walks up through inactive objects as well. Unity by default returns only components on
		/// active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) { var c = t.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool enableSent;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && go.activeInHierarchy) World.Enable(this, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartRoutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return World.StartRoutine(this, World.Send(this, methodName) as IEnumerator); }
		public void StopAllCoroutines() { World.StopRoutines(this); }
		public void Invoke(string methodName, float time) { World.invokes.Add(new World.Timer { owner = this, name = methodName, at = Time.time + time }); }
		public void CancelInvoke(string methodName) { World.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		Transform trans;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			this.components.Add(trans);
			World.Register(this);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// A plain field that takes any string. Unity's tag property throws when it is set to a tag
		/// that is not defined in the tag manager.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			if (!value) { World.Deactivate(this); active = false; }
			else { active = true; if (activeInHierarchy) World.Wake(this, true); }
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) return ReplaceTransform(new RectTransform());
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy && !asset) World.Wake(this, false);
			return c;
		}

		Transform ReplaceTransform(RectTransform r)
		{
			r.go = this;
			r.CopyFrom(trans);
			components[0] = r;
			trans = r;
			return r;
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && World.Find(c.GetType(), methodName) != null) { received = true; World.Send(c, methodName, value, value != null); }
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in World.objects.ToArray())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A tag that no object carries gives an empty array here, and null from FindWithTag. Unity
		/// throws when the tag is not defined at all.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return World.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
