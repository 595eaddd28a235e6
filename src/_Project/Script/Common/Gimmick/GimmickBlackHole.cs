/*
 * Grows the object from zero scale back to its placed scale and pulls the player toward its
 * starting position. Both effects run once isMove is set, either in Awake from isAoutStart or by
 * StartMove.
 */
using UnityEngine;

public class GimmickBlackHole : MonoBehaviour 
{
	[SerializeField] 
	private bool isAoutStart;

	[SerializeField] 
	private float affectDistance = 5.0f; // プレイヤーがブラックホールに引き寄せられる距離
	[SerializeField] 
	private float attractionK = 0.25f; // 引力の係数

	private Vector2 originalPos;
	private Vector2 originalScale;

	private GameObject player;

	private bool isScaleUping;

	private bool isMove;

	void Awake()
	{
		this.isMove = this.isAoutStart;
		this.isScaleUping = this.isAoutStart;

		this.originalPos = this.transform.localPosition;

		this.originalScale = this.transform.localScale;

		this.transform.localScale = Vector2.zero;
	}

	// Use this for initialization
	private void Start () 
	{
		this.player = GameMgr.ObjectMgrIns().player;

	}
	
	// Update is called once per frame
	void Update () {
		if (this.isMove == false)
		{
			return;
		}

		if (this.player != null)
		{
			Vector2 distVec = originalPos - (Vector2)this.player.transform.position;
			if (distVec.magnitude < this.affectDistance)
			{
				// The pull is added once per frame and is not scaled by time. A player 2 units to
				// the left gets (2,0)*0.25, which is 0.5 added each frame.
				this.player.rigidbody2D.velocity += distVec * this.attractionK;
			}
		}

		if (this.isScaleUping)
		{
			Vector2 localScale = this.transform.localScale;
			// Only x is compared, and both axes grow by 0.05 per frame, so an original scale of 1
			// takes 20 frames.
			if (this.originalScale.x > localScale.x)
			{
				this.transform.localScale = new Vector2(localScale.x+0.05f,localScale.y+0.05f);
			}
			else
			{
				// Snapping to the original scale removes the last partial step of growth.
				this.transform.localScale = this.originalScale;
				this.isScaleUping = false;
			}
		}

	}

	public void StartMove()
	{
		this.isMove = true;
		this.isScaleUping = true;
	}

}
