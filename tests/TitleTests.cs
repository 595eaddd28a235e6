/*
 * Boots the game into the Title scene and checks what it builds from the save and settings. This
 * covers the persistent managers, stage buttons with labels, stars and the latest-stage circle,
 * the BGM and SE switches, the version label, and the reset dialog for a broken save. Other tests
 * walk the title's buttons and back key: scrolling to stage select and back, the quit popup,
 * outside links, achievements that need a sign-in, and stage buttons that load only open stages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	[Fact]
	public void BootMakesTheManagersAndLoadsTheTitle()
	{
		Boot();

		Assert.Equal("Title", Application.loadedLevelName);
		Assert.NotNull(GameMgr.DataMgrIns());
		Assert.True(GarvevikSystem.UseServerAPI);
		Assert.True(Object.FindObjectOfType<Garvevik.ServerManager>() != null);
		// The player object exists at boot but is inactive and tagged Player.
		var player = PlayerObject;
		Assert.False(player.activeSelf);
		Assert.Equal("Player", player.tag);
		StandIn.Run(0.1f);
		// 保存された設定がなければ BGM は鳴る
		Assert.True(Bgm.isPlaying && Bgm.loop);
		Assert.Equal("Sound/BGM/TITLE", Bgm.clip.name);

		// 管理オブジェクトはシーンをまたいで残る
		Application.LoadLevel("OpeningNew");
		// After loading another scene, the player and Setup objects are still present.
		StandIn.Frame();
		Assert.True(player);
		Assert.True(StandIn.Find("Setup") != null);
	}

	[Fact]
	public void TitleReadsTheSaveIntoTheStageButtonsAndSwitches()
	{
		SaveProgress(3, 3, 2, 1);
		var data = new DataMgr();
		data.LoadFromLocal();
		var json = data.GetSaveDataJson().Replace("\"items\":{}", "\"items\":{\"USE_BGM\":\"0\",\"USE_SE\":\"0\"}");
		data.RenewSaveData(json);

		Boot();
		StandIn.Run(0.1f);

		var buttons = Find("Title/PageSelect/ScrollView");
		// The scroll view's child 0 is skipped. Children 1 to 21 are the buttons for stages 0 to
		// 20.
		var stage = Enumerable.Range(0, 21).Select(i => buttons.transform.GetChild(i + 1)).ToArray();
		Assert.Equal("OP,TUTORIAL", stage[0].Find("Label").GetComponent<UILabel>().text);
		Assert.Equal("STAGE2", stage[2].Find("Label").GetComponent<UILabel>().text);
		// Stage 1 shows its second star but not a third.
		Assert.True(stage[1].Find("Star_2").gameObject.activeSelf);
		Assert.False(stage[1].Find("Star_3").gameObject.activeSelf);
		Assert.Equal("Version:" + BundleVersion.version, Find("Title/TitleTop/ID_Version").GetComponent<UILabel>().text);
		Assert.False(GameMgr.SoundMgrIns().bgmEnable);
		Assert.False(GameMgr.SoundMgrIns().seEnabled);
		Assert.False(Bgm.isPlaying);
		// Boot makes an Android call whose text includes sendConversion with the saved uuid.
		Assert.Contains(StandIn.AndroidCalls, c => c.Contains("sendConversion(" + (string)Garvevik.SaveDataManager.uuid));

		// ステージ選択に移ると、開いているボタンだけ押せて、最新のステージに丸が付く
		StandIn.Run(3f);
		Click("Title/TitleTop/ButtonStart");
		StandIn.Run(1.5f);
		// Stage 3 is open and stage 4 closed, and stage 3 is the only one with the circle.
		Assert.True(stage[3].GetComponent<UIButton>().isEnabled);
		Assert.False(stage[4].GetComponent<UIButton>().isEnabled);
		Assert.Equal(new[] { 3 }, Enumerable.Range(0, 21).Where(i => stage[i].Find("Circle").gameObject.activeSelf));
	}

	// 壊れたセーブ -> 初期化してダイアログ
	[Fact]
	public void BrokenSaveIsResetAndADialogSaysSo()
	{
		// A truncated JSON string makes the save unreadable.
		Garvevik.SaveDataManager.SetString("SAVE_DATA", "{\"stageData\": [");

		Boot();

		Assert.True(TitleCtrl.isSavedataInvalid);
		var dialog = Find("UGUIRootObject/Canvas/Dialog(Clone)");
		Assert.Equal("Error", dialog.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Contains("セーブデータが破損しました", dialog.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
		// After the reset, only stage 0 is open.
		Assert.True(GameMgr.DataMgrIns().stageDataList[0].isOpen);
		Assert.False(GameMgr.DataMgrIns().stageDataList[1].isOpen);

		// Closing the dialog removes it, and reading the save back leaves isSavedataInvalid false.
		Click("UGUIRootObject/Canvas/Dialog(Clone)/Button1");
		Assert.Null(StandIn.Find("UGUIRootObject/Canvas/Dialog(Clone)"));
		// 初期化したセーブは保存されている
		var reloaded = new DataMgr();
		reloaded.LoadFromLocal();
		Assert.False(TitleCtrl.isSavedataInvalid);
	}

	[Fact]
	public void StartScrollsToStageSelectAndTheBackKeyReturns()
	{
		Boot();
		var camera = Find("UICamera");
		Click("Title/TitleTop/ButtonStart");
		StandIn.Run(3f);
		// The first Start click is ignored, and the camera is still at 0 after 3 s.
		Assert.Equal(0f, camera.transform.localPosition.y);   // 最初のズームが終わるまでは動かない

		Click("Title/TitleTop/ButtonStart");
		StandIn.Run(1f);
		// Stage select sits at y -1120 with the drag panel's collider on. Escape reverses both
		// without opening the quit popup.
		Assert.Equal(-1120f, camera.transform.localPosition.y);
		Assert.True(Find("Title/PageSelect/ScrollView/DragablePanel").GetComponent<BoxCollider>().enabled);

		Key(KeyCode.Escape);
		StandIn.Run(1f);
		Assert.Equal(0f, camera.transform.localPosition.y);
		Assert.False(Find("Title/PageSelect/ScrollView/DragablePanel").GetComponent<BoxCollider>().enabled);
		Assert.False(Find("Title/PopupExit").activeSelf);
	}

	[Fact]
	public void BackKeyOnTheTitleOpensTheQuitPopupAndYesQuits()
	{
		Boot();
		Key(KeyCode.Escape);
		StandIn.Run(0.5f);
		// The quit popup is open at full scale within 0.5 s.
		Assert.True(Find("Title/PopupExit").GetComponent<PopupQuitAppCtrl>().isOpen);
		Assert.Equal(Vector3.one, Find("Title/PopupExit").transform.localScale);

		// No で閉じる
		Click("Title/PopupExit/ButtonNo");
		StandIn.Run(0.5f);
		Assert.False(Find("Title/PopupExit").activeSelf);
		Assert.True(Find("Title/TitleTop/ButtonStart").activeSelf);

		Key(KeyCode.Escape);
		StandIn.Run(0.5f);
		Click("Title/PopupExit/ButtonYes");
		// Quit is not requested on the click itself but within the next 0.5 s.
		Assert.False(StandIn.QuitAsked);
		StandIn.Run(0.5f);
		Assert.True(StandIn.QuitAsked);
	}

	[Fact]
	public void LinksOpenUrlsAndAchievementsNeedASignIn()
	{
		SaveProgress(3);
		StandIn.SignInAllowed = false;
		Boot();
		Click("Title/TitleTop/ButtonDortedor");
		StandIn.Run(0.5f);
		// The link button opens one URL and reports no achievements.
		Assert.Equal(new[] { "http://www.game-publisher.example/" }, StandIn.OpenedUrls);
		Assert.Empty(StandIn.Achievements);

		Click("Title/TitleTop/ButtonAchive");
		// Without sign-in, the achievements button only logs a failure.
		Assert.Contains("Failed to login", StandIn.Logs);

		StandIn.SignInAllowed = true;
		StandIn.Run(1f);
		Click("Title/TitleTop/ButtonAchive");
		Assert.Contains("Social: the achievements UI would open", StandIn.Logs);
		// Once signed in, the same button logs the UI request and reports achievements from the
		// save.
		Assert.Contains("YOUR_ACHIEVEMENT_ID_3 100", StandIn.Achievements);   // クリア済みのステージ 2 まで
		Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_4 100", StandIn.Achievements);

		StandIn.Run(0.5f);
		Click("Title/TitleTop/ButtonGarvevik");
		StandIn.Run(0.5f);
		Assert.Equal("https://game-studio.example/", StandIn.OpenedUrls.Last());
		// The studio link adds the ID_1 achievement as it opens its URL.
		Assert.Contains("YOUR_ACHIEVEMENT_ID_1 100", StandIn.Achievements);

		Click("Title/TitleTop/ButtonMenu");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void StageButtonsLoadTheirStage()
	{
		SaveProgress(1);
		Boot();
		StandIn.Run(3f);
		Click("Title/TitleTop/ButtonStart");
		StandIn.Run(1f);

		Click("Title/PageSelect/ScrollView/[3]");   // 閉じている STAGE2
		// A closed button leaves the Title loaded; [2] loads stage1 with the STAGE BGM.
		Assert.Equal("Title", Application.loadedLevelName);
		Click("Title/PageSelect/ScrollView/[2]");
		Assert.Equal("stage1", Application.loadedLevelName);
		Assert.Equal("Sound/BGM/STAGE", Bgm.clip.name);

		Application.LoadLevel("Title");
		// Run time passes before Start again, so the click is not lost to the title's opening
		// zoom.
		StandIn.Run(4f);
		Click("Title/TitleTop/ButtonStart");
		StandIn.Run(1f);
		Click("Title/PageSelect/ScrollView/[1]");
		Assert.Equal("OpeningNew", Application.loadedLevelName);
	}
}
