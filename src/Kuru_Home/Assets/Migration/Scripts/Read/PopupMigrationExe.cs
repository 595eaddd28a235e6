/*
 * Popup where the player types a migration code and password; Awake registers its two buttons in
 * buttonList for PopupBase. Yes copies both inputs into code and pass before OnYesClick. isReturn
 * records which button closed the popup, so these properties can be read afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 引き継ぎコードとパスワードを入力して実行するポップアップ
/// </summary>
public class PopupMigrationExe : PopupBase
{
	// 戻るで閉じたか
	public bool isReturn { get; private set; }

	// 入力された引き継ぎコード、パスワード
	public string code { get; private set; }
	public string pass { get; private set; }

	private UIInput inputCode;
	private UIInput inputPass;

	protected override void Awake()
	{
		base.Awake();

		inputCode = transform.FindChild("InputCode").GetComponent<UIInput>();
		inputPass = transform.FindChild("InputPass").GetComponent<UIInput>();

		buttonList = new List<ButtonCtrl>();
		buttonList.Add(transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonReturn").GetComponent<ButtonCtrl>());
	}

	// OnClick はい
	public void OnClickExeYes()
	{
		isReturn = false;
		code = inputCode.value;
		pass = inputPass.value;
		OnYesClick();
	}

	// OnClick 戻る
	public void OnClickExeReturn()
	{
		isReturn = true;
		OnReturnClick();
	}
}
