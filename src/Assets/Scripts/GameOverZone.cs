/*
 * Calls onGameOver when an object tagged Player enters this trigger, and shows or hides a child
 * named Laser, which starts hidden.
 */
using UnityEngine;

public class GameOverZone : MonoBehaviour {

	public delegate void GameOverHandler();
	public GameOverHandler onGameOver;

	private GameObject laser;

	void Awake(){
		laser = transform.FindChild("Laser").gameObject;
		laser.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.gameObject.tag == "Player") {
			onGameOver.Invoke();
		}
	}

	public void LaserVisible(bool isVisible){
		laser.SetActive(isVisible);
	}
}
