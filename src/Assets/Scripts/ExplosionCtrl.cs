/*
 * Deactivates its GameObject, rather than destroying it, when OnAnimationFinish is called.
 */
using UnityEngine;

//=================================
// アニメーション再生後に消えるワザ
//=================================
public class ExplosionCtrl : MonoBehaviour {
	void OnAnimationFinish(){
		gameObject.SetActive(false);
	}
}
