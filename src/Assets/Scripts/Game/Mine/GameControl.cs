/*
 * Runs one stage from the intro scroll to the result screen. Awake gets shared objects from the
 * object manager: the player, the camera and background, the side walls and the explosion. It
 * first creates the GameMgr singleton if none exists. Start wires the start circle, the goal
 * circle, the clear zone and the UI buttons to callbacks, then calls GameStart. Update branches on
 * gameState, which normally goes START, then PLAY once the start circle completes, CLEAR at the
 * clear zone, RESULT and NEXT, with PAUSE and GAME_OVER as side branches. Progress is saved in
 * Result, and the static isRetry flag carries a retry across the scene reload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary> ゲーム全般を管理するクラス </summary>
public class GameControl : MonoBehaviour
{

    /// <summary>  現在のステージを設定するインスペクタ用変数 </summary>
    [SerializeField]
    private int stageIndex;

    /// <summary>
    /// Update has no branch for NONE; that value holds only until GameStart sets START at the end
    /// of Start.
    /// </summary>
    protected enum GAME_STATE
    {
        NONE,
        START,
        PLAY,
        PAUSE,
        GAME_OVER,
        CLEAR,
        RESULT,
        NEXT
    };



    /// <summary> リトライしたかを記録しておく変数 </summary> 
    private static bool isRetry = false;

    private GameObject buttonStart;
    private GameObject gameOverView;



    protected GameObject buttonPause;
    protected GameObject player;

    /// <summary> メインカメラ＆背景の親 </summary> 
    protected GameObject mainCameraAndBG;
    /// <summary> UIカメラ＆UIの親 </summary> 
    protected GameObject uiViewParent;

    protected GameObject deadLine;


    private GameObject explosion;
    private GameObject clearView;
    private GameObject startObject;
    private GameObject goalObject;
    private GameObject pauseView;
    private GameObject uiViewCamera;
    /// <summary> 壁の役割 </summary> 
    private GameObject sideWalls;

    /// <summary>
    /// Taken from this same GameObject in Awake; Result reports the cleared stage and the new total
    /// star count to it after every clear.
    /// </summary>
    private AchivementRecord achivement;




    /// <summary>
    /// Set in Start to the camera's x and z with y two units below startObject; it is applied only
    /// when the scene was reloaded by a retry.
    /// </summary>
    private Vector3 cameraStartPos = Vector3.zero;

    /// <summary>
    /// Holds the next stage's load with activation turned off until UpdateNext lets it finish.
    /// </summary>
    private AsyncOperation asyncScene;

    private ResultCtrl resultCtrl;
    private StoreRatingPopup storeRatingPopup;

    private ObjectMgr objMgrIns;
    protected SoundMgr soundMgrIns;

    private SideWallsCtrl sideWallsCtrl;
    protected PlayerControl playerCtrl;

    //1ステージで獲得した星の数
    private int starNum;

    /// <summary> クリアした時間 </summary>
    private float clearTime;

    private  bool tapStartFlag;
    /// <summary>
    /// Becomes true once the intro scroll reaches the start point, so UpdateStart stops clamping
    /// the camera; nothing in this class sets it back to false.
    /// </summary>
    private  bool isStartPos;

    protected GAME_STATE gameState = GAME_STATE.NONE;




    /// <summary>
    /// レートポップアップを開けるか
    /// @note ２回以上レビュー案内がされないように。
    /// </summary>
    private bool CanShowRatePop() {
        // All three must hold: the stage index is exactly 5, StoreRatingPopup.HasEstimated is
        // still false, and a PopupRate child was found in Start.
        return (stageIndex == 5)
            && (!StoreRatingPopup.HasEstimated)
            && (storeRatingPopup != null);
    }



    void Awake()
    {

        // The singleton, its managers and the local save data are created only when no GameMgr
        // exists yet; otherwise the existing instance and its loaded data are reused.
        if (GameMgr.GetIns() == null) {
            GameMgr.CreateIns();
            GameMgr.GetIns().CreateMgrIns();
            GameMgr.DataMgrIns().LoadFromLocal();
        }

        objMgrIns = GameMgr.ObjectMgrIns();
        soundMgrIns = GameMgr.SoundMgrIns();
        soundMgrIns.PlayBGM(SoundMgr.BGM_TYPE.STAGE, 1f);
        achivement = GetComponent<AchivementRecord>();

        // The player object comes from the object manager, not from the stage scene; Start hides
        // it again until the start button is pressed.
        player = objMgrIns.player;
        playerCtrl = player.GetComponent<PlayerControl>();
        playerCtrl.enabled = true;

        mainCameraAndBG = objMgrIns.cameraAndBG;
        mainCameraAndBG.gameObject.SetActive(true);
        // The camera is held still here; GameStart begins the pre-start scroll once Start has
        // wired everything.
        mainCameraAndBG.GetComponent<CameraControl>().ScrollStop();
        mainCameraAndBG.transform.FindChild("Background").GetComponent<BackgroundCtrl>().SetSprite(stageIndex);

        deadLine = mainCameraAndBG.transform.FindChild("DeadLineLaser").gameObject;
        // The dead line's GameOverZone calls GameOver through this callback, and the laser stays
        // inactive until BeginCircleComp, so it cannot end the game during the intro.
        deadLine.GetComponent<GameOverZone>().onGameOver = () => {
            GameOver();
        };
        deadLine.SetActive(false);



        explosion = objMgrIns.explosion;

    }

    protected virtual void Start()
    {


        // The start object is found by tag. Its GimmickBigCircle is enabled, and its completion
        // callback moves the game into PLAY through BeginCircleComp.
        startObject = GameObject.FindGameObjectWithTag("StartObj");
        startObject.transform.FindChild("GimmickBigCircle").GetComponent<GimmickBigCircle>().enabled = true;

        startObject.transform.FindChild("GimmickBigCircle").GetComponent<GimmickBigCircle>().onComp = () =>
        {
            BeginCircleComp();
        };//コールバック関数で渡す、下で作った関数BeginCircleCompを渡してる

        // The goal object is found by name. Its circle calls the virtual GoalCircleComp, and its
        // ClearZone calls StageClear when reached.
        goalObject = GameObject.Find("GoalObject");
        goalObject.transform.FindChild("GimmickBigCircle").GetComponent<GimmickBigCircle>().onComp = () =>
        {
            GoalCircleComp();
        };

        goalObject.transform.FindChild("ClearZone").GetComponent<ClearZoneControl>().onClear = () =>
        {
            StageClear();
        };


        // Example: if startObject is at y 10, cameraStartPos has y 8, the same height at which
        // UpdateStart stops the intro scroll.
        cameraStartPos = new Vector3(mainCameraAndBG.transform.position.x,
                                     startObject.transform.position.y - 2,
                                     mainCameraAndBG.transform.position.z);


        sideWalls = objMgrIns.sideWalls;
        sideWalls.SetActive(true);
        // The walls take the camera's local y with x 0; the same assignment repeats every frame in
        // START, PLAY and NEXT.
        sideWalls.transform.localPosition = new Vector2(0f, mainCameraAndBG.transform.localPosition.y);
        sideWallsCtrl = sideWalls.GetComponent<SideWallsCtrl>();
        sideWallsCtrl.ResetOffset();

        // On a retry the camera is placed at cameraStartPos at once, so UpdateStart's check is
        // already met and the start button appears without the long scroll; the flag is then
        // cleared for later loads.
        if (isRetry) {
            Garvevik.Debug.Log("リトライ");
            mainCameraAndBG.transform.position = cameraStartPos;

            isRetry = false;
        }

        // The player waits two units above the start object, hidden until ClickStart shows it.
        player.transform.position = new Vector3(startObject.transform.position.x, startObject.transform.position.y + 2, 0);
        player.SetActive(false);


        uiViewParent = GameObject.Find("UIViewParent");
        uiViewCamera = uiViewParent.transform.FindChild("Camera").gameObject;
        uiViewParent.GetComponent<UIViewParentControl>().SetStageNum(stageIndex);

        buttonPause = uiViewParent.transform.FindChild("ButtonPause").gameObject;
        // Pause stays disabled until BeginCircleComp, so ClickPause cannot be reached from the
        // button during the intro.
        buttonPause.GetComponent<UIButton>().isEnabled = false;

        buttonStart = uiViewParent.transform.FindChild("ButtonStart").gameObject;
        buttonStart.SetActive(false);

        gameOverView = uiViewParent.transform.FindChild("GameOverView").gameObject;
        gameOverView.SetActive(false);

        clearView = uiViewParent.transform.FindChild("Clear").gameObject;
        clearView.SetActive(false);

        pauseView = uiViewParent.transform.FindChild("PauseView").gameObject;
        pauseView.SetActive(false);

        Transform resultView = uiViewParent.transform.FindChild("ResultView").transform;
        resultCtrl = resultView.GetComponent<ResultCtrl>();
        resultCtrl.SetActive(false);

        Transform popupRateNode = uiViewParent.transform.FindChild("PopupRate");
        // PopupRate is optional; without it storeRatingPopup stays null and CanShowRatePop always
        // returns false.
        if (popupRateNode != null) { 
            storeRatingPopup = popupRateNode.GetComponent<StoreRatingPopup>();
        }




        // Each UI button's onClick is bound to one handler here; these handlers are the only way
        // out of GAME_OVER and RESULT.
        EventDelegate.Set(buttonStart.GetComponent<UIButton>().onClick, ClickStart);
        EventDelegate.Set(buttonPause.GetComponent<UIButton>().onClick, ClickPause);

        EventDelegate.Set(gameOverView.transform.FindChild("ButtonRetry").GetComponent<UIButton>().onClick, ClickRetryGOver);
        EventDelegate.Set(gameOverView.transform.FindChild("ButtonTitle").GetComponent<UIButton>().onClick, ClickTitle);

        EventDelegate.Set(pauseView.transform.FindChild("ButtonClose").GetComponent<UIButton>().onClick, ClickClosePause);
        // Close and Continue both resume play through ClickClosePause.
        EventDelegate.Set(pauseView.transform.FindChild("ButtonContinue").GetComponent<UIButton>().onClick, ClickClosePause);
        EventDelegate.Set(pauseView.transform.FindChild("ButtonRetry").GetComponent<UIButton>().onClick, ClickRetryPause);
        EventDelegate.Set(pauseView.transform.FindChild("ButtonTitle").GetComponent<UIButton>().onClick, ClickTitle);

        EventDelegate.Set(resultView.transform.FindChild("ButtonNext").GetComponent<UIButton>().onClick, ClickNextResult);
        EventDelegate.Set(resultView.transform.FindChild("ButtonRetry").GetComponent<UIButton>().onClick, ClickRetryResult);
        EventDelegate.Set(resultView.transform.FindChild("ButtonTitle").GetComponent<UIButton>().onClick, ClickTitleResult);
        EventDelegate.Set(resultView.transform.FindChild("ButtonTweet").GetComponent<UIButton>().onClick, ClickTweetResult);
        EventDelegate.Set(resultView.transform.FindChild("ButtonEnding").GetComponent<UIButton>().onClick, ClickEnding);

        // GameStart runs last, so the state reaches START only after every reference above is set.
        GameStart();

    }

    /// <summary>
    /// フレームレート毎に一度行われるメッソド
    /// </summary>
    protected virtual void Update()
    {

        // NONE, GAME_OVER and RESULT do nothing per frame; those states are left only through the
        // button handlers.
        switch (gameState)
        {
            case GAME_STATE.START:

                UpdateStart();

                break;

            case GAME_STATE.PLAY:

                // During play the walls keep tracking the camera, and the Escape key opens the
                // pause screen just as the pause button does.
                sideWallsCtrl.UpdateTexture();
                sideWalls.transform.localPosition = new Vector2(0f, mainCameraAndBG.transform.localPosition.y);

                if (Input.GetKeyDown(KeyCode.Escape)) {
                    ClickPause();
                }

                break;

            case GAME_STATE.CLEAR:

                UpdateClear();

                break;

            case GAME_STATE.PAUSE:

                // Update keeps running while Time.timeScale is 0, so Escape can still close the
                // pause screen.
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    ClickClosePause();
                }
                break;

            case GAME_STATE.GAME_OVER:

                break;

            case GAME_STATE.RESULT:

                break;

            case GAME_STATE.NEXT:

                UpdateNext();

                break;

        }
    }



    /// <summary>
    /// スタート時のドロップを行う。
    /// </summary>
    private void GameStart()
    {
        mainCameraAndBG.GetComponent<CameraControl>().ScrollPreStart();
        gameState = GAME_STATE.START;
    }


    /// <summary> ゲームオーバー演出を行う。 </summary>
    protected virtual void GameOver()
    {
        // A dead-line hit after the clear zone is ignored. The activeSelf check lets the sound,
        // explosion and player reset run only once even if the callback fires again.
        if (gameState == GAME_STATE.CLEAR) {

            return;
        }
        if (!gameOverView.activeSelf) {

            soundMgrIns.PlaySE(SoundMgr.SE_TYPE.GAME_OVER, false, false);

            //爆発をプレイヤーの足元(すなわち、ゲームオーバーになった座標)に座標を移す
            explosion.SetActive(true);
            explosion.transform.localPosition = player.transform.localPosition;


            //プレイヤー非アクティブ化
            player.gameObject.SetActive(false);
            playerCtrl.Reset();          //現在位置情報の初期化を行う

            gameOverView.SetActive(true);

        }

        // These steps run on every call that gets past the CLEAR check: pause disabled, camera
        // stopped, state GAME_OVER.
        buttonPause.GetComponent<UIButton>().isEnabled = false;
        mainCameraAndBG.GetComponent<CameraControl>().ScrollStop();
        gameState = GAME_STATE.GAME_OVER;
        Garvevik.Debug.Log("Gameover!!");
    }

    /// <summary>
    /// Called when the start circle completes. It disables that circle, gives the player control,
    /// enables pause and turns on the dead-line laser before entering PLAY.
    /// </summary>
    protected virtual void BeginCircleComp()
    {

        startObject.transform.FindChild("GimmickBigCircle").GetComponent<GimmickBigCircle>().enabled = false;
        playerCtrl.IsPlayerControl(true);
        buttonPause.GetComponent<UIButton>().isEnabled = true;
        deadLine.SetActive(true);
        deadLine.GetComponent<GameOverZone>().LaserVisible(true);
        gameState = GAME_STATE.PLAY;

    }

    /// <summary>
    /// Does nothing in this class; it is virtual so a subclass can react to the goal circle
    /// completing.
    /// </summary>
    protected virtual void GoalCircleComp()
    {

    }

    private void StageClear()
    {
        // The clear time starts UpdateClear's two-second wait for the result.
        clearTime = Time.time;

        mainCameraAndBG.GetComponent<CameraControl>().targetFollowFlag = false;
        playerCtrl.Reset();                   //現在位置情報の初期化を行う

        // The activeSelf guard lets the clear view, the laser hiding and the clear sound happen
        // once even if onClear fires again.
        if (!clearView.activeSelf) {
            clearView.SetActive(true);
            deadLine.GetComponent<GameOverZone>().LaserVisible(false);
            soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLEAR, false, false);
        }

        gameState = GAME_STATE.CLEAR;
    }

    /// <summary>
    /// Updates the saved progress for this stage, saves only when something changed, then shows
    /// either the rate popup or the result screen.
    /// </summary>
    private void Result()
    {

        var isNewRecord = false;

        // The stage data is read by stageIndex; later changes go to this same stage entry and, on
        // the else branch, to the next stage's entry.
        StageData stageData = GameMgr.DataMgrIns().stageDataList[stageIndex];

        // A first clear counts as a new record.
        if (stageData.isCleared == false)
        {
            isNewRecord = true;
            stageData.isCleared = true;
        }

        starNum = uiViewParent.GetComponent<UIViewParentControl>().point;



        // Only a better star count is stored. Example: stored 1, earned 3, so totalStarNum rises
        // by 2 and the stored count becomes 3. A lower count leaves both unchanged.
        if (starNum > stageData.starNum) {
            GameMgr.DataMgrIns().totalStarNum += starNum - stageData.starNum;
            stageData.starNum = starNum;

            isNewRecord = true;
        }


        // Stage 20 shows the ending button instead of next; any other stage also opens stageIndex
        // + 1 if it was still closed.
        if (stageIndex == 20) {
            resultCtrl.IsLastStage(true);
        } else {
            resultCtrl.IsLastStage(false);

            stageData = GameMgr.DataMgrIns().stageDataList[stageIndex + 1];
            if (!stageData.isOpen) {
                stageData.isOpen = true;
                isNewRecord = true;
            }
        }



        // Saves only on a first clear, a higher star count or a newly opened stage.
        if (isNewRecord) {
            Garvevik.Debug.Log("保存すべきデータがある");
            GameMgr.DataMgrIns().SaveToLocal();
        }



        // Achievements are updated on every clear, whether or not anything was saved.
        achivement.SetStageAchivement(stageIndex);
        achivement.SetStarNumAchivement(GameMgr.DataMgrIns().totalStarNum);



        uiViewParent.GetComponent<UIViewParentControl>().PointVisible(false);
        clearView.SetActive(false);
        buttonPause.GetComponent<UIButton>().isEnabled = false;

        // When the rate popup opens, the result is shown later from its close callback instead.
        if (CanShowRatePop()) {
            OpenReviewPopUp();
        } else {
            ShowResultWithSE(starNum);
        }

        // Setting RESULT stops Update from calling UpdateClear, so Result runs only once per clear
        // unless both triggers fire in the same frame.
        gameState = GAME_STATE.RESULT;

    }

    private void OpenReviewPopUp() {
        storeRatingPopup.StoreUrl = Garvevik.ServerManager.GetReviewURL();
        storeRatingPopup.Open();
        // The result screen waits until the popup reports that it has closed.
        storeRatingPopup.onCloseComp = () => {
            ShowResultWithSE(starNum);
        };
    }

    /// <summary>
    /// Shows the result with the stars already earned when it receives an error.
    /// </summary>
    private void OnError(Garvevik.GarvevikWWWERROR err) {
        ShowResultWithSE(starNum);
    }


    /// <summary>
    /// The first callback stops and replays the star sound so that each star starts it over; the
    /// second plays the result sound when the clear label appears.
    /// </summary>
    private void ShowResultWithSE(int starNum) {
        resultCtrl.SetActive(true);
        resultCtrl.ShowResult(starNum, () => {
            soundMgrIns.StopSE(SoundMgr.SE_TYPE.GET_STAR);
            soundMgrIns.PlaySE(SoundMgr.SE_TYPE.GET_STAR, false, false);

        }, () => {
            soundMgrIns.PlaySE(SoundMgr.SE_TYPE.RESULT, false, false);
        });

    }



    /// <summary>
    /// ゲームのスタート状態にあるときに毎フレーム実行されるメッソド
    /// </summary>
    private void UpdateStart()
    {
        sideWallsCtrl.UpdateTexture();
        sideWalls.transform.localPosition = new Vector2(0f, mainCameraAndBG.transform.localPosition.y);

        // Example: with startObject at y 10, the camera scrolls down until its y is 8 or less,
        // snaps to y 8 and z -10, stops, shows the start button and latches isStartPos.
        if (!isStartPos) {
            if (mainCameraAndBG.transform.position.y <= startObject.transform.position.y - 2) {
                mainCameraAndBG.transform.position = new Vector3(mainCameraAndBG.transform.position.x, startObject.transform.position.y - 2, -10);
                mainCameraAndBG.GetComponent<CameraControl>().ScrollStop();
                buttonStart.SetActive(true);
                isStartPos = true;
            }
        }
    }

    /// <summary>
    /// ゲームのクリア状態にあるときに毎フレーム実行されるメッソド
    /// </summary>
    private void UpdateClear()
    {
        // Seconds since StageClear recorded clearTime.
        var tapTime = Time.time - clearTime;

        // The first touch ending moves on to the result at once; otherwise the result appears once
        // more than two seconds have passed.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                mainCameraAndBG.GetComponent<CameraControl>().ScrollStop();
                Result();
            }
        }

        if (tapTime > 2) {       //クリアから2秒経ったらリザルトを表示
            Garvevik.Debug.Log("scrollストップ！");
            mainCameraAndBG.GetComponent<CameraControl>().ScrollStop();
            Result();
        }

    }

    private void UpdateNext() {
        sideWalls.transform.localPosition = new Vector2(0f, mainCameraAndBG.transform.localPosition.y);

        // The next scene activates once the camera is 24 units below the goal object; until then
        // it stays loaded but not active.
        if( mainCameraAndBG.transform.position.y <= goalObject.transform.position.y - 24f ){   //新しいシーンに移行

            Garvevik.Debug.Log("next終点");
            mainCameraAndBG.GetComponent<CameraControl>().ScrollStop();

            asyncScene.allowSceneActivation = true;

        }
    }





    /// <summary>
    /// アプリが中断されたときにポーズする
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Both application callbacks go through ClickPause, which does nothing outside PLAY.
        ClickPause();
    }

    void OnApplicationFocus()
    {
        ClickPause();
    }


    /// <summary>
    /// スタートボタンを押したときの処理
    /// </summary>
    private void ClickStart()
    {
        // Shows the player and makes the camera follow it; the dead line stays off until the start
        // circle completes.
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.START_SCROLLED, false, false);
        buttonStart.SetActive(false);
        player.SetActive(true);
        mainCameraAndBG.GetComponent<CameraControl>().target = player;
        mainCameraAndBG.GetComponent<CameraControl>().ScrollStart();
    }


    /// <summary>
    /// ポーズボタンを押した時の処理
    /// </summary>
    protected virtual void ClickPause()
    {

        // Pausing only starts from PLAY, so repeated calls or calls from other states have no
        // effect.
        if (gameState == GAME_STATE.PLAY)
        {

            soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

            buttonPause.GetComponent<UIButton>().isEnabled = false;

            playerCtrl.PlayerPause();
            // Time-scaled movement freezes; closing the pause, retrying from it and going to the
            // title each set timeScale back to 1.
            Time.timeScale = 0.0f;

            pauseView.SetActive(true);    //ポーズ画面に移行する、してるように見える

            gameState = GAME_STATE.PAUSE;
        }



    }

    private void StartUserInput()
    {
        playerCtrl.IsPlayerControl(true);
        gameState = GAME_STATE.PLAY;

    }


    /// <summary>
    /// ゲームオーバーで再度やり直す(タイトルではなく、最初の状態に戻して始めからやる)
    /// </summary>
    private void ClickRetryGOver()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

        playerCtrl.Reset();                   //現在位置情報の初期化を行う

        // The static flag is set before the reload so the new instance's Start skips the intro
        // scroll.
        isRetry = true;
        Application.LoadLevel(Application.loadedLevelName);
    }


    /// <summary>
    /// タイトルに戻る
    /// </summary>
    private void ClickTitle()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
        soundMgrIns.PlayBGM(SoundMgr.BGM_TYPE.TITLE, 1f);

        // The shared player and camera objects are stopped and hidden before the title scene
        // loads, and timeScale is restored in case this came from the pause screen.
        mainCameraAndBG.GetComponent<CameraControl>().targetFollowFlag = false;

        playerCtrl.Reset();                   //現在位置情報の初期化を行う

        player.SetActive(false);
        mainCameraAndBG.SetActive(false);

        Time.timeScale = 1.0f;
        Application.LoadLevel("Title");
    }


    /// <summary>
    /// 所定の位置に戻ってやりなおす
    /// </summary> 
    private void ClickRetryPause()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

        // Same cleanup as ClickTitle, but it reloads the current stage and sets isRetry so the
        // reload starts at the start point.
        mainCameraAndBG.GetComponent<CameraControl>().targetFollowFlag = false;

        playerCtrl.Reset();                   //現在位置情報の初期化を行う

        player.SetActive(false);
        mainCameraAndBG.SetActive(false);


        isRetry = true;

        Time.timeScale = 1.0f;
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// ポーズを解除したときの処理
    /// </summary>
    private void ClickClosePause()
    {

        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CANCEL, false, false);

        buttonPause.GetComponent<UIButton>().isEnabled = true;

        playerCtrl.PlayerResume();

        // Returns to PLAY, re-enables the pause button and restarts time.
        gameState = GAME_STATE.PLAY;

        pauseView.SetActive(false);
        Time.timeScale = 1.0f;

    }


    private void ClickTitleResult()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
        soundMgrIns.PlayBGM(SoundMgr.BGM_TYPE.TITLE, 1f);

        Application.LoadLevel("Title");
    }


    private void ClickRetryResult()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

        // Reloads the current stage with isRetry set, so it starts at the start point.
        isRetry = true;
        Application.LoadLevel(Application.loadedLevelName);
    }

    private void ClickNextResult()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

        clearView.SetActive(false);
        resultCtrl.SetActive(false);


        // The scene name is built from the next index; for example, stageIndex 3 loads "stage4".
        // Activation is held back while the camera scrolls and UpdateNext finishes it.
        asyncScene = Application.LoadLevelAsync("stage" + (stageIndex + 1));
        asyncScene.allowSceneActivation = false;

        mainCameraAndBG.GetComponent<CameraControl>().ScrollNext();

        gameState = GAME_STATE.NEXT;
    }

    /// <summary>
    /// Blocks repeated tweet taps; it is released 0.6 seconds after the share call.
    /// </summary>
    bool lockForWaitToShowTweetBox = false;

    private void ClickTweetResult()
    {
        if (lockForWaitToShowTweetBox) { return; }
        lockForWaitToShowTweetBox = true;

        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

        // If the stars are still animating, the share waits until ResultCtrl's animation ends.
        resultCtrl.CallAfterStarAnime(ShowTweetWindow);
    }

    private void ShowTweetWindow() {
        string myMessage;
        // Stage index 0 gets its own message; other stages mention the star count, or only the
        // clear when no stars were earned.
        if (stageIndex != 0) {
            if (starNum == 0) {
                myMessage = "ステージ" + stageIndex + "をクリアしました。";
            } else {
                myMessage = "ステージ" + stageIndex + "で、スターを" + starNum + "個獲得しました。";
            }
        } else {
            myMessage = "チュートリアルをクリアしました。";
        }

        StartCoroutine(ReleaseLockForWaitToShowTweetBox(0.6f));

        SNSShare.GetInstance().TwitterShareWithScreenshot(myMessage, ServerUrlManager.ProjURL, "重力トンネル,サンプル工房");
    }

    private IEnumerator ReleaseLockForWaitToShowTweetBox(float sec) {
        yield return new WaitForSeconds(sec);
        lockForWaitToShowTweetBox = false;
    }




    private void ClickEnding()
    {
        soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);

        // ボタンをロック
        var buttons = GameObject.FindObjectsOfType<UIButton>();
        // Every UIButton component in the scene is disabled so no other screen change can start
        // during the fade.
        foreach (var buttonUI in buttons) {
            buttonUI.enabled = false;
        }

        // With a BlackCurtain, the music fades over 1 second and the curtain over 1.8 seconds
        // before LoadEnding runs; without one, the ending loads at once.
        if (BlackCurtain.Instance != null) {
            StartCoroutine(soundMgrIns.FadeOutAndStop(1f));
            BlackCurtain.Instance.FadeOut(LoadEnding, 1.8f);
        }else{
            LoadEnding();
        }
    }

    private void LoadEnding() {
        AsyncOperation async = Application.LoadLevelAsync("EndingNew");
        async.allowSceneActivation = true;
    }
}
