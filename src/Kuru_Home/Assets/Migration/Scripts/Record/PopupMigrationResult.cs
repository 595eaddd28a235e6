/*
 * Popup that shows a migration code and password: Awake finds the two labels and the single Yes
 * button for PopupBase, and SetResult writes the given strings into those labels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 引き継ぎコードとパスワードを表示するポップアップ
/// </summary>
public class PopupMigrationResult : PopupBase
{
	private UILabel labelCode;
	private UILabel labelPass;

	protected override void Awake()
	{
		base.Awake();

		labelCode = transform.FindChild("LabelCode").GetComponent<UILabel>();
		labelPass = transform.FindChild("LabelPass").GetComponent<UILabel>();

		buttonList = new List<ButtonCtrl>();
		buttonList.Add(transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>());
	}

	public void SetResult(string relationCode, string password)
	{
		labelCode.text = relationCode;
		labelPass.text = password;
	}
}
