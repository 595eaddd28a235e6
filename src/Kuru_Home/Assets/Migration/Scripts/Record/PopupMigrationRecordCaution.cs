/*
 * Warning shown before recording migration data. Yes sets isResultView, runs PopupBase's
 * OnYesClick and then the onClickYes delegate, which must be assigned or the call throws.
 * ResetIsResult clears the flag so the popup can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 引き継ぎ記録の注意ポップアップ
/// </summary>
public class PopupMigrationRecordCaution : PopupBase
{
	//はいを押された時にやること
	public DelegateFunction onClickYes;

	/// <summary>
	/// 結果表示に移行するか(閉じても引き継ぎを終わらない)
	/// </summary>
	public bool isResultView { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		buttonList = new List<ButtonCtrl>();
		buttonList.Add(transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonReturn").GetComponent<ButtonCtrl>());
	}

	// OnClick はい
	public void OnClickRecordYes()
	{
		isResultView = true;
		OnYesClick();
		onClickYes();
	}

	public void ResetIsResult()
	{
		isResultView = false;
	}
}
