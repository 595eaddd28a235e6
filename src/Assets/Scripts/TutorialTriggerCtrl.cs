/*
 * Hidden trigger zone. When the player enters it, it reports its configured event type and icon
 * position to the registered callback, then destroys itself so each trigger fires only once.
 */
using UnityEngine;

public class TutorialTriggerCtrl : MonoBehaviour
{
	// delegate宣言
	public delegate void OnTriggerEvent(TutorialEventType.TYPE type, Vector2 pos);
	
	// イベントのコールバック
	public OnTriggerEvent onTriggerEvent;
	
	// チュートリアルイベント種別
	[SerializeField] private TutorialEventType.TYPE eventType;
	
	// アイコンを表示させる座標
	[SerializeField] private Vector2 iconPos;

	void Awake()
	{
		// スプライトを非表示に
		GetComponent<SpriteRenderer>().enabled = false;
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			// onTriggerEvent デリゲートに登録されている、TutorialCtrl スクリプトの、ShowTutorial関数を実行
			onTriggerEvent(eventType, iconPos);
			
			// イベント発生後に削除
			Destroy(gameObject);
			return;
		}
	}
}
