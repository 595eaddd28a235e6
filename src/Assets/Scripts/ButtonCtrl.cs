using UnityEngine;

//===============================
//	NGUI のボタンの入力、表示を切り替える
//===============================
public class ButtonCtrl : MonoBehaviour
{
	private UIButton uiButton = null;
	private BoxCollider collider = null;

	void Awake()
	{
		uiButton = GetComponent<UIButton>();
		collider = GetComponent<BoxCollider>();
	}

	public void Visible(bool myBool)
	{
		this.gameObject.SetActive(myBool);
	}

	public void Enable(bool myBool)
	{
		uiButton.enabled = myBool;
		collider.enabled = myBool;
	}
}
