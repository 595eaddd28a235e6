/*
 * Demo component that attaches an SNSConnector outside the editor and draws IMGUI buttons to post
 * text, a screenshot, or both to each SNS type, plus a logout button. Start calls Init before
 * adding the connector so Post's initialized check passes. In the editor SNSConnect_ stays null
 * and OnGUI draws nothing. Screenshots are written under the name image.png and read back from
 * persistentDataPath.
 */
using UnityEngine;


using SNSConnect;


public class Sample : MonoBehaviour
{
    private SNSConnector	SNSConnect_;

    void Awake()	
    {
    	
    }
    
    // Use this for initialization
    void Start()
    {
		if( Application.isEditor )
		{
			return;
		}
		
        SNSConnector.Init();
        gameObject.AddComponent<SNSConnector>();
        SNSConnect_ = gameObject.GetComponent<SNSConnector>();
    }

    void GetScreenShot()
    {
        Application.CaptureScreenshot("image.png");
    }

    string imagePath()
    {
        // Same folder and file name that CaptureScreenshot's relative path targets on device
        // builds.
        return Application.persistentDataPath + "/image.png";
    }
		
    void LoginCalback(SNSConnector.LoginResult result)
    {
        Debug.Log("Login Calback : " + result.ToString());
    }

    /// <summary>
    /// mess is null whenever ProcPost reports, so only the result is logged.
    /// </summary>
    void PostCalback(SNSConnector.PostResult result, string mess = null)
    {
        Debug.Log("Post Calback : " + result.ToString() + (mess == null ? "" : mess));
    }


    void OnGUI()
    {
        // エディタでは SNSConnector を付けない
        if (SNSConnect_ == null) { return; }

        GUILayout.Label("<size=20><b>Select SNS Application</b></size>");

        GUILayout.Label("<size=20><b>Twitter</b></size>");
        if (GUILayout.Button("<size=20><b> Text </b></size>"))
        {
            GetScreenShot();
            SNSConnect_.Post(SNSConnector.SNSType.Twitter, "Twitter Message http://yahoo.co.jp #テスト", null);
        }
        if (GUILayout.Button("<size=20><b> Text & image </b></size>"))
        {
            GetScreenShot();
            SNSConnect_.Post(SNSConnector.SNSType.Twitter, "Twitter Message http://yahoo.co.jp #image", imagePath());
        }

        GUILayout.Label("<size=20><b>Facebook</b></size>");
        if (GUILayout.Button("<size=20><b> Text </b></size>"))
        {
            GetScreenShot();
            // Only the Facebook buttons pass callbacks, which log the login and post results; the
            // current time is appended to the text.
            SNSConnect_.Post(SNSConnector.SNSType.Facebook, "Facebook Message http://yahoo.co.jp " + System.DateTime.Now, null, LoginCalback, PostCalback);
        }
        if (GUILayout.Button("<size=20><b> Text & image </b></size>"))
        {
            GetScreenShot();
            SNSConnect_.Post(SNSConnector.SNSType.Facebook, "Facebook Message http://yahoo.co.jp", imagePath(), LoginCalback, PostCalback);
        }

        GUILayout.Label("<size=20><b>LINE</b></size>");
        if (GUILayout.Button("<size=20><b> Text & URL </b></size>"))
        {
            SNSConnect_.Post(SNSConnector.SNSType.LINE, "LINE Message http://yahoo.co.jp", null);
        }
        if (GUILayout.Button("<size=20><b> image </b></size>"))
        {
            GetScreenShot();
            // A null message makes PostMessage take LINE's image branch.
            SNSConnect_.Post(SNSConnector.SNSType.LINE, null, imagePath());
        }

        GUILayout.Label("<size=20><b>System</b></size>");
        if (GUILayout.Button("<size=20><b> Logout </b></size>"))
        {
            SNSConnector.LogoutSNS();
        }
	}
}
