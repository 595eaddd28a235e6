using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup opened and closed by a scale tween, with its buttons locked while tweening.
/// </summary>
public class PopupBase : MonoBehaviour {

	//開く、閉じるアニメーションのスクリプト
	protected TweenScale tween;


	protected IList<ButtonCtrl> buttonList;

	//閉じるを押された時にやること用デリゲート
	public delegate void DelegateFunction();

	//閉じる時に呼び出す関数を入れるためのデリゲート
	public DelegateFunction onCloseComp; 

		
	/// <summary>
	/// 開いているかどうか
	/// </summary>
	public bool isOpen{ get; protected set; }
	 
	//開く時アニメーションか
	protected bool isOpenTween;


	//アニメーション中か
	protected bool isTweening;






	//サウンド管理スクリプト
	protected SoundMgr soundMgrIns;


	/// <summary>
	/// Starts at scale zero and hidden, so the forward tween in Open grows it from nothing.
	/// </summary>
	protected virtual void Awake(){
		//初期位置
		transform.localPosition = Vector2.zero;

		//初期スケール
		transform.localScale = Vector2.zero;

		//初期状態は非表示
		gameObject.SetActive (false);

		//初期状態は閉じてる
		isOpen = false;

		//開く、閉じるアニメーションのスクリプトを取得
		tween = GetComponent<TweenScale >();


	}


	/// <summary>
	/// soundMgrIns is only set here, so the click handlers need Start to have run first.
	/// </summary>
	void Start () {
		//サウンド制御スクリプトを取得
		soundMgrIns = GameMgr.SoundMgrIns ();
	}

	//ボタン入力を全部止める、戻す時に使う
	protected void ButtonsEnable(bool myBool){

		// Subclasses must set buttonList before Open or Close run. If they don't, this throws on
		// null.
		for (int i = 0; i < buttonList.Count; i++) {
			buttonList [i].Enable (myBool);
		}
	}


	/// <summary>
	/// 閉じる
	/// </summary>
	protected void Close(){
		// With isOpenTween false, OnTweenComp hides the popup and calls onCloseComp, which must be
		// set by then.
		isOpenTween = false;

		//ボタンを押せなくする
		ButtonsEnable (false);

		//閉じるアニメーション
		tween.PlayReverse();	

		//アニメーション中にする
		isTweening = true;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open(){

		//非表示になってる状態で実行されたら表示する
		gameObject.SetActive (true);

		isOpenTween = true;

		// Buttons stay locked until OnTweenComp sees the open tween finish.
		ButtonsEnable (false);

		//開くアニメーション
		tween.PlayForward();

		//アニメーション中にする
		isTweening = true;

		//開いている状態にする
		isOpen = true;


	}

	//はいボタンを押した時
	public void OnYesClick(){
		//クリック音を鳴らす
		soundMgrIns.PlaySE (SoundMgr.SE_TYPE.CLICK);

		Close ();
	}
	//戻るボタンを押した時
	public void OnReturnClick(){
		soundMgrIns.PlaySE (SoundMgr.SE_TYPE.CANCEL);

		Close ();
	}


	/// <summary>
	/// アニメーションが終わった時に呼ばれるメソッド
	/// </summary>
	public void OnTweenComp(){

		//開くアニメーションかどうか
		if (isOpenTween) {

			//閉じる、戻るボタンを押せる状態にする
			ButtonsEnable (true);

		} else {//閉じるアニメーション

			//非表示にする
			gameObject.SetActive (false);

			//閉じた状態にする
			isOpen = false;

			//閉じた時にやりたい関数を呼び出す
			onCloseComp();
		}

		//アニメーション状態を解除
		isTweening = false;
	}

}
