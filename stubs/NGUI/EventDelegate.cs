// Replacement for NGUI's EventDelegate (NGUI is outside code that can't be had here). Written from the game's calls:
// an entry is a callback, or methodName on target, found by name as a Unity message is.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	[NonSerialized] Callback callback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { callback = call; }

	public void Execute()
	{
		if (callback != null) callback();
		else if (target && !string.IsNullOrEmpty(methodName)) World.Send(target, methodName);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray()) if (del != null) del.Execute();
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}
