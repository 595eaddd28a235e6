// The Player: plays the host's part for 重力トンネル (the engine stand-in has no editor, no scenes on disk and no device).
// It registers the scenes and prefabs, starts the transfer server stand-in, builds the boot scene, runs one second, then
// reads commands from standard input, one per line, until "quit" or the end of input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
	/// <summary>起動: シーンとプレハブを登録し、起動シーンを組み立てる</summary>
	public static void Boot(string serverUrl)
	{
		Scenes.Register(serverUrl);
		StandIn.Build(StandIn.Scenes["Boot"]);
	}

	public static int Main(string[] args)
	{
		using (var server = new SuccessionServer())
		{
			Boot(server.Url);
			StandIn.Run(1f);
			string line;
			while (!StandIn.QuitAsked && (line = Console.ReadLine()) != null)
			{
				var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				if (words[0] == "quit") break;
				try { Execute(words); }
				catch (Exception e) when (!(e is OutOfMemoryException)) { Console.WriteLine("! " + e.Message); }
			}
			PlayerPrefs.Save();
		}
		return 0;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find(string path)
	{
		var go = StandIn.Find(path);
		if (go == null) throw new ArgumentException("no object at " + path);
		return go;
	}

	/// <summary>NGUI か uGUI がそのオブジェクトに送るクリック</summary>
	public static void Click(GameObject go)
	{
		var button = go.GetComponent<UnityEngine.UI.Button>();
		if (button != null) { if (button.enabled && go.activeInHierarchy) button.onClick.Invoke(); return; }
		var collider = go.GetComponent<Collider>();
		if (collider == null || collider.enabled) go.SendMessage("OnClick");
	}

	/// <summary>物理の接触: other のコライダーが go のトリガーに入ってきた (無効なコライダーや非アクティブには届かない)</summary>
	public static void Trigger(GameObject go, GameObject other)
	{
		var collider = other.GetComponent<Collider2D>();
		if (collider == null) throw new ArgumentException(other.name + " has no Collider2D");
		var trigger = go.GetComponent<Collider2D>();
		if ((trigger == null || trigger.enabled) && collider.enabled && go.activeInHierarchy && other.activeInHierarchy)
			go.SendMessage("OnTriggerEnter2D", collider);
	}

	static void Execute(string[] w)
	{
		switch (w[0])
		{
			case "wait": StandIn.Run(Number(w[1])); return;
			case "click": Click(Find(w[1])); break;
			case "press": Find(w[1]).SendMessage("OnPress", true); break;
			case "release": Find(w[1]).SendMessage("OnPress", false); break;
			case "touch":
				var phase = w[1] == "began" ? TouchPhase.Began : w[1] == "moved" ? TouchPhase.Moved : TouchPhase.Ended;
				StandIn.Touch(phase, new Vector2(Number(w[2]), Number(w[3])));
				break;
			case "key": StandIn.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
			case "trigger": Trigger(Find(w[1]), Find(w[2])); break;
			case "input": Find(w[1]).GetComponent<UIInput>().value = string.Join(" ", w.Skip(2)); break;
			case "gui": StandIn.ClickGui(string.Join(" ", w.Skip(1))); break;
			case "show": Console.WriteLine(Show(Find(w[1]))); return;
			default: throw new ArgumentException("unknown command " + w[0]);
		}
		StandIn.Frame();
	}

	public static string Show(GameObject go)
	{
		var label = go.GetComponent<UILabel>();
		var sprite = go.GetComponent<UISprite>();
		return go.name + (go.activeInHierarchy ? " active" : " inactive") + " at " + go.transform.position
			+ (label != null ? " label \"" + label.text + "\"" : "") + (sprite != null ? " sprite " + sprite.spriteName : "");
	}
}
