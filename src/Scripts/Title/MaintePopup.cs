/*
 * Maintenance notice popup. Awake clears the static IsNeededToShow flag and registers the Yes
 * button, Escape closes it when no tween is running, and the OK click forwards to OnYesClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaintePopup : PopupBase
{
	public static bool IsNeededToShow = false;

	protected override void Awake()
	{
		base.Awake();
		IsNeededToShow = false;
		buttonList = new List<ButtonCtrl>();
		buttonList.Add(transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>());
	}

	void Update()
	{
		if( Input.GetKeyDown(KeyCode.Escape) == true && isTweening == false)
		{
			Close();
		}
	}

	// OnClick
	public void OnClickMainteOk()
	{
		OnYesClick();
	}
}
