/*
 * Base class for the game tests. Each test gets a fresh StandIn world and its own temporary save
 * folder, and any script error recorded during the test fails it in Dispose. It also gives
 * reflection helpers for private fields, a Make that builds components like a scene would, and the
 * routines that boot the game, write a save and play a stage up to its start.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in is one static world: each test empties it, gets its own persistentDataPath,
/// and boots the game the way the Player does.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// One server is shared by every test; Boot passes its Url to the Player.
	/// </summary>
	protected static readonly SuccessionServer Server = new SuccessionServer();
	/// <summary>
	/// The GUID in "N" form makes a separate folder for each test instance, so saves never carry
	/// over between tests.
	/// </summary>
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "gravity-tunnel-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		// Reset comes first so that it cannot clear the data path set just after it.
		StandIn.Reset();
		StandIn.Output = null;
		StandIn.persistentDataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		// 前のテストが残した static (Unity ではアプリを起動し直すと消える)
		SetStatic(typeof(TitleCtrl), "lastTouchedTime", 0f);
		SetStatic(typeof(GameControl), "isRetry", false);
	}

	public void Dispose()
	{
		// The errors are copied before Reset, which empties the list; the folder is deleted before
		// the assertion so that a failing test still cleans up.
		var errors = StandIn.Errors.ToList();
		StandIn.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
		// スクリプトの例外は Unity と同じく記録して続くが、テストでは失敗にする
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static object Get(object target, string field)
	{
		// Walks up the base types with DeclaredOnly, so private fields declared on a base class
		// are found too; if no type declares the field, MissingFieldException is thrown.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(field);
	}

	/// <summary>Player と同じ起動: 起動シーン、1 秒 (Title が読み込まれる)</summary>
	protected static void Boot()
	{
		Player.Boot(Server.Url);
		StandIn.Run(1f);
	}

	protected static GameObject Find(string path)
	{
		var go = StandIn.Find(path);
		Assert.True(go != null, "no object at " + path);
		return go;
	}

	protected static bool Active(string path) { return Find(path).activeInHierarchy; }

	protected static void Click(string path) { Player.Click(Find(path)); StandIn.Frame(); }

	protected static void Key(KeyCode key) { StandIn.Key(key); StandIn.Frame(); }

	protected static void Trigger(string path, string other) { Player.Trigger(Find(path), Find(other)); StandIn.Frame(); }

	protected static void RunUntil(Func<bool> condition, float maxSeconds = 10f)
	{
		// Steps at most maxSeconds × 60 frames (600 for the default 10 s, 120 for 2 s), stopping
		// early once the condition holds, then checks the condition once more.
		for (int i = 0; i < maxSeconds * 60 && !condition(); i++) StandIn.Frame();
		Assert.True(condition(), "timed out");
	}

	/// <summary>シーンにあるように組み立てる: inspector でインスペクタの値を入れてから Awake</summary>
	protected static T Make<T>(string name, Action<T> inspector = null, params Type[] more) where T : MonoBehaviour
	{
		T made = null;
		StandIn.Build(() =>
		{
			// Extra component types go to the GameObject constructor, so they exist before T is
			// added and before its Awake runs.
			made = new GameObject(name, more).AddComponent<T>();
			if (inspector != null) inspector(made);
		});
		return made;
	}

	protected static void Set(object target, string field, object value) { Scenes.Set(target, field, value); }

	protected static GameObject PlayerObject { get { return GameMgr.ObjectMgrIns().player; } }
	protected static GameObject CameraAndBG { get { return GameMgr.ObjectMgrIns().cameraAndBG; } }
	protected static AudioSource[] Sources { get { return StandIn.Find("SoundMgr").GetComponents<AudioSource>(); } }
	protected static AudioSource Bgm { get { return Sources[0]; } }
	/// <summary>
	/// Index 0 is the BGM source, and each SE_TYPE value v uses source 1 + v.
	/// </summary>
	protected static AudioSource Se(SoundMgr.SE_TYPE type) { return Sources[1 + (int)type]; }

	/// <summary>ゲーム自身のコードでセーブを作る: 0..lastOpen が開いていて、stars[i] 個の星</summary>
	protected static void SaveProgress(int lastOpen, params int[] stars)
	{
		var data = new DataMgr();
		// Stages 0 to lastOpen are opened, and the first stars.Length stages are cleared; for
		// example SaveProgress(0, 0) opens and clears stage 0 with no stars and a total of 0.
		for (int i = 0; i <= lastOpen; i++) data.stageDataList[i].isOpen = true;
		for (int i = 0; i < stars.Length; i++) { data.stageDataList[i].isCleared = true; data.stageDataList[i].starNum = stars[i]; data.totalStarNum += stars[i]; }
		data.SaveToLocal();
	}

	/// <summary>起動してステージを読み込み、スタートボタンを押して、スタートの円を回し終えるまで (PLAY)</summary>
	protected static void StartStage(int index)
	{
		Boot();
		// Two frames let the stage scene finish loading before the test waits up to 10 s for its
		// start button.
		Application.LoadLevel("stage" + index);
		StandIn.Run(2f / 60f);
		RunUntil(() => Active("UIViewParent/ButtonStart"));
		Click("UIViewParent/ButtonStart");
		// The start circle is triggered by "Player(Clone)", and play counts as started once the
		// pause button is enabled.
		Trigger("StartObject/GimmickBigCircle", "Player(Clone)");
		RunUntil(() => Find("UIViewParent/ButtonPause").GetComponent<UIButton>().isEnabled);
	}
}
