/*
 * Drives the opening and ending scenes with taps and run time, and checks what each tap does, the
 * camera offset each page reaches, and where each scene hands off. The opening ends on stage0, and
 * the ending ends on the rating popup or goes straight to Title. Rating state is the static
 * StoreRatingPopup.HasEstimated, which the last test sets before Boot.
 */
using UnityEngine;
using Xunit;

public class OpeningEndingTests : GameTest
{
	[Fact]
	public void OpeningTapsFinishAndAdvancePagesThenTheTutorialLoads()
	{
		Boot();
		Application.LoadLevel("OpeningNew");
		StandIn.Run(0.5f);
		var text = Find("Opening/0/Text").GetComponent<TweenAlpha>();
		// Half a second in, the first page's text fade is partway, so the first tap below lands
		// while the page is still playing.
		Assert.True(text.value > 0f && text.value < 1f);

		Click("TapArea");   // 再生中: 最後まで進める
		Assert.Equal(1f, text.value);
		Assert.Equal(Vector3.zero, Find("Opening/0/Picture").transform.localPosition);

		var camera = Find("UICamera");
		Click("TapArea");   // 次のページへ
		Assert.False(Find("Opening/1/Text").GetComponent<TweenAlpha>().enabled);
		StandIn.Run(1f);
		// Pages sit 1024 units apart, so page 1 puts the camera at -1024 and page 2 at -2048.
		Assert.Equal(-1024f, camera.transform.localPosition.y);
		Assert.True(Find("Opening/1/Text").GetComponent<TweenAlpha>().enabled);

		// 最後まで再生されると待ちに入り、タップで次へ
		StandIn.Run(2f);
		Click("TapArea");
		StandIn.Run(1f);
		Assert.Equal(-2048f, camera.transform.localPosition.y);
		Click("TapArea");
		Assert.Equal("OpeningNew", Application.loadedLevelName);
		// A tap sent while the first load is pending. After the following Click, the loaded level
		// is stage0.
		Find("TapArea").SendMessage("OnClick");   // 読み込みが済む前にもう一度タップ
		Click("TapArea");
		Assert.Equal("stage0", Application.loadedLevelName);
	}

	[Fact]
	public void EndingPlaysItsPagesOnceThenAsksForAReview()
	{
		Boot();
		Application.LoadLevel("EndingNew");
		StandIn.Run(0.1f);
		Assert.Equal("Sound/BGM/ENDING", Bgm.clip.name);
		Assert.False(Bgm.loop);   // 一度だけ

		// ページ 0 のトゥイーン → フェードアウト → ページ 1 (カメラが下へ、フェードイン)
		StandIn.Run(2.2f);
		Assert.Equal(-1024f, Find("UICamera").transform.localPosition.y);
		Assert.True(Find("Ending/FadeIn").activeSelf);
		RunUntil(() => Find("Ending/PopupRate").activeSelf, 5f);
		Assert.Equal("EndingNew", Application.loadedLevelName);

		StandIn.Run(0.3f);
		Click("Ending/PopupRate/ButtonReturn");
		StandIn.Run(0.5f);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(Bgm.loop);
		Assert.False(StoreRatingPopup.HasEstimated);
	}

	// 評価済みならタイトルへ
	[Fact]
	public void EndingGoesToTheTitleWhenAlreadyRated()
	{
		StoreRatingPopup.HasEstimated = true;
		Boot();
		Application.LoadLevel("EndingNew");
		RunUntil(() => Application.loadedLevelName == "Title", 8f);
		Assert.True(Bgm.loop);
	}
}
