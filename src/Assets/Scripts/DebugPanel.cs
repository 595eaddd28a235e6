/*
 * Debug overlay that stops game time while it is open. From it a tester can pick a stage and a
 * star count, mark stages as cleared, jump between scenes, move the player to the goal or to
 * stars, and set the store-rating flag. PrepareToShow must run on each opening: it refreshes the
 * star total and the toggle, saves Time.timeScale and sets it to 0, and in stage scenes rebuilds
 * star_list. OnClickClose restores the saved scale, and every scene link closes through it. Stage
 * edits are written to the shared data manager, saved locally, and then the title scene is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugPanel : MonoBehaviour
{
	[SerializeField] private GameObject stageNum = null;
	[SerializeField] private GameObject stageSlider = null;
	[SerializeField] private GameObject starPanel = null;
	[SerializeField] private GameObject currentAllStarCount = null;
	[SerializeField] private GameObject clearSendButtonLabel = null;
	[SerializeField] private Sprite starEmpty = null;
	[SerializeField] private Sprite starShine = null;
	[SerializeField] private GameObject ToggleStoreReview = null;

	/// <summary>
	/// Star count chosen on the star panel, cycling from 0 to 3; OnClickClear writes it to every
	/// stage up to the selected one.
	/// </summary>
	private int starNum;
	
	/// <summary>
	/// Time scale captured by PrepareToShow and put back by OnClickClose.
	/// </summary>
	float timeScaleBefore;
	public List< GameObject > star_list = new List< GameObject >();

	// Use this for initialization
	void Awake()
	{
		this.gameObject.SetActive(false);
	}

	// 表示時に毎回行う処理
	public void PrepareToShow()
	{
		// クリア済みスターの合計値を更新
		RefreshAllStarCount();

		// 評価チェックの表示更新
		SyncEstimatedToggle();
		
		// デバッグ中はゲームの時間を止める
		timeScaleBefore = Time.timeScale;
		Time.timeScale = 0;
		
		// ステージ画面以外はスター座標を探さない
		if("stage" == Application.loadedLevelName.Substring(0,5))
		{
			// Rebuilt on every opening, so stars collected since the previous opening are dropped.
			star_list.Clear();
			GameObject[] ary = GameObject.FindGameObjectsWithTag("PointItem");
			foreach(GameObject obj in ary)
			{
				star_list.Add( obj );
			}
			// Sorts by descending y, so index 0 is the highest star and GetPoint visits the stars
			// from top to bottom.
			star_list.Sort((a, b) => (b.transform.position.y).CompareTo(a.transform.position.y));
		}
	}
	
	private void RefreshAllStarCount()
	{
		currentAllStarCount.GetComponent<UnityEngine.UI.Text>().text = GameMgr.DataMgrIns().totalStarNum.ToString();
	}

	public void OnClickClose()
	{
		// Cancels a pending refreeze from GetPoint, so it cannot set the scale back to 0 after the
		// scale has been restored.
		CancelInvoke ("TimeScaleToZero");
		Time.timeScale = timeScaleBefore;
		this.gameObject.SetActive(false);
	}
	public void OnSliderChangeStageNum()
	{
		// 表示を更新
		int value = Mathf.RoundToInt(stageSlider.GetComponent<UnityEngine.UI.Slider>().value);
		stageNum.GetComponent<UnityEngine.UI.Text>().text = value.ToString();
	}
	public void OnClickStarPanel()
	{
		// Each click adds one: 0, 1, 2, 3, then back to 0.
		starNum = (starNum >= 3)? 0: starNum + 1;
		ShowStar(starNum);
	}

	void ShowStar(int num)
	{
		foreach(Transform child in starPanel.transform)
		{
			// Children are lit in hierarchy order: with num 2, the first two get starShine and the
			// rest get starEmpty.
			child.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = (num <= 0)? starEmpty: starShine;
			num--;
		}
	}

	public void OnClickClear()
	{
		// Reads the stage from the label text that OnSliderChangeStageNum writes, not from the
		// slider itself.
		int selectStage = int.Parse(stageNum.GetComponent<UnityEngine.UI.Text>().text);
		
		// 選ばれたステージを含めて開放
		for(int i = 0; i <= selectStage; i++)
		{
			StageData data = GameMgr.DataMgrIns().stageDataList[i];
			data.isCleared = true;
			data.isOpen = true;
			// Star counts only go up: stored 1 and chosen 3 adds 2 to the total, while stored 3
			// and chosen 1 changes nothing.
			if(data.starNum < starNum )
			{
				GameMgr.DataMgrIns().totalStarNum += (starNum - data.starNum);
				data.starNum = starNum;
			}
		}
		
		// 選ばれたステージの一段階上のステージを開放
		if(selectStage < 20)
		{
			// When the selection is below 20, the next stage is opened but not marked cleared.
			StageData data = GameMgr.DataMgrIns().stageDataList[selectStage + 1];
			data.isOpen = true;
		}
		
		// Saved before the achievements are updated, and they read the new total.
		GameMgr.DataMgrIns().SaveToLocal();
		
		// 実績を更新
		AchivementRecord ar = GetComponent<AchivementRecord>();
		ar.SetStageAchivement(selectStage);
		ar.SetStarNumAchivement(GameMgr.DataMgrIns().totalStarNum);
		
		RefreshAllStarCount();
		
		// Finishes by loading the title scene, which also closes the panel and restores the time
		// scale.
		OnClickTitleLink();
	}
	
	public void OnClickTitleLink()
	{
		Application.LoadLevel("Title");
		this.OnClickClose();
	}
	
	public void OnClickOpeningLink()
	{
		Application.LoadLevel("OpeningNew");
		this.OnClickClose();
	}
	
	public void OnClickEndingLink()
	{
		Application.LoadLevel("EndingNew");
		this.OnClickClose();
	}

	public void OnClickWarpToGoal()
	{
		if("stage" == Application.loadedLevelName.Substring(0,5))
		{
			// ゴールオブジェクトの座標にワープ
			GameObject player	= GameObject.FindWithTag("Player");
			GameObject goal = GameObject.Find("GoalObject/GimmickBigCircle");
			if((player != null) && (goal != null))
			{
				player.transform.position = goal.transform.position;
			}
		}
	}

	// 星を取る
	public void GetPoint()
	{
		if (0 < star_list.Count)
		{
			// 星の位置をプレイヤーの位置とする
			GameObject player	= GameObject.FindWithTag("Player");
			if (player != null)
			{
				player.transform.position = star_list[0].transform.position;
			}

			// リストから位置情報を削除
			star_list.RemoveAt(0);
			// Lets time run for half a second after each warp, then TimeScaleToZero freezes it
			// again. Any earlier pending call is cancelled first, so repeated presses restart the
			// half second.
			Time.timeScale = 1;
			CancelInvoke ("TimeScaleToZero");
			Invoke ("TimeScaleToZero", 0.5f);
		}
	}

	// Timescaleを０にする
	void TimeScaleToZero()
	{
		Time.timeScale = 0;
	}

	private void SyncEstimatedToggle()
	{
		// Shows the stored flag on the toggle; OnChangedEstimatedToggle writes the user's changes
		// back.
		ToggleStoreReview.GetComponent<UnityEngine.UI.Toggle>().isOn = StoreRatingPopup.HasEstimated;
	}

	public void OnChangedEstimatedToggle()
	{
		StoreRatingPopup.HasEstimated = ToggleStoreReview.GetComponent<UnityEngine.UI.Toggle>().isOn;
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

}
