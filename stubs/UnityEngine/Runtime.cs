// Stand-in for the Unity engine (Time, Input, Screen, SystemInfo, Application, Debug, Resources, PlayerPrefs, yield instructions, attributes).
// This is not Unity: a plain replacement that runs the game's scripts the way Unity runs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Fixed at 1/60 s and hidden from scripts. Unity's Time.fixedDeltaTime is public and
		/// settable, and it is 0.02 s by default.
		/// </summary>
		internal const float fixedDeltaTime = 1f / 60f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static readonly List<Touch> touchList = new List<Touch>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		/// <summary>
		/// True only while a touch is held. Unity reports whether the device supports touch at all.
		/// </summary>
		public static bool touchSupported { get { return touchList.Count > 0; } }
		public static bool anyKey { get { return keysDown.Count > 0 || mouseHeld.Any(b => b) || touchList.Count > 0; } }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 768;
		public static int height { get; internal set; } = 1024;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		/// <summary>
		/// Takes effect at once. Unity applies a resolution change only after the current frame
		/// ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "stand-in device"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.GetHashCode().ToString("x8"); } }
	}

	public class AsyncOperation
	{
		public bool allowSceneActivation;
		internal string level;
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static bool isPlaying { get { return !StandIn.EditMode; } }
		public static bool isEditor { get { return StandIn.InEditor; } }
		public static string loadedLevelName { get; internal set; } = "";
		// Unity ではこのフォルダは常にある
		public static string persistentDataPath { get { return Directory.CreateDirectory(StandIn.persistentDataPath).FullName; } }

		public static void LoadLevel(string name) { World.pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { level = name };
			World.asyncLoads.Add(op);
			return op;
		}
		public static void OpenURL(string url) { StandIn.OpenedUrls.Add(url); StandIn.Print("OpenURL: " + url); }
		/// <summary>
		/// Acts even when isEditor is true: it broadcasts OnApplicationQuit, saves PlayerPrefs and
		/// sets QuitAsked. Unity ignores Application.Quit in the editor.
		/// </summary>
		public static void Quit()
		{
			World.Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
			StandIn.QuitAsked = true;
			StandIn.Print("Application.Quit");
		}
		// 描画はないので、画面サイズの白紙の PNG を書き出す
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { StandIn.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Resources
	{
		static string Dir { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (StandIn.Prefabs.TryGetValue(path, out prefab))
				return typeof(Component).IsAssignableFrom(type) ? prefab.components.FirstOrDefault(type.IsInstanceOfType) : prefab;
			var file = Path.Combine(Dir, path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
			{
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file + ".json"));
				foreach (var p in json.Properties())
				{
					var f = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
					if (f != null) f.SetValue(so, p.Value.ToObject(f.FieldType));
				}
				so.name = Path.GetFileName(path);
				return so;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			// Any path gives a fresh asset of these three types, even when no file is behind it.
			// Unity's Resources.Load returns null for a path it cannot find.
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip))
			{
				var art = type == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
				art.name = path;
				return art;
			}
			return null;
		}
	}

	/// <summary>persistentDataPath のファイルに保存する</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}
		internal static void Forget() { values = null; }

		static string Get(string key, string type)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(2) : null;
		}
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Values[key] = "i:" + value; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Values[key] = "s:" + value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), Newtonsoft.Json.JsonConvert.SerializeObject(Values));
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The constructor discards the required type and AddComponent never reads this attribute, so
	/// required components are not added the way Unity adds them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
