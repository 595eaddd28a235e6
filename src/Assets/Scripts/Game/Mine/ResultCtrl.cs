/*
 * Shows the result stars one at a time in a coroutine, then a Clear or Perfect label. ShowResult
 * resets the star index and starts showResultStars, which keeps isNowPlaying true until it ends.
 * CallAfterStarAnime runs an action at once, or stores it for the end of the coroutine.
 * IsLastStage switches between the Next and Ending buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// リザルト画面をコントロールするクラス。
/// </summary>
public class ResultCtrl : MonoBehaviour
{

	private IList<GameObject> starList;
	private ButtonCtrl buttonNext;
	private ButtonCtrl buttonEnd;
	private int count;
    private bool isNowPlaying = false;
    private System.Action callbackOnCompleteAnime = null;




    private void Awake()
	{
		// Expects children ResultStar1 to ResultStar3, each with a Star child; every star starts
		// hidden.
		starList = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			starList.Add( transform.FindChild("ResultStar" + (i + 1)).FindChild("Star").gameObject );
			starList[i].SetActive(false);
		}

		buttonNext = transform.FindChild("ButtonNext").GetComponent<ButtonCtrl>();
		buttonEnd = transform.FindChild("ButtonEnding").GetComponent<ButtonCtrl>();
	}


	/// <summary>
	/// 全体画面の表示/非表示
	/// </summary>
	public void SetActive(bool myBool)
	{
		this.gameObject.SetActive(myBool);
	}

	/// <summary>
	/// 最終ステージかどうかでボタンを切り替える。
	/// </summary>
	public void IsLastStage(bool myBool)
	{
		buttonNext.Enable(!myBool);
		buttonNext.Visible(!myBool);
		buttonEnd.Enable(myBool);
		buttonEnd.Visible(myBool);
	}

	/// <summary>
	/// 獲得星を用いてリザルトを表示する。
    /// </summary>
    public void ShowResult(int starNum, System.Action callbackShowingStar, System.Action callbackShowingClearLabel)
	{
		// count is the index of the next star ShowStar reveals, so starNum is expected to be 0 to
		// 3 for the three stars.
		count = 0;

        StartCoroutine(showResultStars(starNum, callbackShowingStar, callbackShowingClearLabel));
	}


	/// <summary>
	/// 星を１つ表示するメソッド
	/// </summary>
	private void ShowStar()
	{
		starList[count].SetActive(true);
		starList[count].GetComponent<Animation>().Play();
		count++;
    }

    /// <summary>
    /// 星を順に表示し、「Clear」ラベルを表示してから0.3秒待つ
    /// </summary>
    /// <param name="starNum">何個ぶん表示するの</param>
    /// <param name="callbackShowingStar">星を1つ表示するたびに呼び出される</param>
    /// <param name="callbackShowingClearLabel">"Clear"ラベル表示終了したのちに呼び出される</param>
    /// <param name="initialWaitTime">最初の表示までの待機時間</param>
    /// <param name="intervalWaitTime">各星を表示する間の待機時間</param>
    private IEnumerator showResultStars(int starNum, System.Action callbackShowingStar, System.Action callbackShowingClearLabel, float initialWaitTime = 0.2f, float intervalWaitTime = 0.4f)
    {
        isNowPlaying = true;
        
	    // Example with the default waits and 2 stars: the first star at 0.6 s, the second at 1.0
	    // s, the label at 1.4 s, and the stored callback at 1.7 s.
	    yield return new WaitForSeconds(initialWaitTime);

	    int countInternal = 0;
	    while( countInternal < starNum ){
	    	yield return new WaitForSeconds(intervalWaitTime);
	    	ShowStar();
            callbackShowingStar();
            countInternal++;
        }

        yield return new WaitForSeconds(intervalWaitTime);

        var clearLabelRoot = transform.FindChild("ClearLabelRoot").gameObject;
        // Perfect is shown only when all 3 stars were earned.
        var clearLabel = clearLabelRoot.transform.FindChild(starNum == 3 ? "Perfect" : "Clear").gameObject;
        clearLabel.SetActive(true);
        callbackShowingClearLabel();

	    yield return new WaitForSeconds( 0.3f);

        // The stored action runs once and is then cleared.
        if (callbackOnCompleteAnime != null)
        {
            callbackOnCompleteAnime();
            callbackOnCompleteAnime = null;
        }

        isNowPlaying = false;
    }


    /// <summary>
    /// ツイートボタンが押されたときに、星アニメーションの終了を待ってから
    /// 引数のコールバックを実行する
    /// </summary>
    /// <param name="callback">引数のコールバック・ツイートを作成し、ブラウザから起動する</param>
    public void CallAfterStarAnime(System.Action callback)
    {
        if (isNowPlaying)
        {
            // Only one action is kept; a later call made during the animation replaces an earlier
            // one.
            callbackOnCompleteAnime = callback;
        }
        else
        {
            callback();
        }
    }
}
