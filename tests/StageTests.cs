/*
 * Plays stage scenes through UI clicks, touches, keys and physics messages, and checks the
 * in-stage rules. These cover the start sequence, camera follow and scroll, touch gravity with its
 * effect and sound, sparks, stars, the laser game over, pause, clearing with saved results, the
 * review popup, the tweet text and the tutorial. Tests seed progress with SaveProgress or a
 * DataMgr saved locally, start a stage, then advance time with StandIn.Run or RunUntil. Saved
 * results are read back through a fresh DataMgr, so assertions check what was written to storage.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
	/// <summary>
	/// Returns the UIButton at path. Tests read isEnabled on it for the pause button and enabled
	/// for Retry.
	/// </summary>
	static UIButton Button(string path) { return Find(path).GetComponent<UIButton>(); }
	/// <summary>
	/// Looked up on every access rather than cached, so each read finds the current scene's
	/// instance.
	/// </summary>
	static UIViewParentControl Ui { get { return Find("UIViewParent").GetComponent<UIViewParentControl>(); } }

	[Fact]
	public void StageStartDropsTheCameraShowsStartAndScrolls()
	{
		Boot();
		Application.LoadLevel("stage1");
		// Two frames at 60 per second. This is enough for the stage label to be set while the
		// start button is still hidden.
		StandIn.Run(2f / 60f);
		Assert.Equal("STAGE1", Find("UIViewParent/LabelStage").GetComponent<UILabel>().text);
		Assert.False(Active("UIViewParent/ButtonStart"));
		RunUntil(() => Active("UIViewParent/ButtonStart"));
		// Once the start button shows, the camera rests at y -2 and holds there until start is
		// pressed.
		Assert.Equal(-2f, CameraAndBG.transform.position.y);   // スタート地点の 2 下
		StandIn.Run(0.5f);
		Assert.Equal(-2f, CameraAndBG.transform.position.y);

		Click("UIViewParent/ButtonStart");
		Assert.True(PlayerObject.activeSelf);
		Assert.Equal(0f, PlayerObject.transform.position.x);
		// Precision 1 tolerates the small drop the droid has already made by this check.
		Assert.Equal(2f, PlayerObject.transform.position.y, 1);   // スタートの円の 2 上に出て、落ち始める
		Assert.False(Button("UIViewParent/ButtonPause").isEnabled);

		Trigger("StartObject/GimmickBigCircle", "Player(Clone)");
		// Pause is still disabled 1.4 s after the circle trigger and enabled by 1.6 s, so the half
		// turn ends between the two.
		StandIn.Run(1.4f);
		Assert.False(Button("UIViewParent/ButtonPause").isEnabled);   // 円が半周するまで
		StandIn.Run(0.2f);
		Assert.True(Button("UIViewParent/ButtonPause").isEnabled);
		Assert.True(Find("Player(Clone)").activeSelf);
		Assert.True(CameraAndBG.transform.Find("DeadLineLaser/Laser").gameObject.activeSelf);

		// ドロイドは落ち、カメラは下へ進んで追いかけ、壁も付いてきてテクスチャがずれる
		float y = CameraAndBG.transform.position.y, fallen = PlayerObject.transform.position.y;
		StandIn.Run(1f);
		Assert.True(PlayerObject.transform.position.y < fallen - 5f);
		// While following, the camera stays 2 units above the droid, to three decimal places.
		Assert.Equal(PlayerObject.transform.position.y + 2f, CameraAndBG.transform.position.y, 3);
		Assert.True(CameraAndBG.transform.position.y < y - 0.9f);
		var walls = GameMgr.ObjectMgrIns().sideWalls;
		// The side walls move with the camera, and RightWall's texture offset changes from zero as
		// the stage scrolls.
		Assert.Equal(CameraAndBG.transform.localPosition.y, walls.transform.localPosition.y);
		Assert.NotEqual(Vector2.zero, Offset(walls.transform.Find("RightWall")));
	}

	/// <summary>
	/// Reads Material's private offsets dictionary by reflection and returns the _MainTex entry.
	/// The dictionary indexer throws if no offset was ever set for that texture.
	/// </summary>
	static Vector2 Offset(Transform wall)
	{
		var m = wall.GetComponent<Renderer>().sharedMaterial;
		var offsets = (System.Collections.Generic.Dictionary<string, Vector2>)typeof(Material).GetField("offsets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m);
		return offsets["_MainTex"];
	}

	// CameraControl: 追いかけ(プレイヤがカメラの中心から 2 より下に行かない)と、スクロールのフラグ
	[Fact]
	public void CameraFollowsADroidThatFallsBelowItAndStopsWhenTold()
	{
		StartStage(1);
		var cam = CameraAndBG.GetComponent<CameraControl>();
		PlayerObject.rigidbody2D.isKinematic = true;   // 落ちないように止めておく
		// Puts the droid 10 below the camera, so one frame shows the camera snapping back to 2
		// above it.
		PlayerObject.transform.position = new Vector3(0f, CameraAndBG.transform.position.y - 10f, 0f);
		StandIn.Frame();
		Assert.Equal(PlayerObject.transform.position.y + 2f, CameraAndBG.transform.position.y, 3);

		// With scrolling off, the camera holds still and moveAmountY reads 0.
		cam.scrollEnableFlag = false;
		float y = CameraAndBG.transform.position.y;
		StandIn.Run(0.5f);
		Assert.Equal(y, CameraAndBG.transform.position.y);
		Assert.Equal(0f, cam.moveAmountY);

		cam.scrollEnableFlag = true;
		cam.targetFollowFlag = false;
		StandIn.Frame();
		// With following off, the camera still scrolls on its own: one frame moves it -1/60,
		// checked to four places.
		Assert.Equal(-1f / 60f, cam.moveAmountY, 4);
		PlayerObject.transform.position = new Vector3(0f, CameraAndBG.transform.position.y - 10f, 0f);
		StandIn.Frame();
		// With following off, the camera no longer chases a droid 10 below it and stays more than
		// 9 units above.
		Assert.True(CameraAndBG.transform.position.y > PlayerObject.transform.position.y + 9f);
	}

	[Fact]
	public void HoldingATouchPullsTheDroidWithAGrowingEffectAndGravitySound()
	{
		StartStage(1);
		var rb = PlayerObject.GetComponent<Rigidbody2D>();
		var effect = GameMgr.ObjectMgrIns().tapEffect;
		// Both the panel's OnPress and a began touch are sent. The effect then sits at the touch's
		// world x.
		Find("UIViewParent/TouchPanel").SendMessage("OnPress", true);
		StandIn.Touch(TouchPhase.Began, new Vector2(700f, 512f));   // 画面の右
		StandIn.Run(0.1f);

		Assert.True(effect.GetComponent<SpriteRenderer>().enabled);
		Assert.True(Se(SoundMgr.SE_TYPE.GRAVITY).isPlaying && Se(SoundMgr.SE_TYPE.GRAVITY).loop);
		Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector2(700f, 512f)).x, effect.transform.position.x, 3);
		// A pull toward the right of the droid gives a positive x velocity.
		Assert.True(rb.velocity.x > 0f);
		Assert.True(PlayerObject.GetComponent<PlayerControl>().CanTouch);
		float dim = effect.GetComponent<SpriteRenderer>().color.r;
		StandIn.Run(0.1f);
		// The effect brightens while held: its red channel rises between two checks 0.1 s apart.
		Assert.True(effect.GetComponent<SpriteRenderer>().color.r > dim);

		StandIn.Touch(TouchPhase.Ended, new Vector2(700f, 512f));
		StandIn.Frame();
		StandIn.Run(0.5f);
		// After release the effect shrinks below unit scale. Its renderer then turns off within 5
		// s, and the gravity sound stops.
		Assert.True(effect.transform.localScale.x < 1f);
		RunUntil(() => !effect.GetComponent<SpriteRenderer>().enabled, 5f);
		Assert.False(Se(SoundMgr.SE_TYPE.GRAVITY).isPlaying);
	}

	// ぶつかる速さで火花の大きさが変わる
	[Fact]
	public void HitsSetTheSparksByImpactSpeed()
	{
		StartStage(1);
		var sparks = GameMgr.ObjectMgrIns().collisionEffect.GetComponent<ParticleSystem>();
		// Builds a Collision2D against StartObject, with one contact at (1, 2) and a relative
		// velocity of the given speed along y.
		Action<float> hit = speed => PlayerObject.SendMessage("OnCollisionEnter2D", new Collision2D
		{
			gameObject = Find("StartObject"),
			contacts = new[] { new ContactPoint2D { point = new Vector2(1f, 2f) } },
			relativeVelocity = new Vector2(0f, speed)
		});

		hit(20f);
		Assert.True(sparks.isPlaying);
		// Speed 20 gives start speed 3, and the sparks move to the contact point at z 0.
		Assert.Equal(3f, sparks.startSpeed);
		Assert.Equal(new Vector3(1f, 2f, 0f), sparks.transform.position);
		hit(10f);
		// Lower impact speeds give smaller values: speed 10 gives start speed 2, speed 5 gives
		// size 0.2, and speed 0.5 gives size 0.1.
		Assert.Equal(2f, sparks.startSpeed);
		hit(5f);
		Assert.Equal(0.2f, sparks.startSize);
		hit(0.5f);
		Assert.Equal(0.1f, sparks.startSize);
	}

	// SoundMgr: 設定で切った BGM と SE はステージでも鳴らない
	[Fact]
	public void SwitchedOffSoundsStaySilentInPlay()
	{
		SaveProgress(1);
		var data = new DataMgr();
		data.LoadFromLocal();
		// Turns BGM and SE off by rewriting the saved items map. The Replace changes nothing
		// unless items is exactly empty.
		data.RenewSaveData(data.GetSaveDataJson().Replace("\"items\":{}", "\"items\":{\"USE_BGM\":\"0\",\"USE_SE\":\"0\"}"));
		StartStage(1);
		Assert.False(Bgm.isPlaying);
		Find("UIViewParent/TouchPanel").SendMessage("OnPress", true);
		StandIn.Touch(TouchPhase.Began, new Vector2(700f, 512f));
		StandIn.Run(0.1f);
		// Touch still works and the effect still shows. Only the sound stays silent.
		Assert.True(GameMgr.ObjectMgrIns().tapEffect.GetComponent<SpriteRenderer>().enabled);
		Assert.False(Se(SoundMgr.SE_TYPE.GRAVITY).isPlaying);
	}

	[Fact]
	public void TouchingAStarCountsItAndLightsASlot()
	{
		StartStage(1);
		Trigger("PointItem2", "Player(Clone)");

		// The first slot lights even though the item taken is number 2.
		Assert.Equal(1, Ui.point);
		Assert.Equal("PointItemGet", Find("UIViewParent/PointItemView1").GetComponent<UISprite>().spriteName);
		Assert.Equal("PointItemBlank", Find("UIViewParent/PointItemView2").GetComponent<UISprite>().spriteName);
		// Pickup turns the item's collider off and starts its Animator.
		Assert.False(Find("PointItem2").GetComponent<BoxCollider2D>().enabled);
		Assert.True(Find("PointItem2").GetComponent<Animator>().enabled);

		Trigger("PointItem2", "Player(Clone)");   // 無効になったコライダーにはもう当たらない
		Assert.Equal(1, Ui.point);

		// The item object is gone within 1 s.
		RunUntil(() => StandIn.Find("PointItem2") == null, 1f);   // アニメーションの最後で消える
	}

	[Fact]
	public void TheLaserEndsTheRunAndRetryReloadsTheStage()
	{
		StartStage(1);
		var laser = CameraAndBG.transform.Find("DeadLineLaser").gameObject;
		// Records the droid's position before the hit, because the explosion must appear at that
		// local position.
		var at = PlayerObject.transform.localPosition;
		Player.Trigger(laser, PlayerObject);
		StandIn.Frame();

		var explosion = GameMgr.ObjectMgrIns().explosion;
		Assert.True(explosion.activeSelf);
		Assert.Equal(at, explosion.transform.localPosition);
		Assert.False(PlayerObject.activeSelf);
		Assert.True(Active("UIViewParent/GameOverView"));
		Assert.False(Button("UIViewParent/ButtonPause").isEnabled);
		// Game over stops the scroll: the camera's y holds across 0.5 s, and the explosion lasts
		// past that.
		float y = CameraAndBG.transform.position.y;
		StandIn.Run(0.5f);
		Assert.Equal(y, CameraAndBG.transform.position.y);
		Assert.True(explosion.activeSelf);
		RunUntil(() => !explosion.activeSelf, 1f);   // 爆発のアニメーションが終わると消える

		var control = Find("GameControl");
		Click("UIViewParent/GameOverView/ButtonRetry");
		Assert.Equal("stage1", Application.loadedLevelName);
		// Retry reloads stage1 and destroys the old GameControl, and a destroyed Unity object
		// compares false.
		Assert.False(control);
		StandIn.Frame();
		Assert.Equal(-2f, CameraAndBG.transform.position.y);   // リトライはスタート地点から
		RunUntil(() => Active("UIViewParent/ButtonStart"));

		Click("UIViewParent/ButtonStart");
		Trigger("StartObject/GimmickBigCircle", "Player(Clone)");
		StandIn.Run(2f);
		// Second run, ended by the laser again to reach the Title button.
		Player.Trigger(laser, PlayerObject);
		StandIn.Frame();
		Click("UIViewParent/GameOverView/ButtonTitle");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void PauseStopsTimeAndTheViewResumesRetriesOrLeaves()
	{
		StartStage(1);
		Click("UIViewParent/ButtonPause");
		// Pause sets timeScale to 0, so 1 s of run time does not move the camera.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Active("UIViewParent/PauseView"));
		float y = CameraAndBG.transform.position.y;
		StandIn.Run(1f);
		Assert.Equal(y, CameraAndBG.transform.position.y);

		Click("UIViewParent/PauseView/ButtonContinue");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Active("UIViewParent/PauseView"));
		Assert.True(Button("UIViewParent/ButtonPause").isEnabled);

		// 戻るキーで止めて、もう一度で再開
		Key(KeyCode.Escape);
		// Escape toggles: the first press pauses, and the second resumes.
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);

		// アプリの中断でも止まる
		StandIn.Pause(true);
		Assert.Equal(0f, Time.timeScale);
		// ButtonClose resumes in the same way Continue does.
		Click("UIViewParent/PauseView/ButtonClose");
		Assert.Equal(1f, Time.timeScale);

		StandIn.Pause(true);
		Click("UIViewParent/PauseView/ButtonRetry");
		// Retry from pause restores timeScale 1 as it reloads. The droid stays inactive until
		// start is pressed again.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("stage1", Application.loadedLevelName);
		Assert.False(PlayerObject.activeSelf);

		StartStageAgain();
		Click("UIViewParent/ButtonPause");
		Click("UIViewParent/PauseView/ButtonTitle");
		Assert.Equal("Title", Application.loadedLevelName);
		// Leaving for Title resets timeScale and deactivates CameraAndBG, which is still found
		// after the scene change.
		Assert.False(CameraAndBG.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// Replays the start sequence after a reload: one frame, wait for the start button, press it,
	/// trigger the big circle, and wait until pause is enabled.
	/// </summary>
	static void StartStageAgain()
	{
		StandIn.Frame();   // 読み込んだシーンの Start
		RunUntil(() => Active("UIViewParent/ButtonStart"));
		Click("UIViewParent/ButtonStart");
		Trigger("StartObject/GimmickBigCircle", "Player(Clone)");
		RunUntil(() => Button("UIViewParent/ButtonPause").isEnabled);
	}

	/// <summary>
	/// True when the Star child of result slot star is active. Slots are numbered from 1.
	/// </summary>
	static bool Shown(int star) { return Find("UIViewParent/ResultView/ResultStar" + star + "/Star").activeSelf; }

	[Fact]
	public void ClearingShowsTheResultStarByStarSavesAndNextLoadsTheNextStage()
	{
		SaveProgress(1);
		StartStage(1);
		Trigger("PointItem1", "Player(Clone)");
		Trigger("PointItem3", "Player(Clone)");
		// Two of the three stars are taken before the clear zone.
		Trigger("GoalObject/ClearZone", "Player(Clone)");

		Assert.True(Active("UIViewParent/Clear"));
		Assert.False(CameraAndBG.transform.Find("DeadLineLaser/Laser").gameObject.activeSelf);
		// The result view appears between 1.9 and 2.1 s after clearing and replaces the Clear
		// banner.
		StandIn.Run(1.9f);
		Assert.False(Active("UIViewParent/ResultView"));
		StandIn.Run(0.2f);
		Assert.True(Active("UIViewParent/ResultView"));
		Assert.False(Active("UIViewParent/Clear"));
		Assert.False(Shown(1));
		// Stars reveal one by one: the first by 2.75 s and the second by 3.15 s. The third is
		// still off at 3.15 s, since only two were taken.
		StandIn.Run(0.65f);
		Assert.True(Shown(1));
		Assert.False(Shown(2));
		StandIn.Run(0.4f);
		Assert.True(Shown(2));
		Assert.False(Shown(3));
		StandIn.Run(0.5f);
		// Two stars give the Clear label, not Perfect. A stage that is not the last shows Next
		// instead of Ending.
		Assert.True(Active("UIViewParent/ResultView/ClearLabelRoot/Clear"));
		Assert.False(Active("UIViewParent/ResultView/ClearLabelRoot/Perfect"));
		Assert.True(Active("UIViewParent/ResultView/ButtonNext"));
		Assert.False(Active("UIViewParent/ResultView/ButtonEnding"));

		// 記録: クリア、星 2、合計、次のステージが開く (保存されている)
		var saved = new DataMgr();
		saved.LoadFromLocal();
		// Stage 1 is saved as cleared with 2 stars and a total of 2. Stage 2 is opened and stage 3
		// stays closed.
		Assert.True(saved.stageDataList[1].isCleared);
		Assert.Equal(2, saved.stageDataList[1].starNum);
		Assert.Equal(2, saved.totalStarNum);
		Assert.True(saved.stageDataList[2].isOpen);
		Assert.False(saved.stageDataList[3].isOpen);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_3 100", StandIn.Achievements);
		Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_4 100", StandIn.Achievements);

		Click("UIViewParent/ResultView/ButtonNext");
		Assert.False(Active("UIViewParent/ResultView"));
		Assert.Equal("stage1", Application.loadedLevelName);
		RunUntil(() => Application.loadedLevelName == "stage2", 5f);
		// Next does not load at once. The camera first descends; with the goal at -30, the bound
		// is -54.
		Assert.True(CameraAndBG.transform.position.y <= -30f - 24f);   // ゴールの 24 下まで降りてから
		StandIn.Frame();
		Assert.Equal("STAGE2", Find("UIViewParent/LabelStage").GetComponent<UILabel>().text);
	}

	// 最後のステージは星 3 つで Perfect、タップですぐ結果、エンディングボタン。星が前より少なければ記録は変わらない
	[Fact]
	public void LastStagePerfectByTapThenEnding()
	{
		var data = new DataMgr();
		// Stages 0 to 19 are cleared with 3 stars each, and stage 20 is open but unplayed. The 60
		// saved plus 3 from stage 20 gives the 63 checked below.
		for (int i = 0; i <= 20; i++) { data.stageDataList[i].isOpen = true; data.stageDataList[i].isCleared = i < 20; data.stageDataList[i].starNum = i < 20 ? 3 : 0; }
		data.totalStarNum = 60;
		data.SaveToLocal();
		StartStage(20);
		for (int i = 1; i <= 3; i++) Trigger("PointItem" + i, "Player(Clone)");
		Trigger("GoalObject/ClearZone", "Player(Clone)");
		// A tap after the clear brings up the result view at once, skipping the 2 s wait.
		StandIn.Touch(TouchPhase.Began, new Vector2(10f, 10f));
		StandIn.Frame();
		StandIn.Touch(TouchPhase.Ended, new Vector2(10f, 10f));
		StandIn.Frame();
		Assert.True(Active("UIViewParent/ResultView"));
		StandIn.Run(2.5f);
		Assert.True(Shown(3));
		Assert.True(Active("UIViewParent/ResultView/ClearLabelRoot/Perfect"));
		Assert.True(Active("UIViewParent/ResultView/ButtonEnding"));
		Assert.False(Active("UIViewParent/ResultView/ButtonNext"));
		Assert.Equal(63, GameMgr.DataMgrIns().totalStarNum);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_7 100", StandIn.Achievements);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_10 100", StandIn.Achievements);

		Click("UIViewParent/ResultView/ButtonEnding");
		// Ending disables Retry at once. BGM volume is near 0.5 halfway through its fade.
		Assert.False(Button("UIViewParent/ResultView/ButtonRetry").enabled);
		StandIn.Run(0.5f);
		Assert.True(Bgm.isPlaying && Bgm.volume < 0.6f && Bgm.volume > 0.4f);   // BGM は 1 秒で消える
		StandIn.Run(1f);
		Assert.False(Bgm.isPlaying);
		// After stopping, the BGM volume reads 1 again, while stage20 is still the loaded level.
		Assert.Equal(1f, Bgm.volume);
		Assert.Equal("stage20", Application.loadedLevelName);
		RunUntil(() => Application.loadedLevelName == "EndingNew", 3f);
	}

	[Fact]
	public void StageFiveAsksForAReviewOnce()
	{
		SaveProgress(5);
		// Clearing stage 5 shows the rating popup in place of the results at about 2.2 s.
		StartStage(5);
		Trigger("GoalObject/ClearZone", "Player(Clone)");
		StandIn.Run(2.2f);
		var popup = Find("UIViewParent/PopupRate").GetComponent<StoreRatingPopup>();
		Assert.True(popup.isOpen);
		Assert.False(Active("UIViewParent/ResultView"));

		// 戻るキーで閉じると結果へ
		StandIn.Run(0.3f);
		Key(KeyCode.Escape);
		StandIn.Run(0.5f);
		Assert.False(popup.isOpen);
		Assert.True(Active("UIViewParent/ResultView"));
		// Closing with Escape leaves HasEstimated unset, so the popup comes back on the next
		// clear.
		Assert.False(StoreRatingPopup.HasEstimated);

		Click("UIViewParent/ResultView/ButtonRetry");
		StartStageAgain();
		Trigger("GoalObject/ClearZone", "Player(Clone)");
		StandIn.Run(2.5f);
		Click("UIViewParent/PopupRate/ButtonYes");
		StandIn.Run(0.5f);
		// Yes opens the review URL exactly once and sets HasEstimated, then the results follow.
		Assert.Equal(new[] { Garvevik.ServerManager.GetReviewURL() }, StandIn.OpenedUrls);
		Assert.True(StoreRatingPopup.HasEstimated);
		Assert.True(Active("UIViewParent/ResultView"));

		// 評価済みならもう出ない
		Click("UIViewParent/ResultView/ButtonRetry");
		StartStageAgain();
		Trigger("GoalObject/ClearZone", "Player(Clone)");
		StandIn.Run(2.5f);
		// Once HasEstimated is set, the popup stays inactive and the results show directly.
		Assert.False(Find("UIViewParent/PopupRate").activeSelf);
		Assert.True(Active("UIViewParent/ResultView"));
	}

	[Fact]
	public void TweetOpensTheIntentWithTheStageAndStarsAfterTheStars()
	{
		SaveProgress(3);
		StartStage(3);
		Trigger("PointItem1", "Player(Clone)");
		Trigger("PointItem2", "Player(Clone)");
		Trigger("GoalObject/ClearZone", "Player(Clone)");
		StandIn.Run(2.1f);
		// Tweet is pressed at 2.1 s, during the star reveal, so nothing opens for the next 0.5 s.
		Click("UIViewParent/ResultView/ButtonTweet");
		StandIn.Run(0.5f);
		Assert.Empty(StandIn.OpenedUrls);   // 星の演出が終わってから
		StandIn.Run(1.5f);

		// A single screenshot file is written before the intent opens.
		Assert.Single(Directory.GetFiles(Application.persistentDataPath, "screenshot_*.png"));
		var url = Assert.Single(StandIn.OpenedUrls);
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", url);
		// Substring(37) drops the 37-character prefix checked above, and each '+' becomes a space
		// before unescaping.
		var text = Uri.UnescapeDataString(url.Substring(37).Replace("+", " "));
		// The message carries stage 3 and 2 stars, then the project URL and two hashtags, each
		// followed by a space.
		Assert.Equal("ステージ3で、スターを2個獲得しました。 " + ServerUrlManager.ProjURL + " #重力トンネル #サンプル工房 ", text);
	}

	[Fact]
	public void TutorialMessagesStopTheDroidAndTheLaserOnlyWarns()
	{
		StartStage(0);
		var rb = PlayerObject.GetComponent<Rigidbody2D>();
		var label = Find("UIViewParent/TutorialPanel/Panel/Label").GetComponent<UILabel>();
		var tutorial = Find("GameControl").GetComponent<TutorialCtrl>();
		Assert.Equal("チュートリアル", Find("UIViewParent/LabelStage").GetComponent<UILabel>().text);

		Trigger("TutorialTriggers/SHOW_MESSAGE_FALLDOWN", "Player(Clone)");
		// The fall-down message freezes the droid by making it kinematic and disables pause. Its
		// trigger object is destroyed, so it fires once.
		Assert.True(rb.isKinematic);
		Assert.StartsWith("スタートすると", label.text);
		Assert.False(Button("UIViewParent/ButtonPause").isEnabled);
		Assert.Null(StandIn.Find("TutorialTriggers/SHOW_MESSAGE_FALLDOWN"));
		Click("UIViewParent/TutorialPanel/Panel/EmptyButton");
		Assert.False(rb.isKinematic);
		Assert.False(Active("UIViewParent/TutorialPanel/Panel"));
		Assert.True(Button("UIViewParent/ButtonPause").isEnabled);

		Trigger("TutorialTriggers/SHOW_MESSAGE_MAKE_GRAVITY", "Player(Clone)");
		// The gravity message stops time instead, disables PlayerControl and blocks touch until it
		// is closed.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(PlayerObject.GetComponent<PlayerControl>().enabled);
		Assert.False(tutorial.CanTouch);
		Click("UIViewParent/TutorialPanel/Panel/EmptyButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(tutorial.CanTouch);
		var pointer = Find("PointerIcon");
		Assert.True(pointer.activeSelf);
		// After closing, the pointer icon appears at (100, -200) and becomes visible as it blinks.
		Assert.Equal(new Vector3(100f, -200f, 0f), pointer.transform.localPosition);
		StandIn.Run(0.6f);
		Assert.True(pointer.GetComponent<SpriteRenderer>().color.a > 0f);   // 点滅する

		// 一時停止はメッセージで
		Click("UIViewParent/ButtonPause");
		Assert.StartsWith("一時停止しています", label.text);
		// In the tutorial no PauseView opens.
		Assert.False(Active("UIViewParent/PauseView"));
		Click("UIViewParent/TutorialPanel/Panel/EmptyButton");
		Assert.Equal(1f, Time.timeScale);

		Trigger("TutorialTriggers/SHOW_MESSAGE_DEADLINE", "Player(Clone)");
		// DashedLines is active only while the deadline message is open.
		Assert.True(Find("DashedLines").activeSelf);
		Click("UIViewParent/TutorialPanel/Panel/EmptyButton");
		Assert.False(Find("DashedLines").activeSelf);

		// 赤い線は警告だけ
		Player.Trigger(CameraAndBG.transform.Find("DeadLineLaser").gameObject, PlayerObject);
		StandIn.Frame();
		// The laser shows its warning message. There is no game over, and the droid stays active.
		Assert.StartsWith("画面上部の赤い線", label.text);
		Assert.False(Active("UIViewParent/GameOverView"));
		Assert.True(PlayerObject.activeSelf);
		Click("UIViewParent/TutorialPanel/Panel/EmptyButton");
		Assert.Equal(1f, Time.timeScale);
	}
}
