/*
 * Calls onClear when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class ClearZoneControl : MonoBehaviour {

	public delegate void ClearHandler();
	public ClearHandler onClear;

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.gameObject.tag == "Player") {
			onClear.Invoke();
		}
	}
}
