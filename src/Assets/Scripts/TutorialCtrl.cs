/*
 * Tutorial stage built on GameControl. Hidden trigger objects report events to ShowTutorial, which
 * stops play, shows a message panel, and resumes play in the panel's click callback. StopPlayer
 * and PlayerResume are the paired halt and resume: StopPlayer makes the player kinematic, ends any
 * held touch, disables control and sets time to 0, and PlayerResume undoes this and sets the state
 * to PLAY. CanTouch starts false and becomes true only after the gravity message is dismissed.
 */
using UnityEngine;

public class TutorialCtrl : GameControl
{
	[SerializeField] protected GameObject triggerContainer;
	[SerializeField] private GameObject pointerIcon;
	[SerializeField] private GameObject dashedLines;
	
	// 画面に表示されるテキスト
	private const string MSG_PAUSE = "一時停止しています。\nここからタイトルに戻ったり、\nリトライする事が出来ます。";
	private const string MSG_RED_LINE = "画面上部の赤い線に触れると\nゲームオーバーになります。";
	private const string MSG_START = "スタートするとドロイドが\n落下し始めます。";
	private const string MSG_TOUCH_GRAVITY = "ドロイドは重力に引っ張られます。\n画面を長押しして重力を\n作りましょう。";
	private const string MSG_STAR = "スターを見つけたら集めましょう。";
	
	/// <summary>
	/// Set to true in the gravity message callback, read by TapEffect, and never reset in this
	/// class.
	/// </summary>
	public bool CanTouch = false;
	
	private CameraControl cameraCtrl;
	private TutorialUIViewCtrl uiViewCtrl;
	
	protected override void Start ()
	{
		base.Start ();
		
		// 全てのトリガーオブジェクトのイベントに対して、コールバックを登録
		foreach (Transform trigger in triggerContainer.transform) 
		{
			// Every child of triggerContainer must carry TutorialTriggerCtrl.
			trigger.GetComponent<TutorialTriggerCtrl>().onTriggerEvent = this.ShowTutorial;
		}
		
		dashedLines.SetActive(false);
		pointerIcon.SetActive(false);
		
		uiViewCtrl = uiViewParent.transform.FindChild("TutorialPanel").GetComponent<TutorialUIViewCtrl>();
		cameraCtrl = mainCameraAndBG.GetComponent<CameraControl>();
	}
	
	// 一時停止ボタンを押したとき
	protected override void ClickPause()
	{
		// Ignored while a tutorial message holds the player kinematic, so the pause message cannot
		// open on top of another message.
		if (gameState == GAME_STATE.PLAY && !player.rigidbody2D.isKinematic)
		{
			// 一時停止中はスクロールできないフラグをON
			cameraCtrl.scrollEnableFlag = false;
			
			// 一時停止させて、プレイヤー以外の動きを止める
			StopPlayer();
			
			// 画面にメッセージを表示
			uiViewCtrl.ShowTutorialText(MSG_PAUSE,
				delegate(){
				// クリックイベント
				soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK);
				// Passing CanTouch keeps control disabled if the pause happens before the gravity
				// step.
				PlayerResume(CanTouch);
			},true);
			
			// Set after the message is shown; the callback later sets PLAY through PlayerResume.
			gameState = GAME_STATE.PAUSE;
		}
	}

	/// <summary>
	/// Does not call the base version: touching the red line shows a warning and then resumes play.
	/// </summary>
	protected override void GameOver()
	{
		// スクロールできないフラグをON
		cameraCtrl.scrollEnableFlag = false;
		
		// プレイヤー以外の動きを止める
		StopPlayer();
		
		// 画面にメッセージを表示
		uiViewCtrl.ShowTutorialText(MSG_RED_LINE,
			delegate(){
				// クリックイベント
				soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK);
				
				// プレイヤーの動き、ステージをの停止を解除
				PlayerResume();
			});
	}
	

	// ステージの一番開始
	protected override void BeginCircleComp()
	{
		// The player cannot steer during the opening sequence; a later PlayerResume turns control
		// back on.
		base.BeginCircleComp ();
		
		// プレイヤー操作を不能にする
		IsPlayerControl (false);
	}

	// ステージのゴール地点のコールバック
	protected override void GoalCircleComp()
	{
		base.GoalCircleComp ();
		
		// スクロールできるフラグをON
		cameraCtrl.scrollEnableFlag = true;
	}

	private void ShowTutorial(TutorialEventType.TYPE type, Vector2 pos)
	{
		switch(type)
		{
		// 開始時のメッセージ
		case TutorialEventType.TYPE.SHOW_MESSAGE_FALLDOWN:
			
			// 一時停止中はゲーム終了しないのでリトライボタンを使用不能に
			buttonPause.GetComponent<UIButton>().isEnabled = false;
			
			// スクロールできないフラグをON
			cameraCtrl.scrollEnableFlag = false;
			
			// 落下しないように制御
			player.rigidbody2D.isKinematic = true;
			
			// Unlike the other messages, this one leaves Time.timeScale unchanged and only holds
			// the player kinematic.
			uiViewCtrl.ShowTutorialText(MSG_START,
				delegate(){
					// クリックイベント
					soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK);
					
					// スクロールできるどフラグをON
					cameraCtrl.scrollEnableFlag = true;
					
					// 落下を再開
					player.rigidbody2D.isKinematic = false;
					
					// リトライボタンを使用可能に
					buttonPause.GetComponent<UIButton>().isEnabled = true;
				});
			break;
		// 最初のタッチ操作のメッセージ
		case TutorialEventType.TYPE.SHOW_MESSAGE_MAKE_GRAVITY:
			
			// 一時停止中はゲーム終了しないのでリトライボタンを使用不能に
			buttonPause.GetComponent<UIButton>().isEnabled = false;
			
			// スクロールできないフラグをON
			cameraCtrl.scrollEnableFlag = false;
			
			// 全ての動作を停止させる　
			StopPlayer();
			
			// The callback places the pointer at the trigger's configured position and resumes
			// play before setting CanTouch.
			uiViewCtrl.ShowTutorialText(MSG_TOUCH_GRAVITY,
				delegate(){
					// クリックイベント
					soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK);
					
					// ポインターを表示
					pointerIcon.SetActive(true);
					
					// ポインターの位置を修正
					pointerIcon.transform.localPosition = pos;
					
					// リトライボタンを使用可能に
					buttonPause.GetComponent<UIButton>().isEnabled = true;
					
					// プレイヤーの動きとステージの移動を再開
					PlayerResume();
					
					// プレイヤーに操作を許可
					CanTouch = true;
			});
			break;
		// スター誘導メッセージ
		case TutorialEventType.TYPE.SHOW_MESSAGE_STAR:
			
			// 一時停止中はゲーム終了しないのでリトライボタンを使用不能に
			buttonPause.GetComponent<UIButton>().isEnabled = false;
			
			// プレイヤーのみ停止
			StopPlayer();
			
			// PlayerResume gets its default argument here, so control is turned back on regardless
			// of CanTouch.
			uiViewCtrl.ShowTutorialText(MSG_STAR,
				delegate(){
					// クリックイベント
					soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK);
					
					// ポインターを表示
					pointerIcon.SetActive(true);
					
					// ポインターの位置を修正
					pointerIcon.transform.localPosition = pos;
					
					// リトライボタンを使用可能に
					buttonPause.GetComponent<UIButton>().isEnabled = true;
					
					// プレイヤーの動きを再開
					PlayerResume();
			});
			break;
		// 死亡線メッセージ
		case TutorialEventType.TYPE.SHOW_MESSAGE_DEADLINE:
			// 一時停止中はゲーム終了しないのでリトライボタンを使用不能に
			buttonPause.GetComponent<UIButton>().isEnabled = false;
			
			// プレイヤーのみ停止
			StopPlayer();
			
			// 点線を表示
			dashedLines.transform.localPosition = deadLine.transform.localPosition + cameraCtrl.transform.localPosition;
			// Placed at the dead line's local position offset by the camera's local position.
			dashedLines.SetActive(true);
			
			// Passes showBG as false, so no background is drawn while the dashed line is shown.
			uiViewCtrl.ShowTutorialText(MSG_RED_LINE,
				delegate(){
					// クリックイベント
					soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK);
					
					// 点線をもう一度非表示にする
					dashedLines.SetActive(false);
					
					// リトライボタンを使用可能に
					buttonPause.GetComponent<UIButton>().isEnabled = true;
					
					// プレイヤーの動きを再開
					PlayerResume();
				},false);
			break;
		// ポインターアイコンを表示する。
		case TutorialEventType.TYPE.SHOW_ICON:
			// Only shows the icon; play is not stopped.
			pointerIcon.SetActive(true);
			pointerIcon.transform.localPosition = pos;
			break;
		}
	}
	
	// プレイヤー以外の全ての動きを停止させる
	private void StopPlayer()
	{
		// 慣性を止める
		player.rigidbody2D.isKinematic = true;
		
		// 押したままの状態なら押していない状態に
		playerCtrl.ForceTouchEnd();
		
		// プレイヤーの操作を不能にする
		IsPlayerControl(false);
		
		// ゲームの時間が進まなくなるように
		Time.timeScale = 0;
	}
	
	// プレイヤーの動きとステージのスクロールを再開
	private void PlayerResume(bool canControll = true)
	{
		// The time scale is set back to exactly 1, not to any value saved earlier.
		player.rigidbody2D.isKinematic = false;
		
		if(canControll)
		{
			IsPlayerControl(true);
		}
		
		Time.timeScale = 1;
		gameState = GAME_STATE.PLAY;
	}
	
	// プレイヤー を行動をコントロール
	private void IsPlayerControl(bool isControl)
	{
		// Disabling the PlayerControl component stops its per-frame updates.
		playerCtrl.enabled = isControl;
	}
}
