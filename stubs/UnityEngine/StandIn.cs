// The host's side of the engine stand-in (not Unity API): scenes, prefabs, frames, input, read-outs and settings.
// This is not Unity: the Player example and the tests drive the game through this one class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class StandIn
	{
		/// <summary>レベル名 → シーンを組み立てる処理</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Resources のパス → プレハブ(登録するとシーンから外れ、Awake も Find もされない)</summary>
		public static readonly PrefabTable Prefabs = new PrefabTable();

		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> AndroidCalls = new List<string>();
		public static readonly List<string> Achievements = new List<string>();
		public static readonly List<string> Scores = new List<string>();
		public static readonly List<string> Logs = new List<string>();
		/// <summary>スクリプトで起きた例外(Unity と同じく記録して続ける)</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitAsked { get; internal set; }

		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "gravity-tunnel");
		public static bool EditMode;
		/// <summary>エディタで再生中 (false なら端末の処理が走る)</summary>
		public static bool InEditor = true;
		public static bool SignInAllowed = true;
		internal static bool signedIn;
		public static Action<string> Output = Console.WriteLine;

		internal static void Print(string line) { Logs.Add(line); if (Output != null) Output(line); }
		internal static void Fail(Exception e) { Errors.Add(e); Print("Exception: " + e); }

		/// <summary>組み立て中は Awake を止め、終わってから作った順に Awake / OnEnable を呼ぶ</summary>
		public static void Build(Action builder) { World.Held(() => { builder(); return 0; }); }

		/// <summary>パスでオブジェクトを探す(非アクティブも。"[n]" は n 番目の子)</summary>
		public static GameObject Find(string path)
		{
			Transform t = null;
			foreach (var part in path.Split('/'))
			{
				var pool = t == null ? World.objects.Where(g => g.transform.parent == null).Select(g => g.transform) : t.children;
				t = part.StartsWith("[") && part.EndsWith("]") ? pool.ElementAtOrDefault(int.Parse(part.Trim('[', ']'))) : pool.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t.gameObject;
		}

		public static void Frame() { World.Frame(); AdvanceInput(); }
		/// <summary>
		/// Always 60 frames per simulated second; Application.targetFrameRate is never read, unlike
		/// Unity, which paces frames by it.
		/// </summary>
		public static void Run(float seconds) { for (int i = 0, n = (int)Math.Round(seconds * 60f); i < n && !QuitAsked; i++) Frame(); }

		// ---- 入力 ----
		public static void Touch(TouchPhase phase, Vector2 position, int fingerId = 0)
		{
			var i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
			var touch = new Touch { fingerId = fingerId, position = position, phase = phase };
			if (i < 0) Input.touchList.Add(touch); else Input.touchList[i] = touch;
		}
		/// <summary>マウス: ボタンの状態が変わればその 1 フレームだけ Down / Up、同じなら移動だけ</summary>
		public static void Mouse(int button, bool down, Vector2 position)
		{
			Input.mousePosition = position;
			if (Input.mouseHeld[button] == down) return;
			if (down) Input.mouseDown[button] = true; else Input.mouseUp[button] = true;
			Input.mouseHeld[button] = down;
		}
		public static void Key(KeyCode key) { Input.keysDown.Add(key); }
		public static void ClickGui(string label) { GUI.clicked.Add(label); }
		public static void Pause(bool paused)
		{
			World.Broadcast("OnApplicationPause", paused, true);
			World.Broadcast("OnApplicationFocus", !paused, true);
		}

		static void AdvanceInput()
		{
			Input.touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < Input.touchList.Count; i++)
			{
				var t = Input.touchList[i];
				t.phase = TouchPhase.Stationary;
				Input.touchList[i] = t;
			}
			Input.keysDown.Clear();
			Array.Clear(Input.mouseDown, 0, 3);
			Array.Clear(Input.mouseUp, 0, 3);
			GUI.clicked.Clear();
		}

		/// <summary>テストの間で全てを空にする</summary>
		public static void Reset()
		{
			World.Reset();
			Scenes.Clear(); Prefabs.Clear();
			OpenedUrls.Clear(); AndroidCalls.Clear(); Achievements.Clear(); Scores.Clear(); Logs.Clear(); Errors.Clear();
			QuitAsked = false; EditMode = false; InEditor = true; SignInAllowed = true; signedIn = false;
			Input.touchList.Clear(); Input.keysDown.Clear(); Input.mousePosition = Vector3.zero;
			Array.Clear(Input.mouseHeld, 0, 3); Array.Clear(Input.mouseDown, 0, 3); Array.Clear(Input.mouseUp, 0, 3);
			GUI.clicked.Clear();
			Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.frameCount = 0; Time.timeScale = 1f;
			Screen.SetResolution(768, 1024, false);
			Application.loadedLevelName = "";
			PlayerPrefs.Forget();
			Social.Active = new SocialPlatforms.Local();
		}
	}

	public class PrefabTable : Dictionary<string, GameObject>
	{
		public new GameObject this[string path]
		{
			get { return base[path]; }
			set { MarkAsset(value); base[path] = value; }
		}
		static void MarkAsset(GameObject go)
		{
			go.asset = true;
			World.objects.Remove(go);
			foreach (var t in go.transform.children) MarkAsset(t.gameObject);
		}
	}
}
