/*
 * Kept across scene loads, it caps the frame rate at 60 and creates GameMgr and its managers. It
 * then loads Title, forwards each frame to GameMgr.Update, and calls OmotePlugin.SendSession when
 * the app resumes.
 */
using UnityEngine;

//===============================
//	ゲーム起動時にスタンバイするメソッド
//===============================
public class Setup : MonoBehaviour {

	void Awake(){
		DontDestroyOnLoad(this);
		Application.targetFrameRate = 60;

		GameMgr.CreateIns();
		GameMgr.GetIns().CreateMgrIns();
	}

	void Start(){
		Application.LoadLevel("Title");
	}

	void Update(){
		GameMgr.GetIns().Update();
	}

    void OnApplicationPause(bool isPause){
        if (!isPause)
        {
            OmotePlugin.SendSession();        
        }
    }
}
