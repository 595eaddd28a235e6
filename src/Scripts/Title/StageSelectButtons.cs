/*
 * Builds the 21 stage-select buttons at runtime and tracks which ones are open. CreateButtons
 * alternates left and right prefabs, labels each one, tags it with a ButtonIndex and routes its
 * click to OnStageButtonClick, then sizes the drag collider to cover every row. ButtonEnable
 * stores each open flag, so ButtonsEnable(true) can restore the flags after a global disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelectButtons : MonoBehaviour
{
	private IList<bool>					isOpenList		= null;
	private IList<SelectButtonCtrl>		selectButtonList= null;


	void Awake()
	{
		CreateButtons();
		ButtonsEnable(false);
	}


	private void CreateButtons()
	{
		MonoBehaviour monoBehaviourToAssign = GetComponent<StageSelectButtons>();

		int originPosY = 170;
		int space = 130;
		int spaceV = 20;
		selectButtonList = new List<SelectButtonCtrl>();
		isOpenList = new List<bool>();

		for (int i = 0; i < 21; ++i)
		{
			GameObject buttonObj;

			// Stageを敷く
			if (i % 2 == 0) {
				buttonObj = Instantiate (Resources.Load ("Prefab/Title/ButtonStageSelectLeft")) as GameObject;
			} else {
				buttonObj = Instantiate (Resources.Load ("Prefab/Title/ButtonStageSelectRight")) as GameObject;
			}

			Transform Trans = buttonObj.transform;
			Trans.parent = this.gameObject.transform;
			Trans.localScale = new Vector2(1.0f, 1.0f);
			// Even indices go left at x -140 and odd ones right at x 140, and each index drops
			// half a row of 150 units. Index 0 sits at y 170, index 1 at 95 and index 20 at -1330.
			Trans.localPosition = new Vector2 (-140+(280)* (i%2) , originPosY - (space + spaceV) * i * 0.5f );
			// チュートリアル
			if (i == 0) {
				Trans.FindChild("Label").GetComponent<UILabel> ().text = "OP,TUTORIAL";
			}
			else {
				Trans.FindChild ("Label").GetComponent<UILabel> ().text = "STAGE" + i.ToString();
			}
			// 起こった時にスクリプトでindexを渡るためにちょっとした小細工
			var buttonIndex = buttonObj.AddComponent<ButtonIndex> ();
			buttonIndex.index = i;


			// The click is bound by method name to OnStageButtonClick on this component. That
			// method reads the ButtonIndex of UIButton.current to tell which stage was pressed.
			EventDelegate temp = new EventDelegate ();
			temp.target = monoBehaviourToAssign;
			temp.methodName = "OnStageButtonClick";
			buttonObj.GetComponent<UIButton> ().onClick.Add (temp);
			selectButtonList.Add (buttonObj.GetComponent<SelectButtonCtrl> ());
			isOpenList.Add (false);
		}

		BoxCollider myCollider = transform.Find("DragablePanel").GetComponent<BoxCollider>();
		// Covers the span from the first to the last button plus one row: |170 - (-1330)| + 150 =
		// 1650, centred at 170 - 825 + 75 = -580.
		float buttonDistanceY = Mathf.Abs( selectButtonList[0].transform.localPosition.y - selectButtonList[20].transform.localPosition.y ) + (space+spaceV);
		myCollider.size = new Vector3(768.0f, buttonDistanceY, 0.0f);
		myCollider.center = new Vector3(0.0f, originPosY - buttonDistanceY*0.5f + (space+spaceV)*0.5f, 0.0f);
	}


	public void ButtonEnable(int index, bool isOpen)
	{
		isOpenList[index] = isOpen;
		selectButtonList[index].Enable( isOpen );
	}

	public void SetStarNum(int index, int starNum)
	{
		// Activates children Star_1 up to Star_starNum. A starNum of 0 or less activates none, and
		// stars that are already active are never hidden.
		for( var i=0; i<starNum; i++ ){
			selectButtonList[index].transform.FindChild( "Star_" + (i+1).ToString() ).gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// 現在の最新ステージ
	/// </summary>
	/// <param name="index">Index.</param>
	public void CurrentLastStage (int index)
	{
		Debug.Log("現在の最新ステージ : " + index);
		for(int i = 0; i < selectButtonList.Count; i++){
			if(i == index){
				selectButtonList[i].IsCurrentLastStage(true);
			}else{
				selectButtonList[i].IsCurrentLastStage(false);
			}
		}
	}

	public void ButtonsEnable(bool myBool)
	{
		if( myBool == true )
		{
			for( var i=0; i<selectButtonList.Count; i++){
				selectButtonList[i].Enable( isOpenList[i] );
			}
		}
		else
		{
			for( var i=0; i<selectButtonList.Count; i++){
				selectButtonList[i].Enable( false );
			}
		}
	}


	/// <summary>
	/// シーン名設定はゲームボタン.
	/// </summary>
	public void OnStageButtonClick()
	{
		GameMgr.SoundMgrIns().PlaySE(SoundMgr.SE_TYPE.SELECTED, false, false);

		// Index 0 loads the opening scene without stopping the BGM. Any other index stops the BGM
		// and loads the scene named "stage" plus that index.
		if( UIButton.current.GetComponent<ButtonIndex>().index == 0 )
		{
			Application.LoadLevel("OpeningNew");
		}
		else
		{
			GameMgr.SoundMgrIns().StopBGM ();
			Application.LoadLevel("stage" + UIButton.current.GetComponent<ButtonIndex>().index );
		}
	}
}
