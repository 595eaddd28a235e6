/*
 * Pulses the alpha of the attached light-grey sprite between 0 and 1 with an iTween value tween
 * that ping-pongs every half second.
 */
using UnityEngine;
using System.Collections;

//========================================
// 「・・・・・」の部分の透明度を上下させる処理
//========================================
public class DashedLineCtrl : MonoBehaviour {

	private Hashtable mytable;
	private SpriteRenderer spRenderer;

	void Awake(){
		mytable = new Hashtable();
		mytable.Add("from",0f);
		mytable.Add("to",1f);
		mytable.Add("time", 0.5f);
		mytable.Add("looptype", iTween.LoopType.pingPong);
		mytable.Add("easetype", iTween.EaseType.easeOutQuad);
		mytable.Add("onupdate", "OnUpdate");
		spRenderer = GetComponent<SpriteRenderer>();
	}

	void OnEnable(){
		// Stopping any running value tween first keeps a re-enable from stacking a second tween.
		iTween.Stop(gameObject, "value");
		iTween.ValueTo( gameObject, mytable );
	}
	
	void OnUpdate(float value){
		spRenderer.color = new Color(0.9f,0.9f,0.9f,value);
	}
}
