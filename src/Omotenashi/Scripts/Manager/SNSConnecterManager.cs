/*
 * Owns one SNSConnector component on this singleton's GameObject and exposes static Twitter
 * posting through it, doing nothing in the editor. StartRun calls Init before attaching the
 * connector so that the connector's initialized check passes. The static posts reach the connector
 * through instance, so they need StartRun to have run on a device. _DebugButton adds two debug
 * buttons that post fixed text, one of them with a fresh screenshot.
 */
using UnityEngine;
using SNSConnect;

/// <summary>
/// SNS接続マネージャー
/// </summary>
public class SNSConnecterManager : SingletonBase<SNSConnecterManager>
{
	// SNS接続プラグイン
	private SNSConnector	SNSConnect_;
	
	// デバッグボタンを表示するかどうか
	public	bool			_DebugButton = false;

	// Use this for initialization
	override protected void StartRun()
	{
		if( Application.isEditor )
		{
			return;
		}
		
		SNSConnect.SNSConnector.Init();
	    gameObject.AddComponent<SNSConnector>();
	    SNSConnect_ = gameObject.GetComponent<SNSConnector>();
	}
	
	/// <summary>
	/// Twitter投稿
	/// </summary>
	public static void TwitterPost( string aStrMessage )
	{
		if( Application.isEditor )
		{
			return;
		}

		// The null fills the imagePath slot, so only text is shared and no login or post callback
		// is registered.
		instance.SNSConnect_.Post( SNSConnect.SNSConnector.SNSType.Twitter, aStrMessage, null);
	}

	/// <summary>
	/// Twitter投稿
	/// </summary>
	public static void TwitterPostWithImage( string aStrMessage, string aImagePath )
	{
		if( Application.isEditor )
		{
			return;
		}

		instance.SNSConnect_.Post( SNSConnect.SNSConnector.SNSType.Twitter, aStrMessage, aImagePath, null);
	}

	void GetScreenShot()
    {
        Application.CaptureScreenshot("image.png");
    }

	string imagePath()
    {
        return Application.persistentDataPath + "/image.png";
    }
	
	override protected void OnGUIRun()
	{
		if( _DebugButton == true )
		{
		    DebugManager.Button("TwitterPost", delegate {
		        SNSConnect_.Post(SNSConnector.SNSType.Twitter, "Twitter Message http://yahoo.co.jp #テスト", null);
		    });
		    
		    DebugManager.Button("TwitterPostWithImage", delegate {
		        GetScreenShot();
		        SNSConnect_.Post(SNSConnector.SNSType.Twitter, "Twitter Message http://yahoo.co.jp #image", imagePath());
		    });
		}
	}
}
