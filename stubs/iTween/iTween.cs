// Replacement for iTween (outside code that can't be had here), written from the game's calls: ValueTo with the keys
// from, to, time, delay, looptype (loop / pingPong), easetype (easeOutQuad) and onupdate; Stop(target, "value").
// The tween is a component on the target; each frame it sends the current value to onupdate by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad }
	public enum LoopType { none, loop, pingPong }

	string type;
	float from, to, time = 1f, delay, elapsed;
	LoopType loopType;
	EaseType easeType;
	string onUpdate;
	bool reverse, stopped;

	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tw = target.AddComponent<iTween>();
		tw.type = "value";
		tw.from = System.Convert.ToSingle(args["from"]);
		tw.to = System.Convert.ToSingle(args["to"]);
		if (args.Contains("time")) tw.time = System.Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tw.delay = System.Convert.ToSingle(args["delay"]);
		if (args.Contains("looptype")) tw.loopType = (LoopType)args["looptype"];
		if (args.Contains("easetype")) tw.easeType = (EaseType)args["easetype"];
		tw.onUpdate = (string)args["onupdate"];
	}

	public static void Stop(GameObject target, string type)
	{
		foreach (var tw in target.GetComponents<iTween>())
			if (tw.type == type) { tw.stopped = true; Destroy(tw); }
	}

	void Update()
	{
		if (stopped) return;
		if (delay > 0f) { delay -= Time.deltaTime; return; }
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = easeType == EaseType.easeOutQuad ? -t * (t - 2f) : t;
		float value = reverse ? Mathf.Lerp(to, from, eased) : Mathf.Lerp(from, to, eased);
		if (!string.IsNullOrEmpty(onUpdate)) gameObject.SendMessage(onUpdate, value);
		if (t < 1f) return;
		if (loopType == LoopType.none) { stopped = true; Destroy(this); return; }
		elapsed = 0f;
		if (loopType == LoopType.pingPong) reverse = !reverse;
	}
}
