/*
 * Quit-confirmation popup that keeps its own open state. Open activates it, disables both buttons
 * and plays the scale tween forward. After opening, OnTweenComp re-enables the buttons; after
 * closing, it hides the popup, clears isOpen and calls delegateFunc. No and Escape close the
 * popup. Yes schedules the object's destruction, and only then does OnDestroy quit the app.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupQuitAppCtrl : MonoBehaviour
{
	public delegate void DelegateFunction();
	public DelegateFunction		delegateFunc;

	private bool				_isOpen = false;

	private TweenScale			tween = null;
	private bool				isTweening = false;
	private IList<ButtonCtrl>	buttonList = null;

	private bool				isOpenTween = false;

	// quit appか OnYesClick()
	private bool		isQuitApp = false;


	//---------------------------------------------------------------
	// プロパティ

	// Is open 開いてるなら true
	public bool isOpen{
		get{ return _isOpen; }
	}


	//---------------------------------------------------------------
	void Awake()
	{
		transform.localScale = Vector2.zero;
		gameObject.SetActive(false);
		tween = GetComponent<TweenScale>();

		// ボタンの設定
		buttonList = new List<ButtonCtrl>();
		buttonList.Add( transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>() );
		buttonList.Add( transform.FindChild("ButtonNo").GetComponent<ButtonCtrl>() );
	}

	void Update()
	{
		if( Input.GetKeyDown(KeyCode.Escape) == true && isTweening == false)
		{
			Close();
		}
	}

	public void Open()
	{
		gameObject.SetActive(true);
		_isOpen			= true;
		isOpenTween		= true;
		ButtonsEnable(false);

		tween.PlayForward();
		// While isTweening is true, Update ignores Escape, so a second press cannot start a close
		// in the middle of a tween.
		isTweening = true;
	}

	// OnClick
	public void OnYesClick()
	{
		GameMgr.SoundMgrIns().PlaySE(SoundMgr.SE_TYPE.CLICK, false, false);
		isQuitApp = true;
		// Destroyed after 0.3 seconds. Setting isQuitApp just before makes OnDestroy call
		// Application.Quit; destruction for any other reason does not quit.
		Destroy( gameObject, 0.3f );
	}
	public void OnNoClick()
	{
		Close();
	}

	// OnTweenFinished
	public void OnTweenComp()
	{
		if( isOpenTween == true )
		{
			ButtonsEnable(true);
		}
		else
		{
			this.gameObject.SetActive(false);
			_isOpen			= false;
			delegateFunc();
		}
		isTweening = false;
	}

	public void OnDestroy()
	{
		if (isQuitApp == false) return;
		Application.Quit();
	}

	private void ButtonsEnable(bool myBool)
	{
		for( var i=0; i<buttonList.Count; i++ ){
			buttonList[i].Enable(myBool);
		}
	}

	private void Close()
	{
		GameMgr.SoundMgrIns().PlaySE(SoundMgr.SE_TYPE.CANCEL, false, false);
		isOpenTween = false;
		tween.PlayReverse();
		isTweening = true;
	}
}
