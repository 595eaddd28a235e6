/*
 * Runs the title scene. A state machine, advanced once per frame in Update, goes from INIT to
 * SAVE_DATA, where saved stage progress fills the stage-select buttons. It then moves to PRE_IDLE,
 * where saved sound settings are applied, and finally to IDLE. Clicks, the Escape key and the
 * camera-move completion callback switch between the title view and the stage-select view, and
 * each view's controls are enabled only once the camera has arrived. Popups report closing through
 * delegates set in Awake, and closing the maintenance or forced-update popup sends the state back
 * to SAVE_DATA. Banner ads are removed and re-created around camera moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//------------------------------------------------------------------------------------------
// Title Scene
//------------------------------------------------------------------------------------------
public class TitleCtrl : MonoBehaviour
{
	private const int SELECT_01_POSY = -1120;
	private const string ERROR_POPUP_TITLE = "Error";
	private const string OUT_OF_STORAGE_SPACE = "ストレージの空き容量が\n不足しています。\n空き容量を増やしてから\nアプリを再起動してください。";
	private const string SAVEDATA_INVALID = "セーブデータが破損しました。\nデータを初期化しました。";
	private const long BYTE_MB = 1048576L;
	private const long STORAGE_FREE_NEED = 1048576L;
	//--------------------------------------------------------------------------------------
	private TopCtrl					topCtrl;
	private StageSelectButtons		stageSelectButtonsCtrl;
	private StageSelectScrollCtrl	selectScrollCtrl;
	private BoxCollider				dragablePanel;
	private PopupErrorCtrl			errorPopup;
	private PopupErrorCtrl			invalidPopup;
	private PopupQuitAppCtrl		quitPopup;
	private HTTPCtrl				httpCtrl;

	private DataMgr					dataMgrIns;
	private SoundMgr				soundMgrIns;

	private static CameraMove		cameraMoveCtrl = null;


	//--------------------------------------------------------------------------------------
	// Omote
	private static AdViewPromise	banner		= null;

	// 実績表示のために
	private AchivementRecord 		achivement	= null;

	//--------------------------------------------------------------------------------------
	// 現在のステージ番号
	private int currentLastStage = 0;

	// 現在のクリアしたステージ番号
	private int currentClearStage = -1;

	// saveデータが壊れてるか
	private bool		isInvalid			= false;
	//--------------------------------------------------------------------------------------
	// セーブデータ壊れた時の対策　DataMgrからに呼ばれたとき
	public static bool	isSavedataInvalid	= false;
	// ShowDialogWithOKCallbackが呼ばれたか
	private bool		isShowDialogCallbackCalled = false;

	// メンテナンスポップアップ
	private MaintePopup confirmPopup;

	// 強制アップデートポップアップ
	private ForcedUpdatePopup forcedUpdatePopup;

	public enum STATE
	{
		NONE = 0,
		INIT,
		SAVE_DATA,
		HTTP_TRANS,
		HTTP_IDLE,
		PRE_IDLE,
		IDLE
	}
	private enum CAMERA_VIEW
	{
		NONE = 0,
		TITLE,        // スタートボタンうを押す前
		STAGE_SELECT_01	// ステージ選択
	}

	/// <summary>
	/// Static, so it outlives a scene instance; Awake resets it to TITLE each time the scene loads.
	/// </summary>
	private static CAMERA_VIEW cameraView = CAMERA_VIEW.TITLE;


	//---------------------------------------------------------------
	// State
	private STATE		state = STATE.NONE;
	/// <summary>
	/// Shared by every LazyOpenUrl call, so a tap on one link button also locks the other link
	/// button.
	/// </summary>
	private static float lastTouchedTime = 0.0f;

	// GameCenter周り
	private bool isSuccessToSignupIOS	= false;
	private bool isFailureToSignupIOS	= false;

	// 実績画面開くの
	private float lastTimeTouchedAchievement = 0.0f;


	void Awake()
	{
		//--------------------------------------------------------------------------
		if( GameMgr.GetIns() == null ){
			// Creates the GameMgr and its managers when none exists yet, so the manager lookups
			// below have something to return.
			GameMgr.CreateIns();
			GameMgr.GetIns().CreateMgrIns();
		}

		dataMgrIns = GameMgr.DataMgrIns();
		Garvevik.KDebug.ASSERT(dataMgrIns != null, "FAILED to get dataMgrIns");
		soundMgrIns = GameMgr.SoundMgrIns();
		httpCtrl = GetComponent<HTTPCtrl>();


		topCtrl					= transform.FindChild("TitleTop").GetComponent<TopCtrl>();
		stageSelectButtonsCtrl	= transform.FindChild("PageSelect").FindChild("ScrollView").GetComponent<StageSelectButtons>();
		dragablePanel			= transform.FindChild("PageSelect/ScrollView/DragablePanel").GetComponent<BoxCollider>();
		selectScrollCtrl		= transform.FindChild("PageSelect").FindChild("ScrollView").GetComponent<StageSelectScrollCtrl>();

		errorPopup = transform.FindChild("PopupError").GetComponent<PopupErrorCtrl>();
		invalidPopup = transform.FindChild("PopupInvalid").GetComponent<PopupErrorCtrl>();
		Garvevik.KDebug.ASSERT( invalidPopup != null, "" );

		quitPopup = transform.FindChild("PopupExit").GetComponent<PopupQuitAppCtrl>();

		// メンテナンスポップアップ
		confirmPopup = transform.FindChild ("PopupMainte").GetComponent<MaintePopup> ();
		// The maintenance and forced-update popups share one close handler, which sends the state
		// machine back to SAVE_DATA.
		confirmPopup.onCloseComp = OnCloseMainteOrUpdatePopup;

		// 強制アップデートポップアップ
		forcedUpdatePopup = transform.FindChild("PopupForcedUpdate").GetComponent<ForcedUpdatePopup>();
		forcedUpdatePopup.onCloseComp = OnCloseMainteOrUpdatePopup;

		// 実績のやつ
		achivement = GetComponent<AchivementRecord> ();

		// Zoom特殊処理
		cameraMoveCtrl	= GetComponent<CameraMove>();

		cameraView		= CAMERA_VIEW.TITLE;

		errorPopup.popupEvent = () =>
		{
			PopupClosed();
		};
		// Closing the invalid-data popup does nothing further. isInvalid stays true, which stops
		// the quit popup's close handler from re-showing the top buttons.
		invalidPopup.popupEvent = () =>
		{
		};
		cameraMoveCtrl.delegateFunc = () =>
		{
			CameraComp();
		};
		quitPopup.delegateFunc = () =>
		{
			if (isInvalid == true) return;
			topCtrl.ButtonsVisible(true);
		};

		BlackCurtain blackCurtain = FindObjectOfType<BlackCurtain>();
		if (blackCurtain != null) {
			blackCurtain.FadeIn(0.7f, 0.5f);
		}
	}

	//---------------------------------------------------------------
	IEnumerator Start()
	{
		// Start runs before the first Update, so the state machine begins at INIT on the first
		// frame.
		state = STATE.INIT;

		yield return null;
	}

	//---------------------------------------------------------------
	void Update()
	{
		// ステート毎の処理
		switch( state )
		{
		// Each frame runs only the current state's step. IDLE has no case, and HTTP_IDLE waits for
		// the HTTP callback to set PRE_IDLE.
		case STATE.INIT:
			Init();
			break;
		case STATE.SAVE_DATA:
			LoadSaveData();
			break;
		case STATE.HTTP_TRANS:
			HTTPTrans();
			break;
		case STATE.PRE_IDLE:
			PreIdle();
			break;
		case STATE.HTTP_IDLE:
			break;
		}

		AndroidBack();
	}

	//---------------------------------------------------------------
	// 初期化
	//---------------------------------------------------------------
	private void Init()
	{
		// The top buttons stay hidden until LoadSaveData has filled in the stage buttons.
		topCtrl.ButtonsVisible(false);
		state = STATE.SAVE_DATA;
	}

	//---------------------------------------------------------------
	// saveデータ読み込み
	//---------------------------------------------------------------
	private void LoadSaveData()
	{
		dataMgrIns.LoadFromLocal();

		// The flag is checked right after LoadFromLocal, so only a value set by then shows the
		// dialog.
		if( isSavedataInvalid == true ){
			Garvevik.Native.ShowDialogWithOKCallback(ERROR_POPUP_TITLE, SAVEDATA_INVALID, null, string.Empty);
		}

		IList<StageData> stageDataList = dataMgrIns.stageDataList;

		// Reads entries 0 to 20, matching the 21 buttons built by StageSelectButtons; a shorter
		// list throws.
		for( var i=0; i<21; i++ )
		{
			StageData stageData = stageDataList[i];
			stageSelectButtonsCtrl.ButtonEnable( i, stageData.isOpen );
			stageSelectButtonsCtrl.SetStarNum( i, stageData.starNum );

			// clearデータを読む（一番高いステージを読む）
			if (stageData.isOpen == true)
				++currentLastStage;
		}

		// (ゲームクリアボタン取るために)クリアステージ読み込み
		currentClearStage = currentLastStage - 2;

		Debug.Log (stageDataList [20].isCleared ? "\n\n\nCLEARED\n\n\n" : "\n\n\nNOT CLEARED\n\n\n" );
		// currentLastStage counts the open stages. With stages 0 to 4 open it is 5, so button 4
		// gets the latest-stage circles and currentClearStage is 3. Once stage 20 is cleared, no
		// button is marked and currentClearStage is fixed at 20.
		if (stageDataList [20].isCleared == false) {
			stageSelectButtonsCtrl.CurrentLastStage (currentLastStage - 1);
		} else {
			currentClearStage = 20;//クリアステージはステージ20
		}

		topCtrl.ButtonsVisible(true);
		topCtrl.SetID_Version( BundleVersion.version );
        
		OmotePlugin.SendConversion(Garvevik.SaveDataManager.uuid);
		OmotePlugin.SendSession();
		StartCoroutine("OmoteInitialize");

		state = STATE.PRE_IDLE;
	}

	//---------------------------------------------------------------
	// アイドル前
	//---------------------------------------------------------------
	private void PreIdle()
	{
		// BGMリスト読み込み
		string saveInfo = "1";
		// saveInfo starts as "1", and whatever GetSaveDataItem leaves in it is parsed with
		// int.Parse, which throws on non-numeric text. Only a value of 1 turns BGM on and starts
		// the title track.
		dataMgrIns.GetSaveDataItem("USE_BGM", ref saveInfo);
		soundMgrIns.bgmEnable = false;
		if (int.Parse (saveInfo) == 1) {
			soundMgrIns.bgmEnable = true;
			soundMgrIns.PlayBGM(SoundMgr.BGM_TYPE.TITLE, 1f);
		}

		// SEリスト読み込み
		dataMgrIns.GetSaveDataItem("USE_SE", ref saveInfo);
		soundMgrIns.seEnabled = int.Parse (saveInfo) == 1;

		state = STATE.IDLE;
	}

	// メンテナンスポップアップを閉じた
	private void OnCloseMainteOrUpdatePopup()
	{
		// Returning to SAVE_DATA loads the save data again, and PreIdle then reapplies the sound
		// settings on the following frames.
		state = STATE.SAVE_DATA;
	}


	//---------------------------------------------------------------
	// HTTP通信・トランザクション
	//---------------------------------------------------------------
	private void HTTPTrans()
	{
		// Every callback type ends by setting PRE_IDLE. On ERROR the forced-update popup takes
		// precedence over maintenance, and the generic error popup appears only when neither flag
		// is set.
		httpCtrl.httpEvent = (HTTPCtrl.TYPE type) =>
        {
			if( type == HTTPCtrl.TYPE.COMPLETED )
			{
				topCtrl.ButtonsVisible(true);
				topCtrl.SetID_Version( BundleVersion.version );
                
				OmotePlugin.SendConversion(Garvevik.SaveDataManager.uuid);
				OmotePlugin.SendSession();
			}
			else if( type == HTTPCtrl.TYPE.ERROR )
			{
				InitialCameraZoom.Stop();

				if (ForcedUpdatePopup.IsNeededToShow) {
					forcedUpdatePopup.Open();
				}else if( MaintePopup.IsNeededToShow == true ){
					confirmPopup.Open ();
				} else {
				
					// エラーが発生した時
					errorPopup.transform.localPosition = Vector2.zero;
					errorPopup.SetContext(httpCtrl.errorMessage);
					errorPopup.Open();
				}
			}
			else if( type == HTTPCtrl.TYPE.INVALID )
			{
				// saveデータが壊れてる時
				InitialCameraZoom.Stop();
				// Marks the data as invalid, so closing the quit popup will not bring back the top
				// buttons.
				isInvalid = true;
				invalidPopup.transform.localPosition = Vector2.zero;
				invalidPopup.SetContext(httpCtrl.errorMessage);
				invalidPopup.Open();
			}

			state = STATE.PRE_IDLE;
			Debug.Log("After state = STATE.PRE_IDLE;");
        };		

		StartCoroutine("OmoteInitialize");

		state = STATE.HTTP_IDLE;
	}

	//---------------------------------------------------------------
	private IEnumerator OmoteInitialize()
	{
		// Polls once per frame until the plugin reports a non-empty install id, then shows the
		// ads.
		while( string.IsNullOrEmpty( OmotePlugin.GetInstallIdLocal() ) )
		{
			yield return null;
		}

		// Omote
		AdViewPromise popup	= OmotePlugin.ShowAdAutoSize( "POPUP", string.Empty, 1, 1 );

		// banner is static, so a banner that already exists is kept rather than created a second
		// time.
		if( banner == null )
        {
        	banner				= OmotePlugin.ShowAdAutoSize( "BANNER", "TOP", 3, 1 );
        }
	}

	//---------------------------------------------------------------
	private void PopupClosed()
	{
		topCtrl.ButtonsVisible(true);
		topCtrl.SetID_Version( BundleVersion.version );
	}


	// カメラのアニメーションの終わり
	private void CameraComp()
    {
		// Omote
		if( banner != null )
		{
			// Called through cameraMoveCtrl.delegateFunc when a camera move ends. Any current
			// banner is dropped before the view-specific one is shown.
			banner.Remove ();
		}

		// Enables only the controls of the view just reached. For TITLE that means the top buttons
		// and a top banner; for stage select it means the drag panel, the open stage buttons and a
		// bottom banner.
		switch( cameraView )
		{
		case CAMERA_VIEW.TITLE:
			topCtrl.ButtonsEnable(true);
			// Omote
			if( banner != null )
			{
                
				banner.Remove ();
			}
			banner			= OmotePlugin.ShowAdAutoSize( "BANNER", "TOP", 3, 1 );
			break;
		case CAMERA_VIEW.STAGE_SELECT_01:
			dragablePanel.enabled = true;
			stageSelectButtonsCtrl.ButtonsEnable(true);
			// Omote
			if( banner != null )
			{
				banner.Remove ();
			}
			banner			= OmotePlugin.ShowAdAutoSize( "BANNER", "BOTTOM", 3, 1 );
			break;
		}
	}


	private void OnDestroy()
	{
		// Omote
		if( banner != null )
		{
			banner.Remove ();
		}
		banner			= OmotePlugin.ShowAdAutoSize( "BANNER", "TOP", 3, 1 );
	}


	private void AndroidBack()
	{
		if( Input.GetKeyDown(KeyCode.Escape) == true )
		{
			// Escape is ignored while the camera moves. On the title view it stops the zoom, hides
			// the top buttons and opens the quit popup unless that popup is already open. On stage
			// select it resets the scroll and returns to the title view.
			if( cameraMoveCtrl.isMoving == false )
			{
				if( cameraView == CAMERA_VIEW.TITLE )
				{
					if ( quitPopup.isOpen == false )
					{
						InitialCameraZoom.Stop();
						topCtrl.ButtonsVisible(false);
						quitPopup.transform.localPosition = Vector2.zero;
						quitPopup.Open();
						soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
					}
				}
				else if( cameraView == CAMERA_VIEW.STAGE_SELECT_01 )
				{
					selectScrollCtrl.ResetScroll();
					OnTitleClick();
					soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
				}
			}
		}
	}

	//---------------------------------------------------------------
	// Clickイベント

	// Strtボタン
	public void OnStartClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.TAP_START, false, true);

		// Nothing happens until the initial camera zoom has finished. The top buttons are disabled
		// here, and the stage buttons are enabled only by CameraComp once the camera arrives.
		if( InitialCameraZoom.HasFinishedCameraZoom() )
		{
			cameraView = CAMERA_VIEW.STAGE_SELECT_01;
			topCtrl.ButtonsEnable(false);
			cameraMoveCtrl.StartMove(SELECT_01_POSY, CameraMove.CAMERA_SPEED);
			soundMgrIns.PlaySE(SoundMgr.SE_TYPE.SCROLL, false, false);
			if( banner != null )
			{
				banner.Remove();
			}
		}
	}

	// Titleボタン（タイトルへ戻る）
	public void OnTitleClick()
	{
		InitialCameraZoom.Stop();
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.SCROLL, false, true);

		// The stage buttons and drag collider are switched off before the move, and CameraComp
		// re-enables the top buttons when the camera reaches 0.
		cameraView = CAMERA_VIEW.TITLE;
		dragablePanel.enabled = false;
		stageSelectButtonsCtrl.ButtonsEnable(false);
		cameraMoveCtrl.StartMove(0, CameraMove.CAMERA_SPEED);
		if( banner != null )
		{
			banner.Remove();
		}
	}

	public static IEnumerator LazyOpenUrl(string url, float sec = 0.15f, float lockedTime = 0.4f)
    {
        // Calls made within lockedTime of the last accepted one are dropped. If a call was
        // accepted at 10.0, a call at 10.3 is ignored, while one at 10.5 waits sec and then opens
        // the URL.
        if (Time.time - lastTouchedTime < lockedTime)
        {
            yield return null;
            Debug.Log("you touched multi time at same time. So, avoid execution new touch event.");
            yield break;
        }
        lastTouchedTime = Time.time;        
        yield return new WaitForSeconds(sec);
        Application.OpenURL(url);
    }
    
	// Cygameボタン
	public void OnTordanixClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

		StartCoroutine(LazyOpenUrl("http://www.game-publisher.example/"));

		if (GameCenterManager.Instance.isLogin ()) {
			GameCenterManager.Instance.ReportProgress (GameCenterID.GetID (GameCenterID.ACHIEVE_ID.e_0_ようこそDortedorへ), 100.0);
		} 
	}


	// Chogeボタン
	public void OnGarvevikClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		StartCoroutine(LazyOpenUrl("https://game-studio.example/"));
		if (GameCenterManager.Instance.isLogin ()) {
			GameCenterManager.Instance.ReportProgress (GameCenterID.GetID (GameCenterID.ACHIEVE_ID.e_1_ようこそちょゲつくへ), 100.0);
		} 
	}

	// TopMenu画面へ
	public void OnMenuClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		Application.LoadLevel("Menu");
	}


	// Google Service Pluginで実績表示のため
	public void OnGoogleClick()
	{
		//--------------------------------------------------
		// for Google Service Plugin for iOS
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

		// When logged in, shows the achievement button and pushes stage and star progress.
		// Otherwise it starts a login with no callback.
		if ( GameCenterManager.Instance.isLogin() ) {
			Debug.Log ("\n\n-----------google play serviec logon done--------------------");
			topCtrl.ShowButtonAchive();
			//------------------------------
			// 実績の情報更新
			//------------------------------
			achivement.SetStageAchivement (currentClearStage);
			achivement.SetStarNumAchivement (dataMgrIns.totalStarNum);
		} else {
			GameCenterManager.Instance.Login (null);
		}
	}

	//実績を表示する
	public void OnAchiveClick()
	{
		// One-second debounce: if a tap at 5.0 goes through, a tap at 5.6 is ignored.
		if (Time.time - lastTimeTouchedAchievement < 1f)
			return;
		lastTimeTouchedAchievement = Time.time;

		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		//------------------------
		// Google Service Plugin for iOS
		if (GameCenterManager.Instance.isLogin ()) {
			GameCenterManager.Instance.ShowAchievements ();
		} else {
			// After a successful login, progress is pushed before the achievements are shown; a
			// failed login is only logged.
			GameCenterManager.Instance.Login (isSuccessed =>  {
				if (isSuccessed == true) {
					achivement.SetStageAchivement (currentClearStage);
					achivement.SetStarNumAchivement (dataMgrIns.totalStarNum);
					GameCenterManager.Instance.ShowAchievements ();
				} else {
					//------------------------------
					// ログイン失敗.
					Debug.Log ("Failed to login");
				}
			});
		}
	}

	// ログイン失敗ダイアログ
	private void ShowFailToSignup()
	{
		Garvevik.Native.ShowDialog("ログイン失敗", "ログインに失敗しました。GameCenterの設定をご確認下さい。", null, string.Empty);
	}

	private void showDialogCallback()
	{
		isShowDialogCallbackCalled = true;
	}
}
