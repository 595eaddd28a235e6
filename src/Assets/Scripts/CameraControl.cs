/*
 * Moves the camera straight down each frame at a speed set by its mode, and stores the change in
 * moveAmountY so other scripts can move by the same amount. In STOP the position stays where it is
 * and moveAmountY reads 0. The Scroll methods only switch modes. ScrollStart also turns on
 * scrolling and player following, and the two public flags can turn these off again afterwards.
 */
using UnityEngine;

//=================================================
// メインカメラ＆背景のスクロール (ステージは下へ進む)
// 子の DeadLineLaser もカメラと一緒に動く
//=================================================
public class CameraControl : MonoBehaviour {

	private enum MODE{
		STOP,
		PRE_START,	// スタート地点まで降りる
		SCROLL,		// ゲーム中のスクロール
		NEXT		// 次のステージへ降りる
	}

	// 追いかけるプレイヤ
	public GameObject target;
	// プレイヤを追いかけるか
	public bool targetFollowFlag;
	// スクロールするか
	public bool scrollEnableFlag;

	[SerializeField]
	private float preStartSpeed = 10.0f;
	[SerializeField]
	private float scrollSpeed = 1.0f;
	[SerializeField]
	private float nextSpeed = 10.0f;
	// プレイヤがカメラの中心からこれ以上下に行かないようにする距離
	[SerializeField]
	private float followDistance = 2.0f;

	private MODE mode = MODE.STOP;

	// このフレームの移動量
	public float moveAmountY{ get; private set; }

	void Update(){
		Vector3 pos = transform.position;
		float posY = pos.y;

		switch( mode ){
		case MODE.PRE_START:
			posY -= preStartSpeed * Time.deltaTime;
			break;
		case MODE.SCROLL:
			if( scrollEnableFlag ){
				posY -= scrollSpeed * Time.deltaTime;
			}
			// Keeps the target at most followDistance below the centre. With followDistance 2, a
			// camera at y 0 and a target at -3.5 snap the camera to -1.5, and moveAmountY then
			// includes that jump.
			if( targetFollowFlag && target != null && target.transform.position.y < posY - followDistance ){
				posY = target.transform.position.y + followDistance;
			}
			break;
		case MODE.NEXT:
			posY -= nextSpeed * Time.deltaTime;
			break;
		}

		moveAmountY = posY - pos.y;
		transform.position = new Vector3(pos.x, posY, pos.z);
	}

	public void ScrollStop(){
		mode = MODE.STOP;
	}

	public void ScrollPreStart(){
		mode = MODE.PRE_START;
	}

	public void ScrollStart(){
		scrollEnableFlag = true;
		targetFollowFlag = true;
		mode = MODE.SCROLL;
	}

	public void ScrollNext(){
		mode = MODE.NEXT;
	}
}
