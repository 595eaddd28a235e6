/*
 * Controls one stage-select button. Awake caches its label, background, collider, circle markers
 * and UIButton. Enable switches clicking on or off, and when enabling it shows the circle markers
 * only for the stage flagged by IsCurrentLastStage.
 */
using UnityEngine;

public class SelectButtonCtrl : MonoBehaviour
{
	private const float SCALE = 1.2f;

	/// <summary>
	/// ラベルのtransform
	/// </summary>
	private Transform			labelTrans	=	null;
	/// <summary>
	/// ボタンクリッカ
	/// </summary>
	private UIButton			uiButton	=	null;
	/// <summary>
	/// ラベル
	/// </summary>
	private UILabel				uiLabel		=	null;
	/// <summary>
	/// 背景
	/// </summary>
	private UISprite			uiSprite	=	null;

	private BoxCollider			collider	=	null;

	/// <summary>
	/// 丸いのもの
	/// </summary>
	private GameObject			circle;
	/// <summary>
	/// 光ってる丸いもの
	/// </summary>
	private GameObject			circle_light;
	/// <summary>
	/// 今ののステージである
	/// </summary>
	private bool isCurrentLast;

	void Awake()
	{
		uiLabel		=	transform.FindChild("Label").GetComponent<UILabel>();
		uiSprite 	=	transform.FindChild("Background").GetComponent<UISprite>();
		collider	=	GetComponent<BoxCollider>();
		labelTrans 	=	transform.FindChild("Label");
		circle 		=	transform.FindChild("Circle").gameObject;
		circle_light = transform.FindChild("Circle_light").gameObject;
		uiButton = GetComponent<UIButton>();
	}
	public void Visible(bool myBool)
	{
		this.gameObject.SetActive(myBool);
	}

	public void Enable(bool myBool)
	{
		if( myBool == true )
		{
			// The circles follow the flag from IsCurrentLastStage, so that call must come first.
			// Disabling leaves the circles as they were.
			circle.SetActive(isCurrentLast);
			circle_light.SetActive(isCurrentLast);
			// Switches to the B bar sprite and keeps the inverted or normal variant that the
			// current sprite name has.
			uiSprite.spriteName = uiSprite.spriteName.Contains("Inverted") ? "SelectBarBInverted" : "SelectBarB";
		}
		uiButton.enabled 	= myBool;
		collider.enabled 	= myBool;
	}

	public void IsCurrentLastStage(bool myBool){
		this.isCurrentLast = myBool;
	}

	public void OnButtonPress(){
		// The label grows to 1.2 while pressed and returns to 1 on release, but only while the
		// button is enabled.
		if(uiButton.enabled == true){
			labelTrans.localScale = new Vector2( SCALE, SCALE );
		}
	}

	public void OnButtonRelease(){
		if(uiButton.enabled == true){
			labelTrans.localScale = Vector2.one;
		}
	}
}
