// Stand-in for the Unity engine (WWW, WWWForm): real HTTP on a background thread.
// This is not Unity: a plain replacement; only loopback addresses are used here (a setting points the game at this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static int loading;
		static readonly object gate = new object();
		volatile bool done;

		public bool isDone { get { return done; } }
		public string error { get; private set; }
		public string text { get; private set; }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Interlocked.Increment(ref loading);
			new Thread(() => Load(url, postData, headers)) { IsBackground = true }.Start();
		}

		void Load(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(url);
				req.Proxy = null;
				req.Method = postData == null ? "GET" : "POST";
				foreach (var h in headers ?? new Dictionary<string, string>())
					if (h.Key == "Content-Type") req.ContentType = h.Value; else req.Headers[h.Key] = h.Value;
				if (postData != null) using (var s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
				using (var res = (HttpWebResponse)req.GetResponse())
				using (var r = new StreamReader(res.GetResponseStream(), Encoding.UTF8)) text = r.ReadToEnd();
			}
			catch (WebException e)
			{
				var res = e.Response as HttpWebResponse;
				if (res != null)
				{
					error = (int)res.StatusCode + " " + res.StatusDescription;
					using (var r = new StreamReader(res.GetResponseStream(), Encoding.UTF8)) text = r.ReadToEnd();
				}
				else error = e.Message;
			}
			catch (Exception e) { error = e.Message; }
			// The counter drops and waiting threads wake in one locked step, so WaitWhileLoading
			// stops its 17 ms wait as soon as a request ends.
			lock (gate) { done = true; Interlocked.Decrement(ref loading); Monitor.PulseAll(gate); }
		}

		// 通信中はフレームを実時間(1/60 秒)に合わせ、タイムアウトが実時間で効くようにする
		internal static void WaitWhileLoading()
		{
			lock (gate) if (loading > 0) Monitor.Wait(gate, 17);
		}

		/// <summary>
		/// Empty here, so the request thread keeps running until it finishes, unlike Unity's WWW,
		/// whose Dispose aborts a download in progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public readonly Hashtable headers = new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}
}
