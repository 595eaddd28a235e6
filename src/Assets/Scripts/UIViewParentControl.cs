/*
 * In-stage display of the stage label and up to three collected-star icons. Awake creates and
 * loads the game manager when the scene starts without one, then finds PointItemView1 to 3 and
 * LabelStage by name.
 */
using UnityEngine;

public class UIViewParentControl : MonoBehaviour
{
	// 獲得
	public int point{ get; private set; }

	private GameObject pauseButton;
	public string pointItemSpriteName;
	private UISprite[] pointItemViewSprites = new UISprite[3];
	private UILabel labelStageNum;

	private SoundMgr soundMgrIns;

	// Use this for initialization
	void Awake()
	{
		
		if(GameMgr.GetIns() == null)
		{
			// ゲームマネージャがない場合は作成していない時の作成
			GameMgr.CreateIns();
			GameMgr.GetIns().CreateMgrIns();
			
			// データー形式が変わったりしたら落ちます
			GameMgr.DataMgrIns().LoadFromLocal();
		}
		
		soundMgrIns = GameMgr.SoundMgrIns();
		
		// インスペクターで取れないので仕方なく Find
		for (int i = 0; i < 3; i++)
		{
			string itemName = "PointItemView" + (i + 1);
			pointItemViewSprites[i] = transform.Find(itemName).gameObject.GetComponent<UISprite>();
			
		}
		
		labelStageNum = transform.FindChild ("LabelStage").GetComponent<UILabel>();
	}
	
	// Use this for initialization
	void Start()
	{
		// The count returns to 0 each time the scene starts.
		point = 0;
	}
	
	public void PointVisible(bool myBool)
	{
		for (int i = 0; i < 3; i++)
		{
			pointItemViewSprites[i].gameObject.SetActive(myBool);
		}
		
	}
	
	public void SetStageNum(int stageNum)
	{
		if(stageNum == 0)
		{
			// Stage 0 is the tutorial; any other number shows as, for example, STAGE5.
			labelStageNum.text = "チュートリアル";
		}
		else
		{
			labelStageNum.text = "STAGE" + stageNum.ToString();
		}
	}
	
	public void AddPoint()
	{
		
		soundMgrIns.PlaySE(SoundMgr.SE_TYPE.GET_STAR,false,true);
		point++;
		// The first star fills slot 0 and the third fills slot 2.
		pointItemViewSprites[point - 1].spriteName = pointItemSpriteName;
	}
}
