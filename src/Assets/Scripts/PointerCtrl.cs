/*
 * Pulsing pointer sprite that loops a 0-to-1 iTween value each time it is enabled, and hides
 * itself when the player touches it.
 */
using UnityEngine;
using System.Collections;

public class PointerCtrl : MonoBehaviour {

	private Hashtable mytable;

	// Use this for initialization
	void Awake()
	{
		mytable = new Hashtable ();
		
		mytable.Add ("from", 0.0f);
		mytable.Add ("to", 1.0f);
		mytable.Add ("time", 1.0f);
		mytable.Add ("delay", 0.3f);
		mytable.Add ("looptype", iTween.LoopType.loop);
		mytable.Add ("easetype", iTween.EaseType.easeOutQuad);
		mytable.Add ("onupdate", "OnUpdate");
	}
	
	void OnEnable () 
	{
		GetComponent<SpriteRenderer>().color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		
		// Stops any running value tween first, so enabling again does not stack a second loop.
		iTween.Stop (gameObject, "value");
		iTween.ValueTo (gameObject, mytable); // ここでiTween.ValueToメソッドにハッシュを渡す。
	}
	
	/// <summary>
	/// フレーム毎にしたい処理を書くメソッド
	/// </summary>
	/// <param name="value">On updateメソッドで呼ばれるメソッドの引数と、mytableのfrom, toで指定した値で補完する数値</param>
	private void OnUpdate(float value) {
		// Value 0 gives scale 2 and alpha 0; value 1 gives scale 1 and full opacity.
		transform.localScale = Vector2.one * (2.0f - value);
		GetComponent<SpriteRenderer>().color = new Color (1.0f, 1.0f, 1.0f, value);
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			gameObject.SetActive (false);
		}
	}
}
