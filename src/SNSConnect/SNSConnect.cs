/*
 * Shares text and image files to SNS apps on Android. Init marks the connector initialized; Post
 * then stores its callbacks in static fields, runs the per-service login step and starts the
 * ProcPost coroutine. ProcPost waits while the login state is wait, reports the login result and
 * calls PostMessage. PostMessage builds a SEND intent aimed at the app's package and opens the
 * system chooser, except that Twitter without its app installed opens the tweet page in a browser.
 * Callbacks, the init flag and the cached activity are static and shared by every SNSConnector.
 */
using UnityEngine;
using System.Collections;


namespace SNSConnect
{
	public class SNSConnector : MonoBehaviour
	{
		/// <summary>
		/// Values double as indexes into PackageName, so the two must stay in the same order; Max
		/// marks the end and maps to the null entry.
		/// </summary>
		public enum SNSType
		{
			Twitter=0,		// Twitter
			Facebook,			// Facebook
			LINE,				// LINE
			Max,
		};
		
		public enum LoginResult
		{
			Success=0,
			Cancel,
			Error,
		};
		
		public enum PostResult
		{
			Success=0,
			Error=1,
		};

	    public delegate void OnLoginResultCalback(LoginResult result);
	    public delegate void OnPostResultCalback(PostResult result, string errorMessage = null);
		

	    /// <summary>
	    /// Static, so a second Post replaces the callbacks of any earlier post whose coroutine has
	    /// not reported yet.
	    /// </summary>
	    static OnLoginResultCalback loginResultCalback;
	    static OnPostResultCalback postResultCalback;
	    
	    
	    static AndroidJavaObject unityPlayer;
	    static AndroidJavaObject currentActivity_;
	    static AndroidJavaObject currentActivity
	    {
	        get
	        {
	            if (currentActivity_ == null)
	            {
	                unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	                currentActivity_ = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	            }
	            return currentActivity_;
	        }
	    }

	    static bool isFBInit = false;

		static LoginState eFBLoginState = LoginState.wait;
		
		enum LoginState
		{
			wait = 0,
			login,
			cancel,
			error,
		};
	
		static string[] PackageName = new string[]
		{
			"com.twitter.android",
			"com.facebook.katana",
			"jp.naver.line.android",
			null
		};
		
	    //初期化しているか？
	    public static bool IsInitialized()
	    {
	        return isFBInit;
	    }
	    
	    
		//SNSのログイン状態を取得
		static LoginState GetLoginState(SNSType type)
		{
			// Starts at login and the Facebook case leaves it unchanged, so every type reports
			// login.
			LoginState ret = LoginState.login;
			switch(type)
			{
				case SNSType.Facebook:
				{
					break;
				}
			}
			return ret;
		}
		
		//投稿開始
		static IEnumerator ProcPost(SNSType type, string message, string imagePath)
		{
			//投稿するためのログイン処理待ち
			while(true)
			{
				// ログインチェック
				LoginState loginSate = GetLoginState(type);
				// WaitForSeconds(0.0f) still suspends the coroutine until a later frame, so the
				// state is rechecked each frame instead of spinning.
				if( loginSate == LoginState.wait )
				{
					// ウエイト
					yield return new WaitForSeconds(0.0f);
					continue;
				}
				
				if( loginResultCalback != null )
				{
					loginResultCalback( loginSate == LoginState.login ? LoginResult.Success : loginSate == LoginState.cancel ? LoginResult.Cancel : LoginResult.Error );
				}

				// 投稿
				if( loginSate == LoginState.login )
				{
					// True means the share intent or browser was launched, not that the user
					// completed a post.
					bool isPosted = PostMessage(type, message, imagePath);
					if( postResultCalback != null )
					{
						postResultCalback( isPosted ? PostResult.Success : PostResult.Error );
					}
				}
				// Leaves after the first non-wait state, so each coroutine calls each callback at
				// most once.
				break;
			}
			
			
			yield break;
		}
	
        /// <summary>
        /// 投稿開始
        /// </summary>
        /// <param name="type">タイプ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="imagePath">画像パス</param>
        /// <param name="loginCalback">ログイン完了時コールバック処理</param>
        /// <param name="postCalback">投稿完了時コールバック処理</param>
		public void Post(SNSType type, string message, string imagePath, OnLoginResultCalback loginCalback=null, OnPostResultCalback postCalback=null)
		{
			// Without a prior Init the post is dropped with only a log line, and neither callback
			// is called.
			if( IsInitialized() == false )
			{
				DebugLog("not Initialized! Can not Post");			
				return;
			}
			
			loginResultCalback = loginCalback;
			postResultCalback = postCalback;

			//投稿開始
			ProcLogin(type);
			// StartCoroutine runs ProcPost up to its first yield immediately, so when the login
			// state is not wait the intent is launched before Post returns.
			StartCoroutine( ProcPost(type,message,imagePath) );
		}

    // ログイン処理（SNS別）
    private static void ProcLogin(SNSType type)
    {
        // Only logs for every type; the Facebook case has no further step.
        DebugLog("login call : " + type.ToString());
        switch (type)
        {
            // Facebook
            case SNSType.Facebook:
                {
                    break;
                }
        }
    }

    private static void DebugLog(string log)
    {
        string str = "[SNSConnector] : " + log;
        Debug.Log(str);
    }

    private static void OnFBInit()
    {
        isFBInit = true;
        eFBLoginState = LoginState.wait;
        DebugLog("Init Facebook");
    }

		
    /// <summary>
    /// 初期化処理
    /// </summary>
    public static void Init()
    {
        OnFBInit();
    }

    /// <summary>
    /// ログアウト処理
    /// </summary>
    public static  void LogoutSNS()
    {
	}
    
    /// <summary>
    /// 投稿処理
    /// </summary>
    /// <param name="type">タイプ</param>
    /// <param name="message">メッセージ</param>
    private static bool PostMessage(SNSType type, string message, string imagePath = null)
    {
        if (type >= SNSType.Max) { return false; }

        // Twitter only: if its app is missing, the message is URL-escaped into the browser address
        // and imagePath is ignored, and this path also returns true.
        if (type == SNSType.Twitter && !CheckInstalledPackage(PackageName[(int)type]))
        {
			Application.OpenURL("http://twitter.com/intent/tweet?text="+ WWW.EscapeURL(message));
            return true;
        }

        // The using block disposes the Java reference to the intent after the activity has been
        // started.
        using (var intent = new AndroidJavaObject("android.content.Intent", new object[]{}))
        {
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("setPackage", PackageName[(int)type]);

            // For LINE, text wins: if message is non-null the image is not attached, which is why
            // Sample posts images with a null message. With both null, the intent carries no
            // content.
            if (type == SNSConnector.SNSType.LINE)
            {
                if (message != null)
                {
                    intent.Call<AndroidJavaObject>("setType", "text/plain");
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
                }
                else if (imagePath != null)
                {
                    intent.Call<AndroidJavaObject>("setType", "image/png");
                    AndroidJavaClass androidNetUriClass = new AndroidJavaClass("android.net.Uri");
                    AndroidJavaObject fileObject = new AndroidJavaObject
                    ("java.io.File", new object[1] { imagePath });
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM",
                        androidNetUriClass.CallStatic<AndroidJavaObject>("fromFile", new object[1] { fileObject }));
                }
            }
            else
            {
                // Other services declare text/plain even when an image stream is attached, and the
                // intent may carry both text and image.
                intent.Call<AndroidJavaObject>("setType", "text/plain");

                if (message != null)
                {
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
                }

                if (imagePath != null)
                {
                    AndroidJavaClass androidNetUriClass = new AndroidJavaClass("android.net.Uri");
                    AndroidJavaObject fileObject = new AndroidJavaObject
                        ("java.io.File", new object[1] { imagePath });
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM",
                        androidNetUriClass.CallStatic<AndroidJavaObject>("fromFile", new object[1] { fileObject }));
                }
            }

            // createChooser is a static Intent method, reached here through the intent object,
            // with an empty title.
            var joIntent = intent.CallStatic<AndroidJavaObject>("createChooser", intent, string.Empty);
            joIntent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", intent);
            currentActivity.Call("startActivity", joIntent);
        }
        return true;

    }

    /// <summary>
    /// インストールされているか
    /// </summary>
    /// <param name="packageName">パッケージ名</param>
    /// <returns>インストールされていたらTrue</returns>
    private static bool CheckInstalledPackage(string packageName)
    {
        // Scans the device's installed applications and compares each package name; any exception
        // is logged and leaves the result false.
        bool ret = false;

        AndroidJNI.AttachCurrentThread();
        // Local references created inside the scan belong to this frame and are released by
        // PopLocalFrame in finally, even when an exception is thrown.
        AndroidJNI.PushLocalFrame(0);
        try
        {
            using (var joPackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
            using (var joApplications = joPackageManager.Call<AndroidJavaObject>("getInstalledApplications", 0))
            {
                int size = joApplications.Call<int>("size");

                for (int i = 0; i < size; i++)
                {
                    // GetPackageName pushes its own frame, so each entry's references are released
                    // per iteration; an empty name never matches.
                    string tmpName = GetPackageName(joApplications, i);

                    if (!string.IsNullOrEmpty(tmpName) && packageName.Equals(tmpName))
                    {
                        ret = true;
                        break;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
        finally
        {
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }

        return ret;
    }

    /// <summary>
    /// パッケージ情報取得
    /// </summary>
    /// <param name="joApplicationInfoList">Javaリスト</param>
    /// <param name="index">取得インデックス</param>
    /// <returns>パッケージ情報</returns>
    private static string GetPackageName(AndroidJavaObject joApplicationInfoList, int index)
    {
        string ret = string.Empty;
        AndroidJNI.AttachCurrentThread();
        AndroidJNI.PushLocalFrame(0);
        try
        {
            using (var joAppInfo = joApplicationInfoList.Call<AndroidJavaObject>("get", index))
            {
                ret = joAppInfo.Get<string>("packageName");
            }
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
        finally
        {
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }

        return ret;
    }
    }
}
