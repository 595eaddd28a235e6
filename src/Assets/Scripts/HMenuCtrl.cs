/*
 * Runs the data-transfer menu: the record and read buttons open their popups, and back returns to
 * the Title scene. While a popup is open, all three buttons are disabled and Escape is ignored;
 * each popup's close event re-enables them.
 */
using UnityEngine;

//------------------------------------------------------------------------------------------
// Menu Scene (データの引き継ぎ)
//------------------------------------------------------------------------------------------
public class HMenuCtrl : MonoBehaviour {

	private DataMigrationRecordCtrl	recordCtrl;
	private DataMigrationReadCtrl	readCtrl;
	private ButtonCtrl[]			buttonList;

	private SoundMgr				soundMgrIns;

	// 引き継ぎのポップアップを開いているか
	private bool isMigrating = false;

	void Awake()
	{
		soundMgrIns = GameMgr.SoundMgrIns();

		recordCtrl	= transform.FindChild("Record").GetComponent<DataMigrationRecordCtrl>();
		readCtrl	= transform.FindChild("Read").GetComponent<DataMigrationReadCtrl>();
		buttonList	= new ButtonCtrl[] {
			transform.FindChild("ButtonRecord").GetComponent<ButtonCtrl>(),
			transform.FindChild("ButtonRead").GetComponent<ButtonCtrl>(),
			transform.FindChild("ButtonBack").GetComponent<ButtonCtrl>()
		};

		// 引き継ぎを閉じたらメニューのボタンを戻す
		recordCtrl.recordCloseEvent = () =>
		{
			ButtonsEnable(true);
		};
		readCtrl.readCloseEvent = () =>
		{
			ButtonsEnable(true);
		};
	}

	void Update()
	{
		AndroidBack();
	}

	private void AndroidBack()
	{
		// Escape, which Unity maps from the Android back key, acts as the back button only when no
		// popup is open.
		if( Input.GetKeyDown(KeyCode.Escape) == true )
		{
			if( isMigrating == false )
			{
				OnBackClick();
			}
		}
	}

	private void ButtonsEnable(bool myBool)
	{
		// isMigrating is always the inverse of the buttons' enabled state, so locking the buttons
		// also blocks the Escape shortcut.
		isMigrating = !myBool;
		for( int i = 0; i < buttonList.Length; i++ )
		{
			buttonList[i].Enable(myBool);
		}
	}

	//---------------------------------------------------------------
	// Clickイベント

	// 引き継ぎの記録ボタン
	public void OnRecordClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		// The menu is locked before the popup object is activated and opened; only the popup's
		// close event unlocks it.
		ButtonsEnable(false);
		recordCtrl.gameObject.SetActive(true);
		recordCtrl.OpenRecordPopup();
	}

	// 引き継ぎの読み込みボタン
	public void OnReadClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		ButtonsEnable(false);
		readCtrl.gameObject.SetActive(true);
		readCtrl.OpenReadPopup();
	}

	// 戻るボタン（タイトルへ戻る）
	public void OnBackClick()
	{
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		// Loads Title synchronously, right after starting the click sound.
		Application.LoadLevel("Title");
	}
}
