/*
 * Controls an NGUI button on the same object: Visible shows or hides the whole object, and Enable
 * switches only the UIButton component that Awake looked up, so it needs Awake to have run.
 */
using UnityEngine;

//===============================
//	NGUI のボタンの入力、表示を切り替える
//===============================
public class ButtonCtrl : MonoBehaviour
{
	private UIButton uiButton = null;

	void Awake()
	{
		uiButton = GetComponent<UIButton>();
	}

	public void Visible(bool myBool)
	{
		this.gameObject.SetActive(myBool);
	}

	// PopupErrorCtrl のように UIButton.enabled を直接戻す所もあるので、ボタンの enabled だけを切り替える
	public void Enable(bool myBool)
	{
		uiButton.enabled = myBool;
	}
}
