/*
 * Pulls the player body toward the point where a touch began. Update reads InputCtrl and drives
 * the tap marker and gravity sound, and FixedUpdate adds velocity toward that point during the
 * touch and for a tail after release. Input is read only while isTouched, set by TouchEnable, and
 * isPlayerTouchEnable are both true, and each release clears isTouched. Collisions play a particle
 * burst and a hit sound scaled by impact speed.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {

	private enum ACTION_STATUS{
		NONE,
		START,
		DURING,
		END
	}

	public Vector2 tapStartPositionWorld {get;private set;}

	private GameObject tapEffectObj;
	private Vector2 defaultScaleOfTapEffectObj;

	public GameObject colEffectPrefab;
	private GameObject colEffectObj;
	public float rotateAngleRight = -360.0f;
	public float rotateAngleLeft  = 360.0f;

	public GameObject accelEffectPrefab;
	public float AccelEffectEnableSpeed = 15.0f;
	

	private GameObject colParticle;
	private ParticleSystem colParticleSystem;

	private Vector2 tapPositionWorld;
	private float tapStartSeconds;
	private float tapEndSeconds;
	private Vector2 moveVector;

	private ACTION_STATUS actionStatus;
	private ACTION_STATUS tempActionStatus;

	private bool isPlayerTouchEnable;
	public bool CanTouch { get{ return isTouched && isPlayerTouchEnable; } }
	private bool isTouched;
	private bool isDowned;

	private InputCtrl inputCtrl;
	private SoundMgr soundMgrIns;

	void Awake(){
		tapStartPositionWorld = Vector2.zero;
	}
	
	void Start(){
		inputCtrl = GetComponent<InputCtrl>();
		soundMgrIns = GameMgr.SoundMgrIns();
		tapEffectObj = GameMgr.ObjectMgrIns().tapEffect;
		tapEffectObj.gameObject.SetActive(true);
		tapEffectObj.renderer.enabled = false;
		defaultScaleOfTapEffectObj = tapEffectObj.transform.localScale;

		colEffectObj = Instantiate(colEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		colEffectObj.renderer.enabled = false;

		colParticle = GameMgr.ObjectMgrIns().collisionEffect;
		colParticle.SetActive(true);
		// Parenting the particles to the player keeps them with it, and order -1 on the Player
		// layer draws them behind that layer's order-0 renderers.
		colParticle.transform.parent = gameObject.transform;
		colParticleSystem = colParticle.GetComponent<ParticleSystem>();
		colParticleSystem.Stop();
		colParticleSystem.renderer.sortingLayerName = "Player";
		colParticleSystem.renderer.sortingOrder = -1;
	}
	
	void Update () {

		// Measured from the last DOWN, so during END it keeps growing and sets the release tail in
		// FixedUpdate.
		float nowSeconds = Time.time - tapStartSeconds;

		if( isTouched && isPlayerTouchEnable ){
			switch( inputCtrl.type ){
				case( InputCtrl.TYPE.DOWN ):
					isDowned = true;
					tapStartPositionWorld = Camera.main.ScreenToWorldPoint(inputCtrl.nowPos);
					tapStartSeconds = Time.time;
					tapEffectObj.SetActive(true);
					tapEffectObj.renderer.enabled = true;
					tapEffectObj.transform.position = tapStartPositionWorld;
					tapEffectObj.transform.localScale = defaultScaleOfTapEffectObj;
					soundMgrIns.PlaySE( SoundMgr.SE_TYPE.GRAVITY, true );
					actionStatus = ACTION_STATUS.START;
					break;
					
				case( InputCtrl.TYPE.UP ):
					TouchEnd();
					break;
					
				case( InputCtrl.TYPE.PRESS ):
				case( InputCtrl.TYPE.STAY ):
					// Press and stay frames count only after a DOWN was handled since the last
					// release or reset.
					if( isDowned == false ){ break; }
					if( nowSeconds <= 1.0f ){
						// col reaches 1 (white) at 0.2 seconds and keeps rising to 5 at one
						// second, after which the colour is left alone.
						float col = nowSeconds * 5;
						tapEffectObj.GetComponent<SpriteRenderer>().color = new Color(col, col, col);
					}
					actionStatus = ACTION_STATUS.DURING;
					break;
			}
		}
		if( actionStatus == ACTION_STATUS.END ){
				// The shrink step grows with time since release. At 0.4 s, each axis loses 0.01
				// per frame, and once the x scale is at or below 0.02 the marker is hidden, the
				// sound stops and the state returns to NONE; the two-argument Vector3 also sets
				// the z scale to 0.
				if( tapEffectObj.transform.localScale.x > (Time.time - tapEndSeconds)*0.05f ){
						tapEffectObj.transform.localScale = 
							new Vector3( tapEffectObj.transform.localScale.x - (Time.time - tapEndSeconds)*0.025f,
										tapEffectObj.transform.localScale.y - (Time.time - tapEndSeconds)*0.025f );

				}else{
						tapEffectObj.renderer.enabled = false;
						soundMgrIns.StopSE( SoundMgr.SE_TYPE.GRAVITY );
						actionStatus = ACTION_STATUS.NONE;
				}
		}
	}
	//-----------------------------------------
	//入力終了時の処理。次フレームには移動処理が入る
	//-----------------------------------------
	private void TouchEnd(){
		actionStatus = ACTION_STATUS.END;
		tapEndSeconds = Time.time;
		isTouched = false;
		isDowned = false;
	}

	//-----------------------------------------
	//入力終了時の処理。クリア時などの特殊演出用
	//-----------------------------------------
	public void ForceTouchEnd(){
		TouchEnd();
		// A zero scale makes the END branch hide the marker at its first check instead of
		// shrinking it.
		tapEffectObj.transform.localScale = Vector2.zero;
	}
	
	void FixedUpdate () {
		float nowSeconds = Time.time - tapStartSeconds;
		switch( actionStatus ){
			// DURING reaches the 1.5 cap after one second of holding. END's factor of 0.03 means
			// that two seconds after the touch began, each step adds only 0.06.
			case( ACTION_STATUS.START): SpeedUp(nowSeconds * 1.3f); break;
			case( ACTION_STATUS.DURING): SpeedUp(nowSeconds * 1.5f); break;
			case( ACTION_STATUS.END): SpeedUp(nowSeconds * 0.03f); break;
			case( ACTION_STATUS.NONE): break;
			default: break;
		}
	}
	
	private void SpeedUp(float speed){

		// The cap limits the push per physics step, not the body's speed, since the push is added
		// to the existing velocity.
		if(speed > 1.5f){ speed = 1.5f; }
		
		// If the body sits exactly on the tap point, the normalized vector is zero, so nothing is
		// added and the left spin is chosen.
		moveVector = tapStartPositionWorld -(Vector2)transform.position;
		moveVector = moveVector.normalized;
		rigidbody2D.velocity = rigidbody2D.velocity + moveVector * speed; 

		if (moveVector.x > 0) {
			rigidbody2D.angularVelocity = rotateAngleRight;
		}else {
			rigidbody2D.angularVelocity = rotateAngleLeft;
		}
		
	}

	void OnCollisionEnter2D(Collision2D col){
		Vector3 hitPos;
		hitPos.x = col.contacts[0].point.x;
		hitPos.y = col.contacts[0].point.y;
		hitPos.z = 0;

		colParticle.transform.position = hitPos;

		// Tiers by relative speed: above 15 high, above 7 mid, above 1 low, otherwise low with
		// smaller particles; a hit at speed 10 takes the mid tier.
		if (col.relativeVelocity.magnitude > 15.0f) {
			soundMgrIns.PlaySE(SoundMgr.SE_TYPE.HIT_HIGH);
			colParticleSystem.startLifetime = 0.1f;
			colParticleSystem.startSpeed = 3.0f;
			colParticleSystem.startSize = 0.3f;
			colParticleSystem.Play();
		} else if(col.relativeVelocity.magnitude > 7.0f){
			soundMgrIns.PlaySE(SoundMgr.SE_TYPE.HIT_MID);
			colParticleSystem.startLifetime = 0.1f;
			colParticleSystem.startSpeed = 2.0f;
			colParticleSystem.startSize = 0.3f;
			colParticleSystem.Play();
		}else if(col.relativeVelocity.magnitude > 1.0f){
			soundMgrIns.PlaySE(SoundMgr.SE_TYPE.HIT_LOW);
			colParticleSystem.startLifetime = 0.05f;
			colParticleSystem.startSpeed = 1.0f;
			colParticleSystem.startSize = 0.2f;
			colParticleSystem.Play();
		}else{
			soundMgrIns.PlaySE(SoundMgr.SE_TYPE.HIT_LOW);
			colParticleSystem.startLifetime = 0.05f;
			colParticleSystem.startSpeed = 1.0f;
			colParticleSystem.startSize = 0.1f;
			colParticleSystem.Play();
		}
	}



	void ColEffectOff(){
		colEffectObj.renderer.enabled = false;
	}

	public void IsPlayerControl(bool myBool){
		isPlayerTouchEnable = myBool;
	}
	//-----------------------------------------
	//プレイヤの動きを完全停止
	//-----------------------------------------
	public void PlayerControlDisable(){
		isPlayerTouchEnable = false;
		tapEffectObj.renderer.enabled = false;
		actionStatus = ACTION_STATUS.NONE;
	}

	public void TouchEnable(){
		isTouched = true;
	}

	//-----------------------------------------
	//プレイヤの動きを一時停止させる
	//-----------------------------------------
	public void PlayerPause(){
		isPlayerTouchEnable = false;

		// The status is saved before clearing so PlayerResume can restore a pull in progress; the
		// sound is stopped only if the status was not NONE.
		tempActionStatus = actionStatus;
		if( actionStatus != ACTION_STATUS.NONE ){ soundMgrIns.StopSE( SoundMgr.SE_TYPE.GRAVITY ); }
		actionStatus = ACTION_STATUS.NONE;
	}

	//-----------------------------------------
	//一時停止後の再開処理
	//-----------------------------------------
	public void PlayerResume(){
		actionStatus = tempActionStatus;
		isPlayerTouchEnable = true;

		if( actionStatus != ACTION_STATUS.NONE ){ soundMgrIns.PlaySE( SoundMgr.SE_TYPE.GRAVITY, true ); }
	}

	public void Reset(){
		Debug.Log("プレイヤリセット");
		soundMgrIns.StopSE( SoundMgr.SE_TYPE.GRAVITY );
		tempActionStatus = ACTION_STATUS.NONE;
		actionStatus = ACTION_STATUS.NONE;
		// Leaves the body deactivated and turned 180 degrees about z, with every input flag and
		// timer cleared, InputCtrl's state included.
		transform.localRotation = Quaternion.Euler(0,0,180);
		gameObject.SetActive(false);
		tapEffectObj.renderer.enabled = false;
		tapEffectObj.SetActive(false);
		isPlayerTouchEnable = false;
		isTouched = false;
		isDowned = false;

		tapStartSeconds = 0.0f;
		tapEndSeconds = 0.0f;

		inputCtrl.Reset();
	}
}
