using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Garvevik;
using UnityEngine;
using Xunit;

/// <summary>
/// OnDialog is private and is only reached by name, through the callback name handed to the Native
/// dialog calls; it keeps the last string a dialog sent.
/// </summary>
public class DialogReceiver : MonoBehaviour
{
	public string answer;
	void OnDialog(string value) { answer = value; }
}

public class DataTests : GameTest
{
	// DataMgr: 保存して読み直すと同じ。部品の欠けたセーブは壊れたものとして初期化される
	[Fact]
	public void SaveRoundTripsAndASaveLackingItsPartsIsReset()
	{
		var data = new DataMgr();
		Assert.True(data.stageDataList[0].isOpen);
		Assert.Equal(21, data.stageDataList.Count);
		data.stageDataList[7].isOpen = data.stageDataList[7].isCleared = true;
		data.stageDataList[7].starNum = 2;
		data.totalStarNum = 2;
		// Adding the entry by string replacement only works while the empty "items" object appears
		// in the serialized text. The edited JSON is then stored, and the second DataMgr below
		// loads exactly that text.
		data.RenewSaveData(data.GetSaveDataJson().Replace("\"items\":{}", "\"items\":{\"USE_SE\":\"0\"}"));

		var loaded = new DataMgr();
		loaded.LoadFromLocal();
		Assert.False(TitleCtrl.isSavedataInvalid);
		Assert.True(loaded.stageDataList[7].isCleared);
		Assert.Equal(2, loaded.stageDataList[7].starNum);
		Assert.Equal(2, loaded.totalStarNum);
		string se = "1", bgm = "1";
		loaded.GetSaveDataItem("USE_SE", ref se);
		loaded.GetSaveDataItem("USE_BGM", ref bgm);
		Assert.Equal("0", se);
		Assert.Equal("1", bgm);   // ない項目は呼び出し側の値のまま
		Assert.Equal(data.GetSaveDataJson().Replace("\"items\":{}", "\"items\":{\"USE_SE\":\"0\"}"), loaded.GetSaveDataJson());

		// A save whose stage list is empty is taken as broken. Loading sets the invalid flag,
		// drops the stored star total to 0 and writes a fresh DataMgr's JSON back to storage.
		SaveDataManager.SetString("SAVE_DATA", "{\"stageData\":[],\"totalStarNum\":3}");
		loaded.LoadFromLocal();
		Assert.True(TitleCtrl.isSavedataInvalid);
		Assert.Equal(0, loaded.totalStarNum);
		Assert.Equal(new DataMgr().GetSaveDataJson(), SaveDataManager.GetString("SAVE_DATA", ""));
	}

	// ---- 引き継ぎ: タイトルのメニューボタンから Menu シーンへ ----
	static void OpenMenu()
	{
		Boot();
		StandIn.Run(3f);
		Click("Title/TitleTop/ButtonMenu");
		StandIn.Frame();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(Find("UIRoot/Record").activeSelf);
	}

	/// <summary>
	/// The record button is disabled while a popup or request holds the menu, so the tests read its
	/// state as "no popup is open".
	/// </summary>
	static bool MenuUsable { get { return Find("UIRoot/ButtonRecord").GetComponent<UIButton>().isEnabled; } }

	static void Record()
	{
		Click("UIRoot/ButtonRecord");
		Assert.False(MenuUsable);
		StandIn.Run(0.3f);
		Click("UIRoot/Record/PopupCaution/ButtonYes");
		// Confirming the caution popup starts the request; the loading overlay stays up until the
		// answer arrives, and RunUntil keeps stepping frames until it hides.
		Assert.True(GameMgr.ObjectMgrIns().loading.activeSelf);
		Assert.Equal("通信中", GameMgr.ObjectMgrIns().loading.transform.Find("Label").GetComponent<UILabel>().text);
		RunUntil(() => !GameMgr.ObjectMgrIns().loading.activeSelf);
		StandIn.Run(0.3f);
	}

	static void Read(string code, string pass)
	{
		Click("UIRoot/ButtonRead");
		StandIn.Run(0.3f);
		// Both input fields are filled directly, without typing, before the yes button sends them.
		Find("UIRoot/Read/PopupExe/InputCode").GetComponent<UIInput>().value = code;
		Find("UIRoot/Read/PopupExe/InputPass").GetComponent<UIInput>().value = pass;
		Click("UIRoot/Read/PopupExe/ButtonYes");
		StandIn.Run(0.3f);
		RunUntil(() => !GameMgr.ObjectMgrIns().loading.activeSelf);
		StandIn.Run(0.3f);
	}

	static string ErrorText(string label) { return Find("UIRoot/PopupError/" + label).GetComponent<UILabel>().text; }

	[Fact]
	public void RecordThenReadIntoAnotherSaveGivesTheFirstSaveBack()
	{
		SaveProgress(4, 3, 1, 2);
		OpenMenu();
		var first = GameMgr.DataMgrIns().GetSaveDataJson();

		Record();
		Assert.True(Find("UIRoot/Record/PopupResult").GetComponent<PopupMigrationResult>().isOpen);
		Assert.True(Find("UIRoot/Record").activeSelf);   // 注意ポップアップを閉じても終わらない
		var code = Find("UIRoot/Record/PopupResult/LabelCode").GetComponent<UILabel>().text;
		var pass = Find("UIRoot/Record/PopupResult/LabelPass").GetComponent<UILabel>().text;
		// The transfer code is eight digits; the password is read but its form is not checked.
		Assert.Matches("^[0-9]{8}$", code);
		Click("UIRoot/Record/PopupResult/ButtonYes");
		StandIn.Run(0.3f);
		Assert.False(Find("UIRoot/Record").activeSelf);
		Assert.True(MenuUsable);

		// 別のセーブ (初期状態) に読み込む
		SaveDataManager.DeleteKey("SAVE_DATA");
		GameMgr.DataMgrIns().LoadFromLocal();
		Assert.NotEqual(first, GameMgr.DataMgrIns().GetSaveDataJson());
		Read(code, pass);
		Assert.Equal("成功", ErrorText("Label"));
		Assert.Equal("引き継ぎに成功しました。", ErrorText("LabelContext"));
		Assert.Equal(first, GameMgr.DataMgrIns().GetSaveDataJson());
		// The transferred save must be both in memory and written back to storage.
		Assert.Equal(first, SaveDataManager.GetString("SAVE_DATA", ""));
		// Stage 0 is open in every new save, so subtracting it leaves 4, the number given to
		// SaveProgress at the start.
		Assert.Equal(4, GameMgr.DataMgrIns().stageDataList.Count(s => s.isOpen) - 1);

		// The result popup keeps the menu locked until it is closed.
		Assert.False(MenuUsable);
		Click("UIRoot/PopupError/ButtonClose");
		StandIn.Run(0.3f);
		Assert.True(MenuUsable);

		// 戻るキーでタイトルへ
		Key(KeyCode.Escape);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	// パスワード違いはサーバーの文言、戻るで閉じれば通信しない
	[Fact]
	public void AWrongPasswordShowsTheServersMessage()
	{
		OpenMenu();
		// A real record is made first, so the code exists and only the password is wrong.
		Record();
		var code = Find("UIRoot/Record/PopupResult/LabelCode").GetComponent<UILabel>().text;
		Click("UIRoot/Record/PopupResult/ButtonYes");
		StandIn.Run(0.3f);

		Read(code, "wrong");
		Assert.Equal("エラー", ErrorText("Label"));
		Assert.Equal(SuccessionServer.WrongCodeMessage, ErrorText("LabelContext"));

		Click("UIRoot/PopupError/ButtonClose");
		StandIn.Run(0.3f);
		Click("UIRoot/ButtonRead");
		StandIn.Run(0.3f);
		// Closing the read popup with its return button must neither show the loading overlay nor
		// leave the menu locked.
		Click("UIRoot/Read/PopupExe/ButtonReturn");
		StandIn.Run(0.3f);
		Assert.False(Find("UIRoot/Read").activeSelf);
		Assert.False(GameMgr.ObjectMgrIns().loading.activeSelf);
		Assert.True(MenuUsable);
	}

	static int ClosedPort()
	{
		// Binding to port 0 lets the system choose a free port. Stopping the listener frees it
		// again, so right after the call nothing listens there.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// サーバーが応えなければ接続エラー
	[Fact]
	public void WithNoServerTheConnectionErrorIsShown()
	{
		OpenMenu();
		// The request is pointed at the freed port, so the connection is refused and the
		// connection error popup must open instead of the result popup.
		ServerUrlManager.instance._UrlDevelopment = "http://127.0.0.1:" + ClosedPort() + "/";
		Record();
		Assert.True(Find("UIRoot/PopupError").GetComponent<PopupErrorCtrl>().isOpen);
		Assert.Equal("インターネットに接続できませんでした。", ErrorText("LabelContext"));
		Assert.False(Find("UIRoot/Record/PopupResult").activeSelf);
		Click("UIRoot/PopupError/ButtonClose");
		StandIn.Run(0.3f);
		Assert.True(MenuUsable);

		// ステージングでは URL もプロジェクト名も本番のもの
		ServerUrlManager.instance._DevProjectName = "tunnel-dev";
		// With the staging flag set, the sign-up URL ignores the project name just assigned for
		// development.
		ServerUrlManager.instance.staging = true;
		Assert.StartsWith("http://stg.tunnel.gamestudio.tunnel/tunnel/tool/signup?api=tunnel&", ServerUrlManager.SignUpUrl);
	}

	[Fact]
	public void NativeDialogsCallBackWithTheButtonPressed()
	{
		Boot();
		// The GameObject constructor adds the listed component types, so the receiver exists
		// before the dialog is shown.
		var receiver = new GameObject("Receiver", typeof(DialogReceiver)).GetComponent<DialogReceiver>();
		Native.ShowDialogWithOKCancel("確認", "よろしいですか", receiver.gameObject, "OnDialog");
		var dialog = Find("UGUIRootObject/Canvas/Dialog(Clone)");
		Assert.Equal("Cancel", dialog.transform.Find("Button2/Text").GetComponent<UnityEngine.UI.Text>().text);
		Click("UGUIRootObject/Canvas/Dialog(Clone)/Button2");
		// The second button answers "0" and the first answers "1"; after a click the dialog object
		// is gone.
		Assert.Equal("0", receiver.answer);
		Assert.Null(StandIn.Find("UGUIRootObject/Canvas/Dialog(Clone)"));

		Native.ShowDialog("お知らせ", "こんにちは", receiver.gameObject, "OnDialog");
		// A single-button dialog hides the second button.
		Assert.False(Find("UGUIRootObject/Canvas/Dialog(Clone)/Button2").activeSelf);
		Click("UGUIRootObject/Canvas/Dialog(Clone)/Button1");
		Assert.Equal("1", receiver.answer);
		Assert.Equal("1.0.0", Native.GetAppVersion());
	}

	// ---- サーバー API ----
	/// <summary>一度だけ答える 127.0.0.1 のサーバー。受けた要求を残す</summary>
	sealed class OneAnswer : IDisposable
	{
		/// <summary>
		/// Body and Headers are set on the listener thread before the response is written, so once
		/// the client has its answer they hold the received request.
		/// </summary>
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;
		public string Body;
		public WebHeaderCollection Headers;

		public OneAnswer(Func<string, string> answer)
		{
			Url = "http://127.0.0.1:" + ClosedPort() + "/api/test";
			// HttpListener prefixes must end with a slash; requests are sent to Url plus "/",
			// which matches this prefix.
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(() =>
			{
				// GetContext waits for one request only; the thread then ends, so a second request
				// to the same server gets no answer.
				var ctx = listener.GetContext();
				using (var r = new StreamReader(ctx.Request.InputStream)) Body = r.ReadToEnd();
				Headers = (WebHeaderCollection)ctx.Request.Headers;
				var bytes = Encoding.UTF8.GetBytes(answer(Body));
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}) { IsBackground = true }.Start();
		}
		public void Dispose() { listener.Close(); }
	}

	/// <summary>サーバー側の署名: ハッシュの所を共通キーにした本文のハッシュを入れる</summary>
	static string Signed(string url, string bodyWithKey)
	{
		// The placeholder key in the body is replaced with ServerManager.GetHash of the URL and
		// that same body, so the hash covers the text as it was before the replacement.
		return bodyWithKey.Replace("tunnel-common-hash-key", ServerManager.GetHash(url, bodyWithKey));
	}

	static List<object> Ask(string url, IDictionary<string, object> json = null)
	{
		var results = new List<object>();
		// The success and error callbacks both append to one list, so RunUntil ends on whichever
		// arrives first, and each test asserts that exactly one arrived.
		ServerManager.Instance.Request(url, SaveDataManager.user_id, json ?? ServerManager.GetCommonJsonDictionary(), r => results.Add(r), e => results.Add(e));
		RunUntil(() => results.Count > 0);
		return results;
	}

	[Fact]
	public void RequestsAreSignedAndOnlySignedAnswersAreAccepted()
	{
		Boot();
		SaveDataManager.user_id = "42";
		// This answer carries a fixed hash_code that cannot match the computed hash, so the client
		// must reject it.
		using (var server = new OneAnswer(body => "{\"result_code\":\"0\",\"stage\":7,\"hash_code\":\"H\"}"))
		{
			// 署名の合わない答えは受け取らない
			var err = Assert.IsType<GarvevikWWWERROR>(Assert.Single(Ask(server.Url + "/")));
			Assert.Equal("\n\nデータの整合性がとれません。", err.message);
			// The request body is JSON with the api field, and the headers carry the body's hash
			// for this URL and the user id set above.
			Assert.Equal("tunnel", MiniJSON.Json.Deserialize(server.Body) is IDictionary ? ((IDictionary)MiniJSON.Json.Deserialize(server.Body))["api"] : null);
			Assert.Equal(ServerManager.GetHash(server.Url + "/", server.Body), server.Headers["HTTP_GARVEVIK_TUNNEL_HASH"]);
			Assert.Equal("42", server.Headers["HTTP_GARVEVIK_TUNNEL_USER_ID"]);
		}
		// The answer lambdas read url only when a request arrives, which is after it is assigned
		// inside each using block.
		string url = null;
		using (var server = new OneAnswer(body => Signed(url, "{\"result_code\":\"0\",\"stage\":7,\"hash_code\":\"tunnel-common-hash-key\"}")))
		{
			url = server.Url + "/";
			var answer = Assert.IsAssignableFrom<IDictionary>(Assert.Single(Ask(url)));
			// MiniJSON gives JSON integers as long, hence 7L.
			Assert.Equal(7L, answer["stage"]);
		}
		// A nonzero result_code turns even a correctly signed answer into an error; url_flg "1"
		// becomes true.
		using (var server = new OneAnswer(body => Signed(url, "{\"result_code\":\"3\",\"result_message\":\"メンテナンス中\",\"url_flg\":\"1\",\"hash_code\":\"tunnel-common-hash-key\"}")))
		{
			url = server.Url + "/";
			var err = Assert.IsType<GarvevikWWWERROR>(Assert.Single(Ask(url)));
			Assert.Equal("3", err.result_code);
			Assert.Equal("メンテナンス中", err.message);
			Assert.True(err.url_flg);
		}
		using (var server = new OneAnswer(body => ""))   // 空の答えもエラー
			Assert.IsType<GarvevikWWWERROR>(Assert.Single(Ask(server.Url + "/")));
		// Connecting to a freed port is refused, which gives the connection error message.
		var refused = Assert.IsType<GarvevikWWWERROR>(Assert.Single(Ask("http://127.0.0.1:" + ClosedPort() + "/api")));
		Assert.Equal("インターネットに\n接続できませんでした。", refused.message);
	}

	// UUID は共通キーで AES (CFB) 暗号化し、IV を先頭に付ける
	[Fact]
	public void TheUuidIsSentEncryptedWithTheCommonKey()
	{
		Boot();
		// The payload is a 16-byte IV followed by the ciphertext. The key is the common key's
		// UTF-8 bytes copied into a 32-byte array, with any remaining bytes left zero.
		var payload = Convert.FromBase64String(ServerManager.GetEncryptedUUID());
		var aes = new RijndaelManaged { Mode = CipherMode.CFB, Padding = PaddingMode.PKCS7, KeySize = 256, BlockSize = 128 };
		var key = new byte[32];
		Encoding.UTF8.GetBytes("tunnel-common-hash-key").CopyTo(key, 0);
		var plain = aes.CreateDecryptor(key, payload.Take(16).ToArray()).TransformFinalBlock(payload, 16, payload.Length - 16);
		Assert.Equal((string)SaveDataManager.uuid, Encoding.UTF8.GetString(plain));
		Assert.Equal("market://details?id=jp.co.dortedor.juuryoku", ServerManager.GetReviewURL());
	}

	[Fact]
	public void SavedValuesAreKeptObscuredAndReadBackExactly()
	{
		var uuid = (string)SaveDataManager.uuid;
		// The uuid is made on first read in the 36-character hexadecimal-and-dash form and stays
		// the same on later reads; user_id starts empty.
		Assert.Matches("^[0-9a-f-]{36}$", uuid);
		Assert.Equal(uuid, (string)SaveDataManager.uuid);
		Assert.Equal("", (string)SaveDataManager.user_id);
		SaveDataManager.user_id = "user-7";
		SaveDataManager.SetInt("count", -3);
		SaveDataManager.SetFloat("rate", 0.1f);
		SaveDataManager.SetBool("flag", true);
		// The value is stored under that PlayerPrefs key, but not as plain text.
		Assert.DoesNotContain("user-7", PlayerPrefs.GetString("SYSTEM_USERID_KEY"));
		SaveDataManager.Save();

		StandIn.Reset();   // アプリを起動し直す
		StandIn.persistentDataPath = Application.persistentDataPath;
		Assert.Equal(uuid, (string)SaveDataManager.uuid);
		Assert.Equal("user-7", (string)SaveDataManager.user_id);
		Assert.Equal(-3, SaveDataManager.GetInt("count", 0));
		Assert.Equal(0.1f, SaveDataManager.GetFloat("rate", 0f));
		Assert.True(SaveDataManager.GetBool("flag", false));
		Assert.Equal(5, SaveDataManager.GetInt("missing", 5));
		// A key saved as a bool is not read as an int; the caller's default comes back.
		Assert.Equal(5, SaveDataManager.GetInt("flag", 5));   // 型の違う値は使わない
		SaveDataManager.DeleteUUID();
		Assert.NotEqual(uuid, (string)SaveDataManager.uuid);
	}

	[Fact]
	public void DecryptOfEncryptGivesTheTextBack()
	{
		// The password is set while the scene is built, before Encrypt or Decrypt runs.
		StandIn.Build(() => new GameObject("EncryptManager", typeof(EncryptManager)).GetComponent<EncryptManager>()._Password = "tunnel-salt");
		var secret = EncryptManager.Encrypt("重力トンネル 21 stages");
		Assert.NotEqual("重力トンネル 21 stages", secret);
		var text = EncryptManager.Decrypt(secret);
		Assert.StartsWith("重力トンネル 21 stages", text);
		Assert.Equal("重力トンネル 21 stages", text.TrimEnd('\0'));
		// Decrypt must strip any zero padding, not only return text that starts with the original.
		Assert.Equal("重力トンネル 21 stages", text);   // ゼロ埋めは残さない
		// The decoded ciphertext length is a multiple of 32 bytes.
		Assert.Equal(0, (Convert.FromBase64String(secret).Length) % 32);
	}
}
