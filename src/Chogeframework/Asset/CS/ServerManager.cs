/*
 * Sends signed JSON requests to the game server and checks its replies. Awake loads the server
 * name, resource version and shared key from a ServerSetting asset into static fields that the
 * URL, header, hash and encryption helpers all read. Request serializes the body, hashes it with
 * the URL and stored ids, puts that hash and the user id into custom headers, and starts the
 * connect coroutine. connect waits up to the timeout, parses the reply, verifies its hash_code,
 * and then calls either response or onError with a filled GarvevikWWWERROR.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Linq;

namespace Garvevik {
	/// <summary>
	/// Carries one failed request's details to onError; connect fills it from the reply's JSON
	/// fields when they are present.
	/// </summary>
	public class GarvevikWWWERROR {
		public string message;
		public bool application_flg;
		public string url;
		public bool url_flg;
		public string url_button;
		public string cancel_button;
		public bool show_alert;
		public string result_code;
		/// <summary>
		/// url_button and cancel_button are not set here, so they stay null unless the reply
		/// provides them.
		/// </summary>
		public GarvevikWWWERROR (string defaultMessage) {
			message 			= defaultMessage;
			application_flg 	= false;
			url 				= string.Empty;
			url_flg 			= false;
			show_alert 			= false;
			result_code			= string.Empty;
		}
	}

	/// <summary>
	/// Only the first instance survives; Awake destroys any other, and the survivor lasts across
	/// scene loads.
	/// </summary>
	public class ServerManager : SingletonMonoBehaviour_new<ServerManager> {

		private const string SUCCESS 									= "成功";
		private const string ERROR_CANNOT_CONNECT 						= "インターネットに\n接続できませんでした。";
		private const string ERROR_TIMEOUT 								= "インターネットに\n接続できませんでした。\n\nタイムアウトエラーです。";
		private const string ERROR_PARCE 								= "インターネットに\n接続できませんでした。\n\nパースエラーです。";
		private const string ERROR_HAPPEN 								= "インターネットに\n接続できませんでした。\n\nエラーが発生しました。";
		private const string ERROR_EMERGENCY_SERVER_MAINTENOUNCE 		= "インターネットに\n接続できませんでした。\n\nサーバー緊急メンテナンス中です。";
		private const string ERROR_SERVER_MAINTENOUNCE 					= "インターネットに\n接続できませんでした。\n\nサーバーメンテナンス中です。";
		private const string ERROR_ALREADY_USED 						= "インターネットに\n接続できませんでした。\n\nこの引き継ぎコードと\nパスワードは使用済みです。";
		private const string ERROR_HASH_UNMATCH 						= "\n\nデータの整合性がとれません。";

		/// <summary>
		/// Only written, in Request, to hold the last URL sent.
		/// </summary>
		private string debUrl;

		public static string review_url = "market://details?id=jp.co.dortedor.juuryoku";

		private enum ConnectionState {
			success,
			parceError,
			error,
			errorTimeOut,
			errorMaintenance,
			errorEmergencyMaintenance
		};
		
		/// <summary>
		/// These three fields are static and stay null until Awake runs; URL building, headers,
		/// hashing and encryption all depend on them.
		/// </summary>
		private static string CommonHashCode;
		private static string ServerAPIName;
		private static string ResourceVersion;
		
		public delegate void Response (IDictionary resultJson);
		public delegate void ResponseOnError (GarvevikWWWERROR error);
		
		/// <summary>
		/// Timeout in seconds, counted by responseCheckForTimeOut.
		/// </summary>
		private static float kTimeoutTime = 10.0f;
		
		public void Awake () {
			if (this != Instance)
			{
				Destroy (this.gameObject);
				return;
			}
			DontDestroyOnLoad(this.gameObject);		
			// Resources.Load looks for an asset named "ServerSetting" in a Resources folder.
			var setting = Resources.Load<ServerSetting>("ServerSetting");
			CommonHashCode 		= setting.CommonHashKey;
			ServerAPIName 		= setting.serverAPIName;
			ResourceVersion		= setting.resourceVersion;
		}
		
		/**
		 * @fn
		 * APIの呼び出し先取得
		 */
		public static string GetApiURL (string api) {
			// Every URL helper below returns an empty string until ServerAPIName is loaded.
			if (string.IsNullOrEmpty(ServerAPIName)) { return string.Empty; }
			string url = "https://" + ServerAPIName + ".gameserver.example/api";
			// For api "stage/start" the result ends in "/api/stage/start" on the host built from
			// ServerAPIName.
			url = url + "/" + api;
			return url;
		}

		/**
		 * @fn
		 * 利用規約のURLを返却
		 */
		public static string GetKiyakuURL () {
			return GetApiURL("kiyaku");
		}
		
		/**
		 * @fn
		 * 特定商取引ページのURLを返却
		 */
		public static string GetTokushoURL () {
			return GetApiURL("tokusho");
		}

		/**
		 * @fn
		 * 環境情報ページのURLを返却
		 */
		public static string GetEnvironment () {
			return GetApiURL("environment");
		}
		
		/**
		 * @fn
		 * 権利情報表記のURLを返却
		 */
		public static string GetCopyRightURL () {
			return GetApiURL("copyright");
		}

		/**
		 * @fn
		 * ストアのレビューURLを返却
		 */
		public static string GetReviewURL () {
			return review_url;
		}

		/**
		 * @fn
		 * サーバーリクエストに必ず含める情報
		 */
		public static IDictionary<string, object> GetCommonJsonDictionary () {
			// A new dictionary is built on each call, so callers can add their own keys to it
			// without affecting other requests.
			IDictionary<string, object> dic = new Dictionary<string, object> ();
			dic.Add( "api", ServerAPIName );
			dic.Add( "version", Native.GetAppVersion());
			dic.Add( "resource", ResourceVersion );
			// user_id is left out when it is null or empty, so the body has three keys instead of
			// four.
			if (!string.IsNullOrEmpty(SaveDataManager.user_id)) {
				dic.Add( "user_id", SaveDataManager.user_id);
			}
			
			return dic;
		}

		/**
		 * @fn
		 * サーバーにリクエストを送る
		 * 
		 * @brief
		 * urlはGetApiUrl()で引っ張ってくる
		 */
		public void Request (string url, string userId, IDictionary<string, object> jsonDic, ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			
			debUrl = url;
			// The same serialized string is both hashed and sent as the body, so the hash matches
			// the bytes the server receives.
			string jsonStr = MiniJSON.Json.Serialize(jsonDic);
			string hash = ServerManager.GetHash(url, jsonStr);
			// Returns at once; the outcome arrives later through response or onError from the
			// coroutine.
			StartCoroutine(connect(url, ServerManager.GetCustomHeader(hash, userId), jsonStr, response, onError));
		}

		public System.Collections.IEnumerator connect (string url, Dictionary<string, string> header, string jsonStr, ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			Debug.Log("[Dev:] connect()");
			IDictionary jsonList = null;
			WWW www = new WWW(url, Encoding.UTF8.GetBytes(jsonStr), header);
			Debug.Log("[Dev:] url: " + url);
			Debug.Log(url);
			// Resumes when the download finishes or the timeout passes, whichever comes first.
			yield return StartCoroutine(responseCheckForTimeOut (www));
			// The default message is "cannot connect", so any failure below that sets no message
			// reports that text.
			GarvevikWWWERROR err = new GarvevikWWWERROR(ERROR_CANNOT_CONNECT);
			if (www.isDone) {
				Debug.Log("[Dev:] www.isDone");
				if (www.error != null) {
					Debug.Log("[Dev:] www.error != null");
					Debug.Log("[Dev:] www.error: " + www.error);
					if (onError != null) {
						onError(err);
					}
				} else {
					Debug.Log("[Dev:] www.error == null");
					// An empty body goes to onError, the same as a network error.
					if (success (www.text)) {
						Debug.Log("[Dev:] www1 = " + www.text);
						UnityEngine.Debug.Log("www1 = " + www.text);
						try {
							jsonList = (IDictionary)MiniJSON.Json.Deserialize(www.text);
						} catch {
							Debug.Log("[Dev:] Json.Deserialize() result_code: " + err.result_code + " message: " + err.message);
							if (onError != null) {
								onError(err);
							}
							www.Dispose();
							yield break;
						}
						if (jsonList != null) {
							// Result codes "0" and "1" count as success, but the reply still has
							// to pass the hash check before response is called.
							if (jsonList.Contains("result_code")
							    && (jsonList["result_code"].ToString() == "0"
							    || jsonList["result_code"].ToString() == "1")) {
								if (checkHash(jsonList, www, url)) {
									response(jsonList);
								} else {
									err.message = ERROR_HASH_UNMATCH;
									if (onError != null) {
										onError(err);
									}
								}
							} else if (checkHash(jsonList, www, url)) {
								if (onError != null) {
									// Each field has its own try, so a missing or non-string field
									// leaves that default in place without skipping the rest.
									try {
										err.result_code 	= jsonList["result_code"].ToString();
									} catch {}
									try {
										err.message 		= jsonList["result_message"].ToString();
									} catch {}
									try {
										err.application_flg 	= jsonList["application_flg"].ToString().Equals("1");
									} catch{}
									try {
										err.show_alert 			= jsonList["show_alert"].ToString().Equals("1");
									} catch {}
									try {
										err.url 				= jsonList["url"].ToString();
									} catch {}
									try {
										err.url_button 			= jsonList["url_button"].ToString();
									} catch {}
									try {
										err.cancel_button 		= jsonList["cancel_button"].ToString();
									} catch {}
									try {
										err.url_flg 			= jsonList["url_flg"].ToString().Equals("1");
									} catch{}
									
									onError(err);
								}
							} else {
								err.message = ERROR_HASH_UNMATCH;
								if (onError != null) {
									onError(err);
								}
							}
						} else {
							Debug.Log("[Dev:] jsonList == null result_code: " + err.result_code + " message: " + err.message);
							if (onError != null) {
								onError(err);
							}
						}
					} else {
						Debug.Log("[Dev:] success(www.text) != true");
						if (onError != null) {
							onError(err);
						}
					}
				}
			} else {
				// If the download is not done, the timeout fired; a non-empty error string marks
				// it as a plain error and anything else as a timeout.
				var state = ConnectionState.error;
				if (www.error != null && www.error != string.Empty) {
					state = ConnectionState.error;
				} else {
					state = ConnectionState.errorTimeOut;
				}
				if (onError != null) {
					err.message = errorResultMessage(state);
					onError(err);
				}
			}
			// The early return after a failed parse disposes www itself, because it never reaches
			// this line.
			www.Dispose();
		}
		
		/// <summary>
		/// Returns true only for a non-null, non-empty string.
		/// </summary>
		private bool success(string resultString){
			if(resultString != null && resultString != string.Empty){
				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// Returns false if the reply has no hash_code. Otherwise every occurrence of the received
		/// hash in the raw text is replaced with the shared key, the text is hashed again, and the
		/// two hashes are compared.
		/// </summary>
		private bool checkHash(IDictionary jsonList, WWW www, string url){
			if(jsonList.Contains("hash_code")){
				string resHash = jsonList["hash_code"].ToString();
				string commonHash = CommonHashCode;
				string text = www.text.Replace(resHash, commonHash);
				string hash;
				string resultCode = jsonList["result_code"].ToString();
				// For result codes 810, 811, 812 and 2 the maintenance hash is used, and it leaves
				// the uuid out.
				if(resultCode == "810" || resultCode == "811" || resultCode == "812" || resultCode == "2"){
					hash = GetMaintenanceHash(url, text);
				} else {
					hash = GetHash(url, text);
				}
				Debug.Log(hash);
				
				if (hash == resHash) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// connect passes only error or errorTimeOut here; any other state returns null.
		/// </summary>
		private string errorResultMessage(ConnectionState connectionState){
			string text = null;
			
			switch (connectionState) {
			case  ConnectionState.success:
				text = SUCCESS;
				break;
			case  ConnectionState.error:
				text = ERROR_CANNOT_CONNECT;
				break;
			case  ConnectionState.errorTimeOut:
				text = ERROR_TIMEOUT;
				break;
			case ConnectionState.parceError:
				text = ERROR_PARCE;
				break;
			case ConnectionState.errorMaintenance:
				text = ERROR_SERVER_MAINTENOUNCE;
				break;
			case ConnectionState.errorEmergencyMaintenance:
				text = ERROR_EMERGENCY_SERVER_MAINTENOUNCE;
				break;
			default:
				break;
			}
			return text;
		}
		
		public static Dictionary<string,string> GetCustomHeader (string hash, string userId) {
			var form = new WWWForm();
			var header = new Dictionary<string,string>();
			// The default WWWForm headers are copied first, so the request keeps that form's
			// content type.
			foreach (DictionaryEntry item in form.headers) {
				header.Add(item.Key.ToString(), item.Value.ToString());
			}
			header.Add("PLATFORM", "2");
			
			// Header names include ServerAPIName in upper case, so the name "abc" gives
			// HTTP_GARVEVIK_ABC_USER_ID and HTTP_GARVEVIK_ABC_HASH.
			string userIdKey = "HTTP_GARVEVIK_" + ServerAPIName.ToUpper() + "_USER_ID";
			header.Add(userIdKey, userId);
			string hashKey = "HTTP_GARVEVIK_" + ServerAPIName.ToUpper() + "_HASH";
			header.Add(hashKey, hash);
			
			return header;
		}

		/// <summary>
		/// Hashes uuid + "+" + url + "?" + json, adding "&amp;" + user_id when one is stored, with
		/// SHA-1, and returns 40 lowercase hex characters (two for each of the 20 bytes).
		/// </summary>
		public static string GetHash (string url, string jsonStr) {
			
			string hashSource;
			
			var uuid = (string)SaveDataManager.uuid;
			var user_id = (string)SaveDataManager.user_id;
			
			if(string.IsNullOrEmpty(user_id)){
				hashSource = uuid + "+" + url + "?" + jsonStr;
			} else {
				hashSource = uuid + "+" + url + "?" + jsonStr + "&" + user_id;
			}
			
			SHA1 sha1 = new SHA1Managed();
			byte[] data = sha1.ComputeHash (Encoding.UTF8.GetBytes (hashSource));
			System.Text.StringBuilder s = new System.Text.StringBuilder ();
			foreach (byte b in data) {
				s.Append (b.ToString ("x2"));
			}
			return s.ToString ();
		}

		/// <summary>
		/// Uses the same format and hex output as GetHash, but without the uuid at the front.
		/// </summary>
		public static string GetMaintenanceHash (string url, string jsonStr) {
			
			string hashSource;

			var user_id = (string)SaveDataManager.user_id;
			
			if(string.IsNullOrEmpty(user_id)){
				hashSource = "+" + url + "?" + jsonStr;
			} else {
				hashSource = "+" + url + "?" + jsonStr + "&" + user_id;
			}
			
			Debug.Log(hashSource);
			
			SHA1 sha1 = new SHA1Managed();
			byte[] data = sha1.ComputeHash (Encoding.UTF8.GetBytes (hashSource));
			System.Text.StringBuilder s = new System.Text.StringBuilder ();
			foreach (byte b in data) {
				s.Append (b.ToString ("x2"));
			}
			return s.ToString ();
		}

		/// <summary>
		/// Polls every 0.1 s and stops when the download is done or kTimeoutTime seconds of
		/// Time.time have passed; the last yield adds one frame.
		/// </summary>
		private IEnumerator responseCheckForTimeOut(WWW www) {
			var requestTime = Time.time;
			while (!www.isDone) {
				if (Time.time - requestTime < kTimeoutTime) {
					yield return new WaitForSeconds(0.1f);
				} else {
					break;
				}
			}
			yield return null;
		}

		/**
		 * @fn
		 * 保存済みのUUIDを暗号化して返す
		 * AES / CFB / PKCS7で暗号化し、IVを先頭に付けてBase64で返却する
		 */
		public static string GetEncryptedUUID () {
			
			var plainBytes = UTF8Encoding.UTF8.GetBytes(SaveDataManager.uuid);
			
			var rijndael = new RijndaelManaged();
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CFB;
			rijndael.KeySize = 256;
			rijndael.BlockSize = 128;
			
			// A new IV is made on each call, so the same UUID encrypts to different strings each
			// time.
			rijndael.GenerateIV ();
			var iv = rijndael.IV;
			
			// The shared key's UTF-8 bytes are cut or zero-padded to 32 bytes, so a 20-byte key
			// gets 12 zero bytes appended.
			var keys = UTF8Encoding.UTF8.GetBytes (CommonHashCode);
			var key = new byte[32];
			for (int i = 0; i < key.Length; i++) {
				if (i < keys.Length) {
					key [i] = keys [i];
				} else {
					key [i] = 0x00;
				}
			}
			rijndael.Key = key;
			
			System.Security.Cryptography.ICryptoTransform encryptor = rijndael.CreateEncryptor ();
			
			MemoryStream mStream = new MemoryStream ();
			CryptoStream ctStream = new CryptoStream (mStream, encryptor, CryptoStreamMode.Write);
			ctStream.Write (plainBytes, 0, plainBytes.Length);
			// FlushFinalBlock writes the padded final block; without it the last bytes would be
			// missing from mStream.
			ctStream.FlushFinalBlock ();
			
			byte[] encBytes = mStream.ToArray ();
			
			encryptor.Dispose ();
			ctStream.Close ();
			mStream.Close ();
			
			// The 128-bit block size makes the IV 16 bytes, so the first 16 bytes of the payload
			// are the IV and the rest is ciphertext.
			byte[] encPayload = new byte[iv.Length + encBytes.Length];
			iv.CopyTo (encPayload, 0);
			encBytes.CopyTo (encPayload, iv.Length);
			
			return System.Convert.ToBase64String (encPayload);
		}
	}
}
