/*
 * Shares text and images to LINE and Twitter on Android through JNI. It prefers the installed app,
 * via an ACTION_SEND intent wrapped in a chooser, and falls back to opening a web share URL in the
 * browser when the app is absent. One SNSShare GameObject registers itself in the static snsShare,
 * caches the Unity player activity in statics and persists across scenes; GetInstance reads it
 * back. Public share methods compose the message, and AndroidBinding.CheckInstalledPackage chooses
 * between app and browser. Coroutines then build and launch the intent a frame or a second later.
 * Screenshot sharing first waits for the captured file to exist.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

using System.Collections.Generic;

// 共有処理を渡すためのデリゲート
public delegate void SNSShareDelegate();

public class SNSShare : MonoBehaviour
{

	Rect pos;

	public static GameObject snsShare = null;

	/// <summary>
	/// The first instance claims snsShare. A later duplicate logs a warning and destroys itself
	/// before any initialisation, so the cached activity statics are set only once.
	/// </summary>
	void Awake ()
	{
		if (snsShare == null) {
			snsShare = this.gameObject;
		} else {
			Debug.LogWarning ("Duplicate SNSShare GameObject!!!");
			Destroy (this.gameObject);
			return;
		}
		
		// AwakeTwitter fills t_currentActivity, which the LINE coroutine also uses to start its
		// activity, so this call must run before any share.
		AwakeTwitter ();
		AwakeLine ();
		AwakeGooglePlus ();
		AwakeFacebook ();
		
		pos = new Rect (0, 0, 1.0f, 1.0f);
		
		// Passing the component keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad (this);
	}
	void Start ()
	{

	}

	/// <summary>
	/// Polls once per frame with no timeout until the file exists, then runs the action. If the
	/// file never appears, the coroutine waits indefinitely.
	/// </summary>
	private IEnumerator ExecuteImageShare (SNSShareDelegate action, string filePath)
	{
		// キャプチャ処理完了時を判定
		while (!File.Exists (filePath)) {
			yield return null;
		}
		
		// ボタンに対して登録された共有処理を実行
		action ();
	}


	// スクリーンショット画像の名前を作成
	private string GetScreenshotImageName (string baseName, string extension)
	{
		// Produces names such as screenshot_<14-digit local time>.png, unique to the second.
		string now = DateTime.Now.ToString ("yyyyMMddHHmmss");
		return baseName + "_" + now + "." + extension;
	}



	// -------------------------------------------------------
	// Android依存処理
	// -------------------------------------------------------

#region Android依存処理
	private static AndroidJavaObject t_currentActivity;
	


	/// -------------------------------------------------------
	///	Facebook SNSShare
	/// -------------------------------------------------------
	/// 
	#region Facebook SnsShare
	private void AwakeFacebook ()
	{
		// 何もしない
	}


	// Facebookでシェアする関数
	public void FacebookShare (string link,string linkName,string linkCaption,string linkDesc)
	{
	}
	
	// Facebookで画像をポストする関数
	public void FacebookShareWithImage (string link,string linkName,string linkCaption,string linkDesc,string filename)
	{
	}
#endregion



	/// -------------------------------------------------------
	///	GooglePlus SNSShare
	/// -------------------------------------------------------
	/// 
	#region GooglePlus SnsShare

	private void AwakeGooglePlus ()
	{
		// 何もしない
	}
	
	/// <summary>
	/// Calls the static GooglePlusShare method of a plugin Java class with the current activity,
	/// text and url. It returns early if the player class or activity is null.
	/// </summary>
	private void PostGooglePlus (string strText, string strUrl)
	{
		using (var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			if (unityPlayer == null)
				return;
			using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
				if (currentActivity == null)
					return;
				var googlePlusClass = new AndroidJavaClass ("jp.cygames.GooglePlusExtension");
				googlePlusClass.CallStatic ("GooglePlusShare", currentActivity, strText, strUrl);
				currentActivity.Dispose ();
			}
		}
	}
	
	/// <summary>
	/// Same as PostGooglePlus, but it passes the image path as a fourth argument to the Java
	/// overload.
	/// </summary>
	private void PostGooglePlusWithImage (string strText, string strUrl, string strImage)
	{
		using (var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			if (unityPlayer == null)
				return;
			using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
				if (currentActivity == null)
					return;
				var googlePlusClass = new AndroidJavaClass ("jp.cygames.GooglePlusExtension");
				googlePlusClass.CallStatic ("GooglePlusShare", currentActivity, strText, strUrl, strImage);
				currentActivity.Dispose ();
			}
		}
	}

	// GooglePlusでシェアする
	public void GooglePlusShare (string text, string url)
	{
	}

	// GooglePlusで画像付きでポストする
	public void GooglePlusShareWithImage (string text, string url, string filename)
	{
	}

	#endregion

	/// -------------------------------------------------------
	///	Line SNSShare
	/// -------------------------------------------------------
	/// 
	#region Line SnsShare

	private static AndroidJavaObject l_unityPlayer = null;
	private static AndroidJavaObject l_currentActivity;

	private void AwakeLine ()
	{
		// Caches the Unity player class and its current activity in statics so that later install
		// checks avoid a fresh lookup.
		l_unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		l_currentActivity = l_unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
	}

	/// <summary>
	/// Joins text and url with a space and appends them, unescaped, to the LINE message URL prefix.
	/// </summary>
	private static string lineUrl (string text, string url)
	{
		string body = text + " " + url;
		const string lineMessageUrl = "http://line.me/R/msg/text/?";
		return lineMessageUrl + body;
	}
	

	private void PostLineMessageOrImageAndroidNative (string text, string filename)
	{
		// If the LINE app is installed, exactly one of text or image is sent, with text taking
		// priority. Otherwise the browser opens the LINE message URL with the escaped text.
		if (AndroidBinding.CheckInstalledPackage (l_currentActivity, "jp.naver.line.android")) {
			if (filename == null) {
				StartCoroutine (coPostLineMessageOrImageAndroidNative (text, null));
			} else {
				StartCoroutine (coPostLineMessageOrImageAndroidNative (null, filename));
			}
		} else {
			Application.OpenURL ("http://line.me/R/msg/text/?" + WWW.EscapeURL (text));
		}
	}
	

	private IEnumerator coPostLineMessageOrImageAndroidNative (string message, string imagePath)
	{
		// Waits one second of scaled game time before building the intent.
		yield return new WaitForSeconds (1.0f);
		
		using (AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent")) {
			// The explicit package makes the SEND intent target only the LINE app.
			intent.Call<AndroidJavaObject> ("setAction", "android.intent.action.SEND");
			intent.Call<AndroidJavaObject> ("setPackage", "jp.naver.line.android");
			if (message != null) {
				intent.Call<AndroidJavaObject> ("setType", "text/plain");
				intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.TEXT", message);
			} else if (imagePath != null) {
				intent.Call<AndroidJavaObject> ("setType", "image/png");
				var uri = new AndroidJavaClass ("android.net.Uri");
				var file = new AndroidJavaObject ("java.io.File", imagePath);
				intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.STREAM", uri.CallStatic<AndroidJavaObject> ("fromFile", file));
			} else {
				// With neither message nor image, the coroutine ends without launching anything.
				yield break;
			}
			
			// The chooser has an empty title and also carries the same intent as an initial
			// intent. It is started from t_currentActivity, which AwakeTwitter set.
			var chooser = intent.CallStatic<AndroidJavaObject> ("createChooser", intent, string.Empty);
			chooser.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", intent);
			t_currentActivity.Call ("startActivity", chooser);
		}
	}
	
	// Lineでシェアする関数
	public void LineShare (string text, string url)
	{
		string str = text + " " + url;
		PostLineMessageOrImageAndroidNative (str, null);
	}
	
	// Lineでイメージを送る関数
	public void LineShareOnlyImage (string filename)
	{
		PostLineMessageOrImageAndroidNative (null, filename);
	}

	#endregion
	
	/// -------------------------------------------------------
	///	Twitter SNSShare
	/// -------------------------------------------------------
	/// 
	#region Twitter SnsShare
	static public SNSShare GetInstance ()
	{
		// Requires an SNSShare to have run Awake first; while snsShare is null, this call throws.
		SNSShare instance = snsShare.GetComponent<SNSShare>();
		return instance;
	}

	#endregion



#region Twitter SnsShare

	private void AwakeTwitter ()
	{
		t_unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		t_currentActivity = t_unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
	}

	private static AndroidJavaObject t_unityPlayer;

	/// <summary>
	/// Escapes text, url and tags separately and joins them as query parameters of the tweet intent
	/// URL.
	/// </summary>
	private static string twitterUrl (string text, string url, string tags)
	{
		const string tweetUrl = "http://twitter.com/intent/tweet?text=";
		const string urlUrl = "&url=";
		const string hashtagUrl = "&hashtags=";
		return tweetUrl + WWW.EscapeURL (text) + urlUrl + WWW.EscapeURL (url) + hashtagUrl + WWW.EscapeURL (tags);
	}


	
	private void PostTweetWithImageAndroidNative (string text, string filename)
	{
		// The 140-character limit applies to the composed string, including url and hashtags. On
		// failure nothing is posted, not even the browser fallback.
		if (String.IsNullOrEmpty (text) || text.Length > 140) {
			Debug.Log (String.Format ("PostTweet - text[{0}] is empty or too long.", text));
			return;
		}
		
		// If the Twitter app is absent, the browser opens the tweet intent with the escaped text
		// only, and any image is not sent.
		if (AndroidBinding.CheckInstalledPackage (t_currentActivity, "com.twitter.android")) {
			if (filename == null) {
				StartCoroutine (coPostTweetWithImageAndroidNative (text, null));
			} else {
				StartCoroutine (coPostTweetWithImageAndroidNative (text, filename));
			}
		} else {
			Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (text));
		}
	}
	
	private IEnumerator coPostTweetWithImageAndroidNative (string message, string imagePath)
	{
		// Yields one frame before building the intent.
		yield return 0;
		
		using (AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent")) {
			intent.Call<AndroidJavaObject> ("setAction", "android.intent.action.SEND");
			intent.Call<AndroidJavaObject> ("setPackage", "com.twitter.android");
			// The type stays text/plain even when an image stream is attached.
			intent.Call<AndroidJavaObject> ("setType", "text/plain");
			
			if (message != null) {
				intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.TEXT", message);
			}
			if (imagePath != null) {
				var uri = new AndroidJavaClass ("android.net.Uri");
				var file = new AndroidJavaObject ("java.io.File", imagePath);
				intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.STREAM", uri.CallStatic<AndroidJavaObject> ("fromFile", file));
			}
			
			var chooser = intent.CallStatic<AndroidJavaObject> ("createChooser", intent, string.Empty);
			chooser.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", intent);
			t_currentActivity.Call ("startActivity", chooser);
		}
	}
	
	// Twitterでシェアする関数
	public void TwitterShare (string text, string url, string tags)
	{
		// #変換時に','で分ける
		string[] tagsList = tags.Split(","[0]);
		
		// つぶやき作成
		string str = text + " " + url + " ";
		foreach (var v in tagsList) {
			str += "#" + v + " ";
		}
		
		PostTweetWithImageAndroidNative (str, null);
	}
	
	// Twitterでシェアする関数 with画像
	public void TwitterShareWithImage (string text, string url, string tags, string filename)
	{
		// #変換時に','で分ける
		string[] tagsList = tags.Split(","[0]);
		
		// つぶやき作成
		string str = text + " " + url + " ";
		foreach (var v in tagsList) {
			str += "#" + v + " ";
		}
		
		PostTweetWithImageAndroidNative (str, filename);
	}
	
	// スクリーンショットを画像付きで送る
	public void TwitterShareWithScreenshot (string text, string url, string tags)
	{
		// The screenshot name embeds the current time, so repeated captures do not overwrite each
		// other.
		string fileName = GetScreenshotImageName ("screenshot", "png");
		
		//PATH指定がなければ、その端末のpersistentDataPathに保存される
		Application.CaptureScreenshot (fileName);
		
		// Must match where CaptureScreenshot writes a relative file name; ExecuteImageShare polls
		// this exact path.
		string path = Application.persistentDataPath + "/" + fileName;
		
		// The capture finishes after this frame, so the tweet is deferred until ExecuteImageShare
		// sees the file.
		StartCoroutine (ExecuteImageShare (() => {
			TwitterShareWithImage (text, url, tags, path);
		}, path));
	}
	
// リソース上の画像をTwitterでシェアする関数
	public void ShareResourcesImgToTwitter(string text, string url, string tags, string imgName){
		// The PNG is cached in persistentDataPath. Resources/Img/<imgName> is loaded and encoded
		// only when the file does not yet exist, and later calls reuse the saved file.
		string path = Path.Combine(Application.persistentDataPath, imgName+".png");

		if(!File.Exists(path)){
			Texture2D addImg = (Texture2D)Resources.Load("Img/" + imgName);
			File.WriteAllBytes(path, addImg.EncodeToPNG());
		}
		
		TwitterShareWithImage (text, url, tags, path);
	}
	#endregion



#endregion

}

/// <summary>
/// JNI helpers that ask the Android PackageManager whether an app is installed.
/// </summary>
public static class AndroidBinding {

	

	// 指定したインデックスのPackage名を取得する（内部的に使用）
	private static string GetPackageName (AndroidJavaObject joApplicationInfoList, int index)
	{
		string str = string.Empty;

		// The local frame pushed here is popped in finally, which frees the Java references
		// created inside even when an exception is thrown.
		AndroidJNI.AttachCurrentThread ();
		AndroidJNI.PushLocalFrame (0);
		try {
			using (var j = joApplicationInfoList.Call<AndroidJavaObject> ("get", index)) {
				str = j.Get<string> ("packageName");
			}
			return str;
		} catch (Exception e) {
			Debug.Log (e);
			return string.Empty;
		} finally {
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}
	}
	
	// 指定のパッケージ名のアプリがインストールされているかを調べる
	public static bool CheckInstalledPackage (AndroidJavaObject currentActivity, string packageName)
	{
		bool isInstalled = false;
		
		AndroidJNI.AttachCurrentThread ();
		AndroidJNI.PushLocalFrame (0);
		try {
			using (var packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager")) {
				// Flag 0 requests the basic ApplicationInfo list. It is scanned linearly, with one
				// JNI call per entry, until the first matching packageName.
				using (var joApplicationInfoList = packageManager.Call<AndroidJavaObject> ("getInstalledApplications", 0)) {
					int count = joApplicationInfoList.Call<int> ("size");
					
					for (int i = 0; i < count; i++) {
						string str = GetPackageName (joApplicationInfoList, i);
						if (!string.IsNullOrEmpty(str) && packageName.Equals (str)) {
							isInstalled = true;
							break;
						}
					}
				}
			}
		} catch (Exception e) {
			// A failure anywhere in the lookup is logged and reported as not installed.
			Debug.Log (e.Message);
		} finally {
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}
		
		return isInstalled;
	}
}
