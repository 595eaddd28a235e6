/*
 * Awards one point through UIViewParentControl when the player touches this item, then plays its
 * animation and destroys itself when OnAnimationFinish is called.
 */
using UnityEngine;



public class PointItemControl : MonoBehaviour {
	private UIViewParentControl uiViewParentControl;
	Animator anim;
	// Use this for initialization
	void Start () {
		uiViewParentControl = GameObject.Find ("UIViewParent").GetComponent<UIViewParentControl>();
		anim = GetComponent<Animator>();
		anim.enabled = false;
	}

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.gameObject.tag == "Player") {
			// Disabling the collider first keeps one pickup from scoring twice.
			GetComponent<BoxCollider2D>().enabled = false;
			uiViewParentControl.AddPoint();
			anim.enabled = true;
		}
	}

	//アニメーションの最後コールバック
	void OnAnimationFinish(){
		Destroy(gameObject);
	}
}
