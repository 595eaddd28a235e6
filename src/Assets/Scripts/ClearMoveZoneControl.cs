/*
 * While the player is inside this trigger, disables its input and drives its velocity toward the
 * object named ClearZone. The trigger callbacks refresh the direction and the time in the zone,
 * and FixedUpdate applies them.
 */
using UnityEngine;


public class ClearMoveZoneControl : MonoBehaviour {
	Vector3 moveVector3;
	Vector2 moveVector2;
	public float moveSpeed;
	private GameObject target;
	private Vector3 clearPosition = Vector3.zero;
	private PlayerControl playerControl;

	private bool collisionFlag;

	private float enterTime;
	private float stayTime;
	// Use this for initialization
	void Start () {
		clearPosition = GameObject.Find("ClearZone").transform.position;
	}

	void FixedUpdate () {
		if (collisionFlag) {
			// Speed grows with time in the zone: with moveSpeed 4, half a second in gives speed 2
			// toward the clear position.
			target.rigidbody2D.velocity = moveVector2.normalized * moveSpeed * stayTime;
		}
	}

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.gameObject.tag == "Player") {
			enterTime = Time.time;
			target = collider.gameObject;
			target.GetComponent<PlayerControl>().PlayerControlDisable();
			moveVector2 = clearPosition -target.transform.position;
			collisionFlag = true;
		}
	}

	void OnTriggerStay2D(Collider2D collider){
		if (collider.gameObject.tag == "Player") {
			target = collider.gameObject;
			moveVector2 = clearPosition -target.transform.position;
			stayTime = Time.time - enterTime;
		}
	}

	void OnTriggerExit2D(Collider2D collider){
		if (collider.gameObject.tag == "Player") {
			collisionFlag = false;
		}
	}
}
