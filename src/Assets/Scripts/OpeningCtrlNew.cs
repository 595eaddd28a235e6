/*
 * Plays an opening made of child pages named "0", "1" and so on, then loads stage0; the state,
 * Play or Wait, indexes the delegates run by Update and OnClicked. A click in Play calls
 * AdvanceLastFrame on the page's WatchNguiTween, whose finish sets Wait. A click in Wait scrolls
 * the camera 1024 units further down to the next page, and the camera's arrival callback activates
 * that page's tweens.
 */
using UnityEngine;

public class OpeningCtrlNew : MonoBehaviour {

	[SerializeField]
	private float waitTime;

	private enum OpState{
		Play,
		Wait,
		Max,
	}

	private SoundMgr soundMgrIns;
	private CameraMove cam;
	private Timer timer;
	private OpState state;
	private int playOpId;
	private WatchNguiTween playTweens;
	private Delegate.VVDelegate[] updateMethod;
	private Delegate.VVDelegate[] onClickedMethod;


	//------------------------------------------------------
	/// <summary>
	/// 開始処理
	/// </summary>
	//------------------------------------------------------
	void Start(){

		// Creates the managers when this scene starts without them.
		if( GameMgr.GetIns() == null ){
			GameMgr.CreateIns();
			GameMgr.GetIns().CreateMgrIns();
		}

		soundMgrIns = GameMgr.SoundMgrIns();
		cam = GetComponent<CameraMove>();
		cam.delegateFunc =
		() => {
			playTweens.Activate();
		};
		timer = new Timer( waitTime );

		updateMethod = new Delegate.VVDelegate[]{
			()=>{},
			()=>{ timer.Update(); },
		};

		onClickedMethod = new Delegate.VVDelegate[]{
			()=>{ playTweens.AdvanceLastFrame(); },
			()=>{ ChangeOpening( ++playOpId ); },
		};


		ChangeOpening(0);
	}


	//------------------------------------------------------
	/// <summary>
	/// オープニング切り替え
	/// </summary>
	/// <param name="OpId">子ノードのId</param>
	//------------------------------------------------------
	void ChangeOpening( int OpId ){

		// With three children, ids 0 to 2 play and id 3 loads stage0; an id below 0 or above 3 is
		// logged and ignored.
		if( OpId < 0 || transform.childCount < OpId ){ Debug.LogError( "「0 <= OpId <= "+transform.childCount+"」を許可.  (OpId : " + OpId + ")"  ); return; }

		if( OpId == transform.childCount ){
			AsyncOperation async = Application.LoadLevelAsync("stage0");
			async.allowSceneActivation = true;
			return;
		}

		state = OpState.Play;
		playOpId = OpId;
		playTweens = new WatchNguiTween( transform.Find( playOpId.ToString() ) );
		playTweens.OnFinishedDelegate =
		() => {
			state = OpState.Wait;
		};


		// Only later pages move the camera and reset the wait timer.
		if( playOpId != 0 ){
			cam.StartMove( -1024*playOpId, CameraMove.CAMERA_SPEED );
			soundMgrIns.PlaySE(SoundMgr.SE_TYPE.SCROLL);
			timer.Reset();
		}
	}


	//------------------------------------------------------
	/// <summary>
	/// 更新処理
	/// </summary>
	//------------------------------------------------------
	void Update(){
		updateMethod[(int)state]();
	}


	//------------------------------------------------------
	/// <summary>
	/// タッチ入力仕分け
	/// </summary>
	//------------------------------------------------------
	public void OnClicked(){
		// Clicks are dropped while the camera moves, so no page advances mid-scroll.
		if( cam.isMoving ){ return; }

		onClickedMethod[(int)state]();
	}
}
