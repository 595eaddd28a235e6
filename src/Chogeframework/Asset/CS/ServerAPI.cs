/*
 * Wraps each game server endpoint in a static method that builds a JSON body and hands it to
 * ServerManager.Instance.Request. Every method starts from ServerManager.GetCommonJsonDictionary,
 * adds its own fields, and resolves its URL through ServerManager.GetApiURL. Replies arrive later
 * through the coroutine ServerManager starts: the parsed JSON goes to the response callback and
 * failures go to onError. ServerManager must have loaded its settings in Awake before any call
 * here, or the URL comes back empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Garvevik {
	/// <summary>
	/// Every member shown is static, so callers use ServerAPI.SignUp and the others without an
	/// instance.
	/// </summary>
	public abstract class ServerAPI : MonoBehaviour { 
		/// <summary>
		/// These are relative paths; GetApiURL appends each one after "/api/" on the configured
		/// server host.
		/// </summary>
		private static string SIGN_UP 				= "game/signup";
		private static string STATUS_CHECK			= "game/status_check";
		private static string ERROR_REPORT 			= "game/error_report";
		private static string REVIEW_URL			= "review";
		private static string PLAYER_LOAD 			= "player/load";
		private static string PLAYER_NAME 			= "player/name";
		private static string PAYMENT_START 		= "payment/start";
		private static string PAYMENT_CANCEL 		= "payment/cancel";
		private static string PAYMENT_FINISH 		= "payment/finish";
		private static string STAGE_START 			= "stage/start";
		private static string STAGE_RETRY 			= "stage/retry";
		private static string STAMINA_HEAL 			= "stamina/heal";
		private static string SNS_POSTED_NOTIFY		= "sns/posted_notify"; 
		/**
		 * サインアップ
		 */
		public static void SignUp (ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			// If ServerAPIName was never set, url is an empty string and the request is still
			// started with it.
			string url = ServerManager.GetApiURL(SIGN_UP);
			Debug.Log("[Dev:] SingUp() - url: " + url);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// SignUp is the only call here that sends the encrypted UUID as the user-id header
			// instead of SaveDataManager.user_id.
			string encryptedUuid = ServerManager.GetEncryptedUUID();
			Debug.Log ("[Dev:] SingUp() - encryptedUuid generated");
			// The lambda only forwards the parsed reply, so response runs only when the reply
			// passed ServerManager's result-code and hash checks.
			ServerManager.Instance.Request(url, encryptedUuid, jsonDic, (IDictionary jsonList) => {
				response(jsonList);
			}, onError);
		}
		
		/**
		 * サーバーステータスチェック
		 */
		public static void StatusCheck (ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			string url = ServerManager.GetApiURL(STATUS_CHECK);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// Sends only the common fields, with the stored user_id in the header.
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * クライアントエラー報告（引数：エラーコードとエラー内容）
		 */
		public static void ErrorReport (string errorCode, string description, string playData, ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			string url = ServerManager.GetApiURL(ERROR_REPORT);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// Dictionary.Add throws if the key already exists; the common dictionary holds only
			// api, version, resource and user_id, so these keys don't collide.
			jsonDic.Add( "error_code", errorCode );
			jsonDic.Add( "description", description );
			jsonDic.Add( "play_data", playData );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		

		/**
		 * 評価依頼URL取得
		 */
		public static void GetReviewURL (ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			// This fetches a review URL from the server, unlike ServerManager.GetReviewURL, which
			// returns a fixed string.
			string url = ServerManager.GetApiURL(REVIEW_URL);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}

		/**
		 * ログイン時のプレイヤーデータ呼び出し
		 */
		public static void PlayerLoad (ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			// The body holds only the common fields; the player data comes back in the reply
			// passed to response.
			string url = ServerManager.GetApiURL(PLAYER_LOAD);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * プレイヤーの名前を変更する
		 */
		public static void PlayerName (string playerName, ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			string url = ServerManager.GetApiURL(PLAYER_NAME);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// "player.name" is one flat key containing a dot, not a nested object like the
			// "payment" and "player" maps used below.
			jsonDic.Add( "player.name", playerName );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * 課金開始
		 */
		public static void PaymentStart( string productKey, int ageGroup, int paymentMoney, ServerManager.Response response, ServerManager.ResponseOnError onError=null) {
			string url = ServerManager.GetApiURL(PAYMENT_START);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// Numbers are stored as strings in a nested map, so ageGroup 2 and paymentMoney 120
			// serialize as "2" and "120" under "payment".
			IDictionary<string, string> subDic = new Dictionary<string, string>();
			subDic.Add( "product_key", productKey );
			subDic.Add( "age_group", ageGroup.ToString() );
			subDic.Add( "payment_money", paymentMoney.ToString() );
			jsonDic.Add( "payment", subDic );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * 課金キャンセル
		 */
		public static void PaymentCancel( string productKey, int ageGroup, int paymentMoney, ServerManager.Response response, ServerManager.ResponseOnError onError=null ) {
			// The body has the same shape as PaymentStart; only the endpoint differs.
			string url = ServerManager.GetApiURL(PAYMENT_CANCEL);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			IDictionary<string, string> subDic = new Dictionary<string, string>();
			subDic.Add( "product_key", productKey );
			subDic.Add( "age_group", ageGroup.ToString() );
			subDic.Add( "payment_money", paymentMoney.ToString() );
			jsonDic.Add( "payment", subDic );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * 課金完了
		 */
		public static void PaymentFinish( int addVMoney, int addFvMoney, string productKey, int ageGroup, int paymentMoney, string purchaseInfo, string signature,ServerManager.Response response, ServerManager.ResponseOnError onError=null ) {
			string url = ServerManager.GetApiURL(PAYMENT_FINISH);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// Two nested maps are sent: "player" holds the currency amounts and "payment" holds
			// the product fields plus purchaseInfo and signature, passed through unchanged.
			IDictionary<string, string> subDic = new Dictionary<string, string>();
			subDic.Add( "add_vmoney", addVMoney.ToString() );
			subDic.Add( "add_fvmoney", addFvMoney.ToString() );
			jsonDic.Add( "player", subDic );
			IDictionary<string, string> subDic2 = new Dictionary<string, string>();
			subDic2.Add( "product_key", productKey );
			subDic2.Add( "age_group", ageGroup.ToString() );
			subDic2.Add( "payment_money", paymentMoney.ToString() );
			// A null purchaseInfo or signature is still added as a key; its serialized form
			// depends on MiniJSON.
			subDic2.Add( "purchase_info", purchaseInfo );
			subDic2.Add( "signature", signature);
			jsonDic.Add( "payment", subDic2 );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * ステージスタート
		 */
		public static void StageStart ( int stageId, ServerManager.Response response, ServerManager.ResponseOnError onError=null ) {
			string url = ServerManager.GetApiURL(STAGE_START);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			IDictionary<string, string> subDic = new Dictionary<string, string>();
			// The stage id goes in a nested "player" map as a string.
			subDic.Add( "stage_id", stageId.ToString() );
			jsonDic.Add( "player", subDic );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * リトライを行う
		 */
		public static void StageRetry ( int stageId, int afterVMoney, ServerManager.Response response, ServerManager.ResponseOnError onError=null ) {
			string url = ServerManager.GetApiURL(STAGE_RETRY);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			IDictionary<string, string> subDic = new Dictionary<string, string>();
			subDic.Add( "stage_id", stageId.ToString() );
			// after_vmoney is the caller's value, sent as given alongside the stage id.
			subDic.Add( "after_vmoney", afterVMoney.ToString() );
			jsonDic.Add( "player", subDic );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}
		
		/**
		 * スタミナ回復
		 */
		public static void StaminaHeal ( int useVMoney, int afterVMoney, ServerManager.Response response, ServerManager.ResponseOnError onError=null ) {
			string url = ServerManager.GetApiURL(STAMINA_HEAL);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			IDictionary<string, string> subDic = new Dictionary<string, string>();
			// Both amounts are sent as strings inside "player"; nothing here checks that they
			// agree.
			subDic.Add( "use_vmoney", useVMoney.ToString() );
			subDic.Add( "after_vmoney", afterVMoney.ToString() );
			jsonDic.Add( "player", subDic );
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}

		/**
		 * SNS投稿成功時の通知
		 */
		public static void SNSPostedNotify (int snsType, ServerManager.Response response, ServerManager.ResponseOnError onError = null) {
			string url = ServerManager.GetApiURL(SNS_POSTED_NOTIFY);
			IDictionary<string, object> jsonDic = ServerManager.GetCommonJsonDictionary();
			// snsType is added as an int, so it serializes as a JSON number, unlike the
			// string-converted numbers in the other calls.
			jsonDic.Add("sns.type", snsType);
			ServerManager.Instance.Request(url, SaveDataManager.user_id, jsonDic, (IDictionary jsonlist) => {
				response(jsonlist);
			}, onError);
		}

	}
}
