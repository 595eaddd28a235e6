using UnityEngine;

public class NonUITouhJudge : MonoBehaviour {
	private PlayerControl player;
	void Start(){
		player = GameMgr.ObjectMgrIns().player.GetComponent<PlayerControl>();
	}

	void OnPress(bool isPressed){
		player.TouchEnable();
	}
}
