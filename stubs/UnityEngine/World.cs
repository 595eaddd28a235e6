// Stand-in for the Unity engine: the player loop (messages, activation, coroutines, invokes, destroy, scene loading, Instantiate).
// This is not Unity: a plain replacement that runs the game's scripts the way Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Frame call steps the objects through Unity's message order, resumes coroutines, and
	/// runs invokes, delayed destroys and scene loads. Instantiate is served by cloning objects and
	/// copying their serialized fields.
	/// </summary>
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		internal static string pendingLevel;
		static List<GameObject> building;
		static int hold;

		internal class Timer { public MonoBehaviour owner; public string name; public float at; }
		internal class Routine
		{
			public MonoBehaviour owner; public IEnumerator body; public object wait; public float until; public int frame;
			public Coroutine handle = new Coroutine();
		}

		internal static void Reset()
		{
			// 前の世界のオブジェクトは破棄されたものとして扱う (static に残った参照が == null になる)
			foreach (var go in objects.Concat(StandIn.Prefabs.Values).ToList()) Forget(go);
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); asyncLoads.Clear();
			pendingLevel = null; building = null; hold = 0; cache.Clear();
		}

		static void Forget(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			foreach (var t in go.transform.children) Forget(t.gameObject);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (building != null) building.Add(go);
		}

		// Awake を止めたまま作り、最後に作った順で Awake / OnEnable を呼ぶ
		internal static T Held<T>(Func<T> make)
		{
			if (hold++ == 0) building = new List<GameObject>();
			T result;
			List<GameObject> made;
			try { result = make(); }
			finally { made = --hold == 0 ? building : null; if (made != null) building = null; }
			if (made != null) foreach (var go in made) if (go.activeInHierarchy && !go.asset) Wake(go, false);
			return result;
		}

		internal static void Wake(GameObject go, bool children)
		{
			if (hold > 0) return;
			foreach (var c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c.destroyed) continue;
				if (!c.awoken && c is MonoBehaviour) { c.awoken = true; Send(c, "Awake"); }
				c.awoken = true;
				var b = c as Behaviour;
				if (b != null && b.enabled && !b.enableSent && go.activeInHierarchy) Enable(b, true);
			}
			if (children) foreach (var t in go.transform.children.ToArray()) if (t.gameObject.activeInHierarchy) Wake(t.gameObject, true);
		}

		internal static void Enable(Behaviour b, bool on)
		{
			if (b.enableSent == on) return;
			b.enableSent = on;
			if (b is Animator) ((Animator)b).played = 0f;
			if (b is MonoBehaviour) Send(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void Deactivate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
			foreach (var c in go.components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.enableSent) Enable(b, false);
				var m = c as MonoBehaviour;
				if (m != null) StopRoutines(m);
			}
		}

		internal static IEnumerable<Component> AllComponents(Type type)
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToList();
		}

		// ---- メッセージ ----
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return cache[key] = m;
		}

		internal static object Send(Component c, string name, object arg = null, bool hasArg = false)
		{
			if (StandIn.EditMode && !c.GetType().IsDefined(typeof(ExecuteInEditMode), true)) return null;
			var m = Find(c.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			object result = null;
			try
			{
				result = m.Invoke(c, ps.Length == 0 ? null : new[] { hasArg ? arg : Default(ps[0].ParameterType) });
			}
			catch (TargetInvocationException e) { StandIn.Fail(e.InnerException); }
			catch (ArgumentException e) { StandIn.Fail(e); }
			var routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, routine);
			return result;
		}
		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		internal static void Broadcast(string name, object arg, bool hasArg)
		{
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Send(c, name, arg, hasArg);
		}

		// ---- コルーチン ----
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (body == null) { r.handle.done = true; return r.handle; }
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			bool more = false;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { StandIn.Fail(e); }
			if (!more) { r.handle.done = true; routines.Remove(r); return; }
			r.wait = r.body.Current;
			r.frame = Time.frameCount;
			var w = r.wait as WaitForSeconds;
			if (w != null) r.until = Time.time + w.seconds;
		}

		internal static void StopRoutines(MonoBehaviour owner)
		{
			foreach (var r in routines.Where(r => r.owner == (object)owner).ToList()) { r.handle.done = true; routines.Remove(r); }
		}

		static void Resume(Func<Routine, bool> ready)
		{
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && ready(r)) Step(r);
		}

		static bool Ordinary(Routine r)
		{
			var w = r.wait;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (w is WaitForSeconds) return Time.time >= r.until;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return r.frame < Time.frameCount;
		}

		// ---- フレーム ----
		static List<MonoBehaviour> Behaviours()
		{
			return objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToList();
		}
		static IEnumerable<MonoBehaviour> Running() { return Behaviours().Where(m => m.started).ToList(); }
		static void Call(IEnumerable<MonoBehaviour> list, string name)
		{
			foreach (var m in list) if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Send(m, name);
		}

		internal static void Frame()
		{
			WWW.WaitWhileLoading();
			Time.frameCount++;
			// Every frame advances by exactly 1/60 second of unscaled time, whatever real time has
			// passed, unlike Unity, which measures the real frame time.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.unscaledTime += Time.unscaledDeltaTime;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			if (Time.timeScale > 0f)
			{
				// FixedUpdate and the 2D physics step run exactly once per frame whenever time
				// scale is positive. Unity ties them to its fixed time step, so a frame there may
				// have none or several.
				Call(Running(), "FixedUpdate");
				foreach (Rigidbody2D body in AllComponents(typeof(Rigidbody2D))) body.Step();
				Resume(r => r.wait is WaitForFixedUpdate);
			}
			foreach (var m in Behaviours())
			{
				if (m.started || !m.awoken || m.destroyed || !m.enabled || !m.gameObject.activeInHierarchy) continue;
				m.started = true;
				Send(m, "Start");
			}
			Call(Running(), "Update");
			Resume(Ordinary);
			foreach (var t in invokes.ToArray())
				if (t.at <= Time.time && invokes.Remove(t) && !t.owner.destroyed) Send(t.owner, t.name);
			foreach (Animator animator in AllComponents(typeof(Animator))) if (animator.enabled) animator.Advance();
			Call(Running(), "LateUpdate");
			Call(Running(), "OnGUI");
			Resume(r => r.wait is WaitForEndOfFrame);

			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			var op = asyncLoads.FirstOrDefault(a => a.allowSceneActivation);
			if (op != null) { asyncLoads.Remove(op); pendingLevel = op.level; op.isDone = true; }
			if (pendingLevel != null)
			{
				var level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
			}
		}

		static void LoadNow(string level)
		{
			// Root objects are destroyed and the level name changes even when the scene turns out
			// not to be registered. Unity instead logs an error and leaves the current scene in
			// place.
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
			Application.loadedLevelName = level;
			Action build;
			StandIn.Print("LoadLevel: " + level);
			if (StandIn.Scenes.TryGetValue(level, out build)) StandIn.Build(build);
			else StandIn.Print("Scene \"" + level + "\" is empty (not registered)");
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				var b = c as Behaviour;
				if (b != null && b.enableSent) Enable(b, false);
				if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
				Forget(c);
				c.gameObject.components.Remove(c);
				return;
			}
			var go = obj as GameObject;
			if (go == null) { obj.destroyed = true; return; }
			Deactivate(go);
			foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
			foreach (var comp in go.components.ToArray())
			{
				if (comp.awoken && comp is MonoBehaviour) Send(comp, "OnDestroy");
				Forget(comp);
			}
			go.transform.Detach();
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			var m = c as MonoBehaviour;
			if (m == null) return;
			StopRoutines(m);
			invokes.RemoveAll(i => i.owner == (object)m);
		}

		// ---- Instantiate: Unity がシリアライズするものを複製する ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(new RefEq());
			return Held(() =>
			{
				var copy = CloneTree(src, map);
				copy.name += "(Clone)";
				foreach (var pair in map.ToList())
				{
					var from = pair.Key as Component;
					if (from != null && !(from is Transform)) CopyFields(from, pair.Value, map, from.GetType());
				}
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				return original is GameObject ? copy : (Object)map[original];
			});
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, active = src.active };
			map[src] = go;
			if (src.transform is RectTransform) go.AddComponent<RectTransform>();
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
			}
			foreach (var t in src.transform.children)
			{
				var child = CloneTree(t.gameObject, map);
				child.transform.Detach();
				var local = child.transform.localPosition;
				child.transform.SetParent(go.transform);
				child.transform.localPosition = local;
				child.transform.localScale = t.localScale;
				child.transform.localRotation = t.localRotation;
			}
			return go;
		}

		static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type)
		{
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!IsEngine(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value;
					if (CopyValue(f.GetValue(from), f.FieldType, map, IsEngine(t), out value)) f.SetValue(to, value);
				}
			}
		}

		static bool CopyValue(object v, Type type, Dictionary<object, object> map, bool engine, out object result)
		{
			result = v;
			if (v == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
			if (v is Object) { object m; if (map.TryGetValue(v, out m)) result = m; return true; }
			if (type.IsArray)
			{
				var a = (Array)v; var et = type.GetElementType();
				var copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), et, map, engine, out e)) copy.SetValue(e, i); }
				result = copy; return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = type.GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v) { object e; if (CopyValue(item, et, map, engine, out e)) copy.Add(e); }
				result = copy; return true;
			}
			if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
			{
				var t = v.GetType();
				var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
				CopyFields(v, copy, map, t);
				result = copy; return true;
			}
			return false;
		}

		class RefEq : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
