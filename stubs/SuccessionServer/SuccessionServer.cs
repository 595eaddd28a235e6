// Stand-in for the game's data transfer (引き継ぎ) server, which is not rebuilt: a plain server on 127.0.0.1 that answers
// the two form POSTs the migration controllers send. record keeps save_data and answers relation_code and password;
// read answers save_data for a matching code and password, else a message. Records live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

public class SuccessionServer : IDisposable
{
	public const string WrongCodeMessage = "引き継ぎコードかパスワードが違います。";

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, KeyValuePair<string, string>> records = new Dictionary<string, KeyValuePair<string, string>>();
	// いつも同じ順の乱数: 起動ごとに同じコードとパスワードになる (README の例がそのまま打ち込める)
	readonly Random random = new Random(1);

	/// <summary>待ち受けている URL (http://127.0.0.1:port/)</summary>
	public string Url { get; private set; }

	public SuccessionServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			string body;
			using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			var form = body.Split('&').Where(p => p.Contains("=")).Select(p => p.Split(new[] { '=' }, 2))
				.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
			object answer;
			lock (records) answer = Answer(ctx.Request.Url.AbsolutePath, form);
			ctx.Response.StatusCode = answer == null ? 404 : 200;
			var bytes = Encoding.UTF8.GetBytes(answer == null ? "" : JsonConvert.SerializeObject(answer));
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	object Answer(string path, Dictionary<string, string> form)
	{
		string code, pass, saveData;
		if (path.EndsWith("/succession/record") && form.TryGetValue("save_data", out saveData))
		{
			do code = random.Next(10000000, 100000000).ToString(); while (records.ContainsKey(code));
			pass = random.Next(1000, 10000).ToString();
			records[code] = new KeyValuePair<string, string>(pass, saveData);
			return new Dictionary<string, string> { { "relation_code", code }, { "password", pass } };
		}
		if (path.EndsWith("/succession/read"))
		{
			KeyValuePair<string, string> rec;
			form.TryGetValue("relation_code", out code);
			form.TryGetValue("password", out pass);
			if (code != null && records.TryGetValue(code, out rec) && rec.Key == pass)
				return new Dictionary<string, string> { { "save_data", rec.Value } };
			return new Dictionary<string, string> { { "message", WrongCodeMessage } };
		}
		return null;
	}

	public void Dispose() { listener.Close(); }
}
