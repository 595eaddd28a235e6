/*
 * Error popup whose text is set through SetContext. Its close button stays disabled until
 * OnTweenComp sees the opening tween finish. Closing plays the tween in reverse, and once that
 * ends OnTweenComp hides the object and invokes popupEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupErrorCtrl : PopupBase
{
	public delegate void PopupEvent();
	public PopupEvent popupEvent;

	private UILabel labelContext;
	private UIButton buttonClose;

	protected override void Awake()
	{
		//--------------------------------------------------------------------------
		base.Awake();

		labelContext = transform.FindChild("LabelContext").GetComponent<UILabel>();

		// ボタンの設定
		buttonList = new List<ButtonCtrl>();
		buttonClose = transform.FindChild("ButtonClose").GetComponent<UIButton>();
		buttonList.Add( buttonClose.GetComponent<ButtonCtrl>() );
		// Starts disabled so the popup cannot be closed while it is still opening.
		buttonClose.enabled = false;
	}

	public void SetContext(string context)
	{
		labelContext.text = context;
	}

	public void OnClose()
	{
		GameMgr.SoundMgrIns().PlaySE(SoundMgr.SE_TYPE.CANCEL, false, false);
		isOpenTween = false;
		buttonClose.enabled = false;
		tween.PlayReverse();
	}

	public void OnTweenComp()
	{
		if( isOpenTween == true )
		{
			buttonClose.enabled = true;
		}
		else
		{
			gameObject.SetActive(false);
			popupEvent();
		}
	}
}
