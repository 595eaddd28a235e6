/*
 * Keeps an on-screen log: a static queue of timestamped entries, capped in size, that one Debug
 * component draws on each GUI pass with a colour per severity. Instance reuses the cached
 * component, else finds one in the scene, else creates one under GarvevikSystem. PutLogOnScreen
 * appends entries and drops the oldest once the cap is reached. OnGUI draws them only while
 * on-screen display is switched on. The tag, visibility, alpha and capacity are static, so all
 * callers share them.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Garvevik{

	/// <summary>
	/// 画面ログの種類
	/// </summary>
	public enum DebugLogType { Normal, Warning, Error }

	/// <summary>
	/// 画面ログ 1 行
	/// </summary>
	public class LogObj
	{
		public DebugLogType lv;
		public string msg;
	}
	
	/// <summary>
	/// Debug.
	/// </summary>
	public class Debug : MonoBehaviour
	{
		static Debug instance;
	
		public static Debug Instance
		{
			get
			{
				// Looks the component up only while the cache is empty, trying the scene before
				// creating a new GameObject.
				if (instance == null)
				{
					instance = (Debug)GameObject.FindObjectOfType(typeof(Debug));
		
					if (instance == null)
					{
						instance = new GameObject ().AddComponent<Debug> (); 
						// Parents the new object under GarvevikSystem, which keeps itself across
						// scene loads, so this child stays with it.
						instance.transform.parent = GarvevikSystem.Instance.transform;
						instance.name = "Debug";
					}

				}

				return instance;
			}
		}

		public void Init() {
		}

		GUIStyle style;
		GUIStyleState styleState;
	
		
		// log on screen 
		static Queue logQueue = new Queue();
		/// <summary>
		/// Maximum number of queued entries; older ones are dropped first.
		/// </summary>
		static uint logCapacity = 20;

		/// <summary>
		/// Alpha used for every entry's text colour, whatever the severity.
		/// </summary>
		static float fontAlpha = 0.3f;
		static bool isOnScreen = false;
		static string Tag = string.Empty;

		public static void SetTag(string tag) {
			Tag = tag;
		}

		/// <summary>
		/// Prefixes the tag when one is set, e.g. Tag "Net" and msg "ok" give "[Net] ok".
		/// </summary>
		static string GetMessage(string msg) {
			if (string.IsNullOrEmpty (Tag)) {
				return msg;
			}

			return "[" + Tag + "] " + msg;
		}

		public static void SetDebugLogOnScreen(bool flg) { isOnScreen        = flg; }
		public static bool GetDebugLogOnScreen()         { return isOnScreen;          }

		public static void   Log           (string msg) {

			}

		public static void   LogWarning    (string msg) {

		}
		public static void   LogError      (string msg) {

		}
		
		public static void   SetLogOnScreenMaxCapacity(int max)   { logCapacity = (uint)max; }
		/// <summary>
		/// Values outside (0, 1] are ignored, so 0 or 1.5 leave the current alpha unchanged.
		/// </summary>
		public static void   SetLogOnScreenFontAlpha  (float alpha)  { if (0 < alpha && alpha <= 1) { fontAlpha = alpha; } }
		public static void   SetLogOnScreenClear()              { }

		static void PutLogOnScreen(DebugLogType lv, string msg)
		{
			// Removes at most one entry per call, so a queue already at 20 with capacity 20 drops
			// its oldest entry before the new one is added.
			if (logQueue.Count >= logCapacity) { logQueue.Dequeue(); }
			
			LogObj logObj;
			logObj      = new LogObj();
			logObj.lv   = lv;
			// Stamps local time to the millisecond, e.g. "14:03:27.512 msg".
			logObj.msg  = System.DateTime.Now.ToString("HH:mm:ss.fff") + " " + msg;
			logQueue.Enqueue(logObj);
		}

		// Use this for initialization
		void Start ()
		{
			style           = new GUIStyle();
			style.fontSize  = 20;
		}

		void OnGUI ()
		{
			if (!isOnScreen) { return; }

			// A depth this low draws the log above OnGUI content that has a higher depth.
			GUI.depth = -1000;

			int cnt = 0;
			IEnumerator enumerator = logQueue.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// A fresh state for each entry, because the single shared style is reassigned per
				// line.
				GUIStyleState styleState = new GUIStyleState();
				
				LogObj logObj = (LogObj)enumerator.Current;
				
				// Lines are 20 px apart from y = 10, so the third entry (cnt 2) is drawn at y =
				// 50.
				Rect rect = new Rect(5, 10 + 20 * cnt++, Screen.width, Screen.height);
				
				switch (logObj.lv)
				{
				case DebugLogType.Warning: styleState.textColor = new Color(1, 1, 0, fontAlpha); break;
				case DebugLogType.Error:   styleState.textColor = new Color(1, 0, 0, fontAlpha); break;
				case DebugLogType.Normal:
				default:                   styleState.textColor = new Color(1, 1, 1, fontAlpha); break;
				}
				
				style.normal = styleState;
				GUI.Label(rect, logObj.msg, style);
			}
		}
	}

	class KDebug {
		public static void ASSERT(bool flg, string info = "") {
		
		}
	}
}
