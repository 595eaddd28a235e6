/*
 * Popup asking the user to rate the app. Accepting opens StoreUrl after a delay and records in
 * PlayerPrefs that rating was done. The back key closes the popup unless it is animating.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreRatingPopup : PopupBase
{	
	public string StoreUrl;

	/// 評価済みか
	/// 遷移後に選択されなかったとしても評価済みとして扱う
	public static bool HasEstimated {
		// True only when the stored int equals 1; a missing key reads as 0.
		get { return PlayerPrefs.GetInt(PrefsKeyHasEstimated) == PrefsValHasEstimated; }
		set
		{
			if (value) 
			{
				PlayerPrefs.SetInt(PrefsKeyHasEstimated, PrefsValHasEstimated);
				PlayerPrefs.Save();
			}
			else
			{
				// Deleting the key, instead of storing 0, makes the getter return false.
				PlayerPrefs.DeleteKey(PrefsKeyHasEstimated);
			}
		}
	}
	private const string PrefsKeyHasEstimated = "HasEstimated";
	private const int PrefsValHasEstimated = 1;

	protected virtual void Awake()
	{
		base.Awake();

		buttonList = new List<ButtonCtrl>();
		buttonList.Add(transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonReturn").GetComponent<ButtonCtrl>());
	}

	void Update()
	{
		// Androidの戻るボタン
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(!isTweening)
			{
				Close();
			}
		}
	}

	public virtual void OnClickRating()
	{
		this.OnYesClick();
		this.OpenRating();
		HasEstimated = true;
	}

	private void OpenRating()
	{
		StartCoroutine(TitleCtrl.LazyOpenUrl(StoreUrl, 0.15f, 0.4f));
		Garvevik.Debug.Log("Will open the URL => " + StoreUrl);
	}
}
