/*
 * Arms the player's touch handling whenever this object receives OnPress, whether pressed or
 * released.
 */
using UnityEngine;

public class NonUITouchJudge : MonoBehaviour {
	private PlayerControl player;
	void Start(){
		player = GameMgr.ObjectMgrIns().player.GetComponent<PlayerControl>();
	}

	void OnPress(bool isPressed){
		player.TouchEnable();
	}
}
