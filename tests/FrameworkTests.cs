/*
 * Drives the game's framework layer through the StandIn engine. It covers the debug panel and warp
 * tools, touch, tap and raycast tracking, the ad and analytics bridge, SNS posting, the contact
 * form, the splash and logo flow, game-service ID enum generation, the editor rewriting of the
 * manifest and plist, tap and swipe effects, the black curtain and small helpers. Each test builds
 * components with Make, so inspector values are in place before Awake, and advances time with
 * StandIn.Frame or StandIn.Run. Results are read back from scene objects or from the lists StandIn
 * records (AndroidCalls, OpenedUrls, Logs, Achievements). Tests that write files switch
 * Environment.CurrentDirectory to a folder under persistentDataPath and restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SNSConnect;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : GameTest
{
	// ---- デバッグパネル ----
	static DebugPanel DebugPanel()
	{
		var panel = Make<DebugPanel>("DebugPanel", p =>
		{
			Set(p, "stageNum", Scenes.Child(p.gameObject, "StageNum", typeof(Text)));
			Set(p, "stageSlider", Scenes.Child(p.gameObject, "Slider", typeof(Slider)));
			var stars = Scenes.Child(p.gameObject, "Stars");
			// Only the Stars parent is handed to the panel, so the three Image children are found
			// under it by the panel itself; the tests later read Star1 and Star2 by path.
			for (int i = 0; i < 3; i++) Scenes.Child(stars, "Star" + i, typeof(Image));
			Set(p, "starPanel", stars);
			Set(p, "currentAllStarCount", Scenes.Child(p.gameObject, "AllStars", typeof(Text)));
			Set(p, "starEmpty", Resources.Load<Sprite>("Sprite/StarEmpty"));
			Set(p, "starShine", Resources.Load<Sprite>("Sprite/StarShine"));
			Set(p, "ToggleStoreReview", Scenes.Child(p.gameObject, "Review", typeof(Toggle)));
		}, typeof(AchivementRecord));
		var button = Make<DebugButton>("DebugButton", b => Set(b, "debugPanel", panel.gameObject));
		// Both objects start hidden, so the visible panel checked by callers comes from
		// OnClickDebug and not from construction.
		Assert.False(button.gameObject.activeSelf);
		Assert.False(panel.gameObject.activeSelf);
		button.OnClickDebug();
		return panel;
	}

	[Fact]
	public void DebugPanelUnlocksStagesWithStarsAndJumps()
	{
		// Opens and clears only stage 0 with zero stars, so the panel's total-star label starts at
		// "0".
		SaveProgress(0, 0);
		Boot();
		var panel = DebugPanel();
		Assert.True(panel.gameObject.activeSelf);
		// Opening the panel pauses the game; OnClickClear later sets timeScale back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("0", Find("DebugPanel/AllStars").GetComponent<Text>().text);

		// A slider value of 4.6 shows as stage "5", so the value is rounded to the nearest stage
		// rather than cut down to 4.
		Find("DebugPanel/Slider").GetComponent<Slider>().value = 4.6f;
		panel.OnSliderChangeStageNum();
		Assert.Equal("5", Find("DebugPanel/StageNum").GetComponent<Text>().text);
		// Two clicks light Star0 and Star1 and leave Star2 empty, which is the starNum of 2 that
		// OnClickClear writes for stage 5.
		panel.OnClickStarPanel();
		panel.OnClickStarPanel();
		Assert.Equal("Sprite/StarShine", Find("DebugPanel/Stars/Star1").GetComponent<Image>().sprite.name);
		Assert.Equal("Sprite/StarEmpty", Find("DebugPanel/Stars/Star2").GetComponent<Image>().sprite.name);

		Find("DebugPanel/Review").GetComponent<Toggle>().isOn = true;
		panel.OnChangedEstimatedToggle();
		Assert.True(StoreRatingPopup.HasEstimated);

		// Clearing marks the chosen stage cleared with the chosen stars and opens the next one
		// without clearing it. It also reports an achievement and resumes time, and the scene
		// change to Title only happens on the following frame.
		panel.OnClickClear();
		var data = GameMgr.DataMgrIns();
		Assert.True(data.stageDataList[5].isCleared);
		Assert.Equal(2, data.stageDataList[5].starNum);
		Assert.True(data.stageDataList[6].isOpen);
		Assert.False(data.stageDataList[6].isCleared);
		Assert.Equal(12, data.totalStarNum);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_4 100", StandIn.Achievements);
		Assert.Equal(1f, Time.timeScale);
		StandIn.Frame();
		Assert.Equal("Title", Application.loadedLevelName);
		// A fresh DataMgr loading from local storage shows that the total of 12 was saved and does
		// not only live in memory.
		var saved = new DataMgr();
		saved.LoadFromLocal();
		Assert.Equal(12, saved.totalStarNum);

		// Each link is tested on a newly built panel, because the previous panel was left behind
		// by the scene change; again the load lands one frame later.
		DebugPanel().OnClickEndingLink();
		StandIn.Frame();
		Assert.Equal("EndingNew", Application.loadedLevelName);
		DebugPanel().OnClickOpeningLink();
		StandIn.Frame();
		Assert.Equal("OpeningNew", Application.loadedLevelName);
	}

	// ステージではゴールへのワープと星取り
	[Fact]
	public void DebugPanelWarpsToTheGoalAndTakesTheHighestStar()
	{
		// star_list holds the stage's three point items in scene order before anything is
		// collected.
		StartStage(1);
		var panel = DebugPanel();
		Assert.Equal(new[] { "PointItem1", "PointItem2", "PointItem3" }, panel.star_list.Select(s => s.name));
		panel.OnClickWarpToGoal();
		Assert.Equal(Find("GoalObject/GimmickBigCircle").transform.position, PlayerObject.transform.position);

		// GetPoint moves the droid onto the first remaining item and removes it from star_list. It
		// leaves time running at first and stops it about half a second later, once the 0.55 s run
		// has passed.
		panel.GetPoint();
		Assert.Equal(Find("PointItem1").transform.position, PlayerObject.transform.position);
		Assert.Equal(2, panel.star_list.Count);
		Assert.Equal(1f, Time.timeScale);
		StandIn.Run(0.55f);
		Assert.Equal(0f, Time.timeScale);
		panel.GetPoint();
		// The second GetPoint schedules another stop; closing the panel has to cancel it, or
		// timeScale would fall back to 0 during the following 0.6 s.
		panel.OnClickClose();
		StandIn.Run(0.6f);
		Assert.Equal(1f, Time.timeScale);   // 閉じたあとで止まらない
	}

	[Fact]
	public void TouchFrameworkTracksPointersTapsAndRaycasts()
	{
		Make<InputManager>("InputManager");
		Make<TapManager>("TapManager");
		var ray = Make<RayCaster>("RayCaster");
		// The camera sits at z = -10 facing the 2×2×2 box at the origin, so a ray through screen
		// point (384, 512) hits the box and (10, 10) misses it.
		var cam = new GameObject("Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		var target = new GameObject("Target", typeof(BoxCollider));
		target.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		StandIn.Frame();

		var center = new Vector2(384f, 512f);
		// Pointer phases go down on the first pressed frame, on while held, up on release and
		// off_began on the frame after that. _TapF is true only on the down frame.
		StandIn.Mouse(0, true, center);
		StandIn.Frame();
		Assert.Equal(InputStat.Phase.down, InputManager.GetStat(0)._PhaseCur);
		Assert.True(TapManager.GetStat(0)._TapF);
		Assert.Same(target.GetComponent<BoxCollider>(), ray._CollTapHit);
		StandIn.Frame();
		Assert.Equal(InputStat.Phase.on, InputManager.GetStat(0)._PhaseCur);
		Assert.False(TapManager.GetStat(0)._TapF);
		// Pointer 1 has never been pressed at this point, so it reports off while pointer 0 is
		// held.
		Assert.Equal(InputStat.Phase.off, InputManager.GetStat(1)._PhaseCur);

		// 長押し
		bool longTap = false;
		// The long-tap flag may be true on only one frame, so it is ORed over 40 held frames
		// instead of being checked once at the end.
		for (int i = 0; i < 40; i++) { StandIn.Frame(); longTap |= TapManager.GetStat(0)._LongTapF; }
		Assert.True(longTap);
		StandIn.Mouse(0, false, center);
		StandIn.Frame();
		Assert.Equal(InputStat.Phase.up, InputManager.GetStat(0)._PhaseCur);
		// A release that ends a long press does not count as a short tap.
		Assert.False(TapManager.GetStat(0)._ShortTapF);
		StandIn.Frame();
		Assert.Equal(InputStat.Phase.off_began, InputManager.GetStat(0)._PhaseCur);

		// 短いタップは外れた所で
		StandIn.Mouse(1, true, new Vector2(10f, 10f));
		StandIn.Frame();
		Assert.Equal(InputStat.Phase.down, InputManager.GetStat(1)._PhaseCur);
		StandIn.Mouse(1, false, new Vector2(10f, 10f));
		StandIn.Frame();
		// Pressing and releasing pointer 1 on consecutive frames counts as a short tap, even
		// though the point hits no collider.
		Assert.True(TapManager.GetStat(1)._ShortTapF);
		StandIn.Mouse(0, true, new Vector2(10f, 10f));
		StandIn.Frame();
		// A new press that hits nothing sets _CollTapHit back to null instead of keeping the last
		// hit.
		Assert.Null(ray._CollTapHit);

		// 押したまま画面の外へ出ると離したことになる
		StandIn.Mouse(0, true, new Vector2(-5f, 10f));
		StandIn.Frame();
		Assert.Equal(InputStat.Phase.up, InputManager.GetStat(0)._PhaseCur);
	}

	[Fact]
	public void AdsAndAnalyticsGoThroughTheOmotenashiBridge()
	{
		// The user id is set before Awake because the conversion call sends it during the first
		// frame.
		Make<UserIdManager>("UserIdManager", u => u._StrUserId = "u1");
		var omote = Make<OmotenashiManager>("OmotenashiManager");
		StandIn.Frame();
		const string sdk = "jp.dortedor.omotenashi.unity.OmotenashiUnity.";
		Assert.Contains(sdk + "setDebugMode(True)", StandIn.AndroidCalls);
		Assert.Contains(sdk + "sendConversion(u1)", StandIn.AndroidCalls);
		StandIn.Frame();
		// A second frame must not send the conversion again.
		Assert.Single(StandIn.AndroidCalls, c => c == sdk + "sendConversion(u1)");   // 一度だけ

		omote.ShowAd(OmotenashiManager.AdType.BANNER, 2);
		omote.ShowAd(OmotenashiManager.AdType.BANNER, 2);
		// Two identical banner requests give one showAdAutoSize call, so a repeated ShowAd with
		// the same type and size is ignored; a banner defaults to BOTTOM.
		Assert.Single(StandIn.AndroidCalls, c => c.StartsWith(sdk + "showAdAutoSize(") && c.EndsWith(", BANNER, BOTTOM, 2, 1)"));
		omote.ShowIcon(1, OmotenashiManager.AdPos.TOP_LEFT);
		Assert.Contains(StandIn.AndroidCalls, c => c.EndsWith(", ICON, TOP_LEFT, 1, 1)"));
		omote.HideAd();
		// By this point removeAd(0) has been called twice in total.
		Assert.Equal(2, StandIn.AndroidCalls.Count(c => c == sdk + "removeAd(0)"));
		omote.ShowAd(OmotenashiManager.AdType.ICON, 2);
		// An ICON ad shown through ShowAd without a position defaults to BOTTOM_RIGHT.
		Assert.Contains(StandIn.AndroidCalls, c => c.EndsWith(", ICON, BOTTOM_RIGHT, 1, 1)"));

		StandIn.AndroidCalls.Clear();
		// The call list is cleared first, so resuming the app (Pause(false)) is shown to send one
		// sendSession call and nothing else.
		StandIn.Pause(false);
		Assert.Equal(new[] { sdk + "sendSession()" }, StandIn.AndroidCalls);
	}

	[Fact]
	public void SnsPostsUseTheAppOrFallBackToTheWeb()
	{
		SNSConnector.Init();
		var sns = new GameObject("SNS").AddComponent<SNSConnector>();
		var results = new List<string>();
		// With no Twitter app to post through, the post falls back to the web intent URL carrying
		// the escaped text, and both callbacks still report Success.
		sns.Post(SNSConnector.SNSType.Twitter, "重力 #tunnel", null, r => results.Add("login " + r), (r, m) => results.Add("post " + r));
		Assert.Equal(new[] { "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL("重力 #tunnel") }, StandIn.OpenedUrls);
		Assert.Equal(new[] { "login Success", "post Success" }, results);

		// LINE posts go through an Android intent aimed at the LINE package, with the text as
		// EXTRA_TEXT, started from the current activity.
		sns.Post(SNSConnector.SNSType.LINE, "hello", null);
		Assert.Contains("android.content.Intent.setPackage(jp.naver.line.android)", StandIn.AndroidCalls);
		Assert.Contains("android.content.Intent.putExtra(android.intent.extra.TEXT, hello)", StandIn.AndroidCalls);
		Assert.Contains(StandIn.AndroidCalls, c => c.StartsWith("com.unity3d.player.UnityPlayer.currentActivity.startActivity("));
		sns.Post(SNSConnector.SNSType.Facebook, "f", "/tmp/image.png");
		// A Facebook post with an image path builds a java.io.File for that path.
		Assert.Contains("java.io.File.<init>(/tmp/image.png)", StandIn.AndroidCalls);

		var share = new GameObject("SNSShare").AddComponent<SNSShare>();
		share.LineShare("text", "http://example.com");
		// LineShare joins the text and the link with one space, escapes them together and opens
		// the result as a LINE message URL.
		Assert.Equal("http://line.me/R/msg/text/?" + WWW.EscapeURL("text http://example.com"), StandIn.OpenedUrls.Last());
	}

	[Fact]
	public void ContactFormOpensWithTheDeviceAndUser()
	{
		Make<UserIdManager>("UserIdManager", u => u._StrUserId = "user 1");
		Make<DebugManager>("DebugManager");
		var form = Make<OtoiawaseManager>("OtoiawaseManager");
		// With no _GameId set, the form logs an error and opens nothing.
		form.OpenOtoiawase();
		Assert.Empty(StandIn.OpenedUrls);
		Assert.Contains("Error: please set GameId", StandIn.Logs);

		form._GameId = "tunnel";
		form._DebugButton = true;
		// _DebugButton makes the form draw an IMGUI button labelled "Otoiawase"; the URL opens
		// only on the next frame.
		StandIn.ClickGui("Otoiawase");
		StandIn.Frame();
		// The query carries the user id escaped ("user 1" becomes "user+1"), the device model, the
		// escaped OS string, the app version and the game id, in that order.
		Assert.Equal("http://dev01.inquiry.example/sp/inquiry/game/form.php?entry_id=user+1&entry_model=stand-in+device&entry_os="
			+ WWW.EscapeURL(SystemInfo.operatingSystem) + "&entry_appli=1.0.1&game_id=tunnel", Assert.Single(StandIn.OpenedUrls));
	}

	[Fact]
	public void SplashFadesInStaysFadesOutThenLoadsTheNextScene()
	{
		// Registers a builder for the splash scene so that loading it produces a SpriteRenderer
		// driven by SplashMgr.
		StandIn.Scenes["Splash1_Black_h"] = () => new GameObject("Splash", typeof(SpriteRenderer), typeof(SplashMgr));
		Make<GarvevikFramework>("GarvevikFramework", f => { f._DontDestroyOnLoad = true; f._SplashScene = GarvevikFramework.Splash.Splash1_Black_h; f._SplashNextSceneName = "Title"; });
		// The splash scene is loaded within two frames of the framework object being made.
		StandIn.Frame();
		StandIn.Frame();
		Assert.Equal("Splash1_Black_h", Application.loadedLevelName);
		var sprite = Find("Splash").GetComponent<SpriteRenderer>();
		// Alpha is about 0.5 after 1 s, fully opaque after 3 s and below 0.8 after 5 s, which
		// shows a fade-in, a hold and a fade-out before Title is loaded.
		StandIn.Run(1f);
		Assert.True(sprite.color.a > 0.4f && sprite.color.a < 0.6f);
		StandIn.Run(2f);
		Assert.Equal(1f, sprite.color.a);
		StandIn.Run(2f);
		Assert.True(sprite.color.a < 0.8f);
		RunUntil(() => Application.loadedLevelName == "Title", 2f);

		// ロゴ: タップで飛ばす
		var logo = Make<Logo>("Logo", l => l._NextSceneName = "OpeningNew", typeof(SpriteRenderer));
		StandIn.Run(0.5f);
		Assert.True(logo.GetComponent<SpriteRenderer>().color.a > 0.4f);
		// A touch that begins while the logo is fading in skips the rest of it and loads
		// _NextSceneName on the next frame.
		StandIn.Touch(TouchPhase.Began, Vector2.zero);
		StandIn.Frame();
		Assert.Equal("OpeningNew", Application.loadedLevelName);

		// デバッグメニューのボタンで各スプラッシュへ
		new GameObject("Menu", typeof(SplashDebugMenu));
		// The menu's button with an empty label leads to Splash1_Black_h.
		StandIn.ClickGui("");
		StandIn.Frame();
		Assert.Equal("Splash1_Black_h", Application.loadedLevelName);
	}

	// ID のテキストから列挙型のファイルを作り、ID を引ける
	[Fact]
	public void GameServiceIdsBecomeEnumFilesAndLookups()
	{
		var cwd = Environment.CurrentDirectory;
		var dir = Path.Combine(Application.persistentDataPath, "project");
		Directory.CreateDirectory(Path.Combine(dir, "Assets/GarvevikFramework/Scripts"));
		// The generator writes to paths relative to the working directory, so the test moves into
		// a throwaway project folder and always moves back in finally.
		Environment.CurrentDirectory = dir;
		try
		{
			// EditMode makes the manager run its editor-time generation; the iOS fields reuse the
			// Android text assets.
			StandIn.EditMode = true;
			var ids = Make<GameServiceIdManager>("GameServiceIdManager", m =>
			{
				m._AndroidAchievmentIdText = Resources.Load<TextAsset>("GameServiceIds/AndroidAchievments");
				m._AndroidLeaderBoardIdText = Resources.Load<TextAsset>("GameServiceIds/AndroidLeaderBoards");
				m._IOSAchievmentIdText = m._AndroidAchievmentIdText;
				m._IOSLeaderBoardIdText = m._AndroidLeaderBoardIdText;
				m._AutoName = true;
			});
			StandIn.Frame();
			// _AutoName renames the object to GameServiceIdManager.
			Assert.Equal("GameServiceIdManager", ids.name);
			var shipped = Path.Combine(cwd, "../../../../src/Assets/GarvevikFramework/Scripts/");
			// The generated Android enum files must match the committed ones in src byte for byte.
			foreach (var file in new[] { "AndroidAchievmentEnum.cs", "AndroidLeaderBoardEnum.cs" })
				Assert.Equal(File.ReadAllBytes(shipped + file), File.ReadAllBytes(Path.Combine(dir, "Assets/GarvevikFramework/Scripts", file)));
			// iOS の ID からはエディタ用の列挙型も作る
			foreach (var file in new[] { "IOSAchievmentEnum.cs", "EditorAchievmentEnum.cs", "EditorLeaderBoardEnum.cs" })
				Assert.True(File.Exists(Path.Combine(dir, "Assets/GarvevikFramework/Scripts", file)), file);
			// 列挙型の名前も識別子にする
			EnumFunc.WriteEnum(Path.Combine(dir, "HeroStatus.cs"), "hero.status.enum", new[] { "hp max" });
			// WriteEnum turns the dots of the enum name into underscores. Each entry becomes
			// e_<index>_ followed by its text, with spaces and other non-alphanumerics replaced by
			// underscores.
			Assert.StartsWith("public enum hero_status_enum\n{\n\te_0_hp_max,", File.ReadAllText(Path.Combine(dir, "HeroStatus.cs")));

			// 遊ぶときはシーンに保存された一覧から
			StandIn.EditMode = false;
			var copy = (GameServiceIdManager)UnityEngine.Object.Instantiate(ids);
			Assert.Equal(3, GameServiceIdManager.GetListNumber("YOUR_ACHIEVEMENT_ID_3"));
			Assert.Equal("地球への旅立ち", GameServiceIdManager.GetGameServiceInfo("YOUR_ACHIEVEMENT_ID_3")._Name);
			Assert.Equal("ステージランキング", GameServiceIdManager.GetGameServiceInfo("YOUR_LEADERBOARD_ID")._Name);
			// Lookups go by ID: a display name gives -1, and an unknown ID gives null info.
			Assert.Equal(-1, GameServiceIdManager.GetListNumber("ステージランキング"));
			Assert.Null(GameServiceIdManager.GetGameServiceInfo("unknown"));
			// _AchievmentInfoDic is keyed by the generated enum member name, not by the raw ID.
			Assert.Equal("スターマスター", copy._AchievmentInfoDic["e_10_YOUR_ACHIEVEMENT_ID_10"]._Name);
		}
		finally { Environment.CurrentDirectory = cwd; }
	}

	// Omotenashi の AndroidManifest と plist を AppId で書き換える
	[Fact]
	public void OmotenashiEditorUpdatesTheManifestAndPlist()
	{
		var cwd = Environment.CurrentDirectory;
		var dir = Path.Combine(Application.persistentDataPath, "project");
		foreach (var d in new[] { "Assets/GarvevikFramework", "Assets/Plugins/Android", "Assets/Plugins/iOS" }) Directory.CreateDirectory(Path.Combine(dir, d));
		// The template holds the APP_ID meta-data between two marker comments. The manifest starts
		// without it and with ForwardNativeEventsToDalvik set to false, and the plist starts with
		// APP_ID 1.
		File.WriteAllText(Path.Combine(dir, "Assets/GarvevikFramework/OmotenashiManifest.txt"), "<!-- OMOTENASHI_SDK_APP_ID -->\n<meta-data android:name=\"APP_ID\" android:value=\"####\" />\n<!-- OMOTENASHI_SDK_APP_OPTIONS -->");
		File.WriteAllText(Path.Combine(dir, "Assets/Plugins/Android/AndroidManifest.xml"), "<manifest>\n<application>\n<meta-data android:name=\"unityplayer.ForwardNativeEventsToDalvik\" android:value=\"false\" />\n</application>\n</manifest>");
		File.WriteAllText(Path.Combine(dir, "Assets/Plugins/iOS/AppOmotenashi.plist"), "<dict>\n<key>APP_ID</key>\n<integer>1</integer>\n</dict>");
		Environment.CurrentDirectory = dir;
		try
		{
			StandIn.EditMode = true;
			// In edit mode the manager rewrites both platform files from _AppId during its first
			// frame.
			Make<OmotenashiManager>("OmotenashiManager", m => m._AppId = 27);
			StandIn.Frame();
			var manifest = File.ReadAllText(Path.Combine(dir, "Assets/Plugins/Android/AndroidManifest.xml"));
			// The template block is inserted just before </application>, with "####" replaced by
			// the app id.
			Assert.Contains("<meta-data android:name=\"APP_ID\" android:value=\"27\" />\n<!-- OMOTENASHI_SDK_APP_OPTIONS -->\n</application>", manifest);
			Assert.Contains("ForwardNativeEventsToDalvik\" android:value=\"true\"", manifest);
			Assert.Contains("<integer>27</integer>", File.ReadAllText(Path.Combine(dir, "Assets/Plugins/iOS/AppOmotenashi.plist")));
		}
		finally { Environment.CurrentDirectory = cwd; }
	}

	// ---- 演出と小物 ----
	static TapEffect Ripple(GameObject parent)
	{
		// Builds a TapEffect with Outer and Inner Image children wired into its private fields; a
		// null parent puts it at the root.
		var tap = Scenes.Child(parent, "Ripple", typeof(TapEffect));
		Set(tap.GetComponent<TapEffect>(), "outer", Scenes.Child(tap, "Outer", typeof(Image)));
		Set(tap.GetComponent<TapEffect>(), "inner", Scenes.Child(tap, "Inner", typeof(Image)));
		return tap.GetComponent<TapEffect>();
	}

	[Fact]
	public void TapRippleGrowsAndFadesAndSwipeLeavesATrail()
	{
		Boot();
		TapEffect tap = null;
		StandIn.Build(() => tap = Ripple(null));
		// The mouse is moved to (100, 200) without pressing it, only so that OnTap has a pointer
		// position to read.
		StandIn.Mouse(0, false, new Vector2(100f, 200f));
		tap.OnTap();
		Assert.Equal(new Vector3(100f, 200f, 0f), tap.transform.position);
		StandIn.Run(0.1f);
		var outer = tap.transform.Find("Outer");
		// After 0.1 s the outer ring is between its start and its final scale of 2.5 and still
		// opaque, while the inner ring has not appeared yet.
		Assert.True(outer.localScale.x > 0.3f && outer.localScale.x < 2.5f);
		Assert.Equal(Color.white.a, outer.GetComponent<Image>().color.a);
		Assert.Equal(Color.clear.a, tap.transform.Find("Inner").GetComponent<Image>().color.a);   // 内側は遅れて
		StandIn.Run(0.5f);
		// At 0.6 s the outer ring has reached scale 2.5 and faded out completely.
		Assert.Equal(2.5f, outer.localScale.x);
		Assert.Equal(0f, outer.GetComponent<Image>().color.a);

		// ドラッグの後のタップでは出ない
		outer.localScale = Vector3.one;
		// A tap that follows the start of a drag shows no ripple, so the scale reset just before
		// stays at one.
		tap.OnBeginDrag();
		tap.OnTap();
		StandIn.Run(0.1f);
		Assert.Equal(Vector3.one, outer.localScale);

		SwipeEffect swipe = null;
		StandIn.Build(() =>
		{
			var ripple = Ripple(null).gameObject;
			// The ripple is registered as prefab "Test/Ripple" and set as touchRoot, so the swipe
			// effect can copy it.
			StandIn.Prefabs["Test/Ripple"] = ripple;
			swipe = new GameObject("Swipe").AddComponent<SwipeEffect>();
			Set(swipe, "touchRoot", ripple);
		});
		StandIn.Frame();
		// After one frame the swipe effect holds ten copies as children, and a swipe places them
		// one by one.
		Assert.Equal(10, swipe.transform.childCount);
		swipe.OnBeginSwipe();
		StandIn.Run(0.5f);
		Assert.Equal(Vector3.zero, swipe.transform.GetChild(1).position);   // 同じ所にいる間は出さない
		// Each loop moves the pointer 20 px right, to x = 120, 140 and 160. Child 0 stays at the
		// swipe start (100, 200), and child 2 marks the second step at x = 140.
		for (int i = 1; i <= 3; i++) { StandIn.Mouse(0, false, new Vector2(100f + 20f * i, 200f)); StandIn.Run(0.1f); }
		Assert.Equal(new Vector3(100f, 200f, 0f), swipe.transform.GetChild(0).position);
		Assert.Equal(new Vector3(140f, 200f, 0f), swipe.transform.GetChild(2).position);
		swipe.OnEndSwipe();
	}

	// 遊んでいる最中(ドロイドを操作できる)はタップ演出を出さない
	[Fact]
	public void TapRippleIsHiddenWhileTheDroidIsControlled()
	{
		StartStage(1);
		TapEffect tap = null;
		StandIn.Build(() => tap = Ripple(null));
		// Pressing the stage's TouchPanel is what puts the droid under control; the ripple has to
		// stay unmoved at the origin during that.
		Find("UIViewParent/TouchPanel").SendMessage("OnPress", true);
		StandIn.Touch(TouchPhase.Began, new Vector2(50f, 60f));
		StandIn.Frame();
		tap.OnTap();
		Assert.Equal(Vector3.zero, tap.transform.position);
	}

	[Fact]
	public void BlackCurtainFadesAndCallsBack()
	{
		Boot();
		var curtain = BlackCurtain.Instance;
		var image = curtain.GetComponent<Image>();
		bool done = false;
		// FadeOut enables the image on the next frame and only runs the callback once the alpha
		// reaches 1, after the 1 s fade.
		curtain.FadeOut(() => done = true, 1f);
		StandIn.Frame();
		Assert.True(image.enabled);
		StandIn.Run(0.5f);
		Assert.True(image.color.a > 0.3f && image.color.a < 0.7f);
		Assert.False(done);
		StandIn.Run(0.6f);
		Assert.True(done);
		Assert.Equal(1f, image.color.a);

		// The curtain is still fully black 0.4 s after FadeIn and clear by 1.1 s, so the fade does
		// not start at once.
		curtain.FadeIn(0.5f, 0.5f);
		StandIn.Run(0.4f);
		Assert.Equal(1f, image.color.a);
		StandIn.Run(0.7f);
		Assert.Equal(0f, image.color.a);
	}

	[Fact]
	public void HelpersForStringsVersionsResolutionAndKeys()
	{
		// RemoveEmptyLine trims each line, drops the empty ones, ends each kept line with "\n" and
		// turns "\r\n" into "\n".
		Assert.Equal("a\nb c\n", StringFunc.RemoveEmptyLine("  a \r\n\r\n b c\n\n"));
		Assert.Equal("e_1_a_b", "e_1_" + StringFunc.ReplaceNotLetterOrDigit("a-b", '_'));

		var ver = Make<AppVerManager>("AppVerManager");
		// The version string is the app version plus "_d", or "_s" when _Staging is set.
		Assert.Equal("1.0.1_d", ver.strVer);
		ver._Staging = true;
		Assert.Equal("1.0.1_s", ver.strVer);

		Make<ResolutionManager>("ResolutionManager", r => r._BaseHeight = 512);
		// A base height of 512 gives a 384×512 screen, and a larger base height of 2048 leaves the
		// height at 512.
		Assert.Equal(384, Screen.width);
		Assert.Equal(512, Screen.height);
		Make<ResolutionManager>("ResolutionManager", r => r._BaseHeight = 2048);
		Assert.Equal(512, Screen.height);

		Boot();
		int back = 0;
		GarvevikSystem.Instance.SetAndroidBackKeyAction(() => back++);
		// A second back-key action replaces the first, so Escape adds 10 and not 11.
		GarvevikSystem.Instance.SetAndroidBackKeyAction(() => back += 10);
		Key(KeyCode.Escape);
		Assert.Equal(10, back);

		Assert.Same(GarvevikSystem.Instance.transform, Garvevik.Debug.Instance.transform.parent);
		new GameObject("FPS", typeof(Garvevik.FPSDisplay));
		DebugManager.Log("tap", 3);
		// DebugManager.Log writes a tab, the label, two spaces, a colon, two spaces and then the
		// value.
		Assert.EndsWith("\ttap  :  3", StandIn.Logs.Last());

		// 重複した TapEventController は消え、最初のものはシーンをまたいで残る
		var first = new GameObject("TapEvent1", typeof(TapEventController));
		new GameObject("TapEvent2", typeof(TapEventController));
		// The duplicate is destroyed on the first frame, and the first controller survives a scene
		// load.
		StandIn.Frame();
		Assert.Null(StandIn.Find("TapEvent2"));
		Application.LoadLevel("OpeningNew");
		StandIn.Frame();
		Assert.True(first);
	}
}
