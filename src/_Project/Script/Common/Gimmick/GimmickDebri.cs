/*
 * Drives the rigidbody toward the local position that targetObj had at Awake, and knocks player or
 * "Debri" tagged bodies away on collision. The body stays kinematic, and so does not move, until
 * isAoutMove or StartMove turns motion on.
 */
using UnityEngine;

public class GimmickDebri : MonoBehaviour 
{
	[SerializeField]
	private int collisionK = 300;

	[SerializeField]
	private GameObject targetObj;

	[SerializeField]
	private bool isAoutMove;

	private Vector2 targetPos;
	private Vector2 maxPos;

	private bool isMove;

	void Awake()
	{
		// The target position is captured once, so later movement of targetObj is not followed.
		this.targetPos = this.targetObj.transform.localPosition;

		this.maxPos = Vector2.one*10;

		this.isMove = this.isAoutMove;

		this.rigidbody2D.isKinematic = !this.isAoutMove;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			// The push points from this object to the other body and always has size collisionK,
			// whatever the distance.
			Vector2 distVec = (Vector2)col.transform.localPosition - (Vector2)this.transform.localPosition;
			col.gameObject.rigidbody2D.AddForce(distVec.normalized * this.collisionK);
		}
		else if (col.gameObject.tag == "Debri")
		{
			Vector2 distVec = (Vector2)col.transform.localPosition - (Vector2)this.transform.localPosition;
			col.gameObject.rigidbody2D.AddForce(distVec.normalized * this.collisionK);
		}
	}

	void FixedUpdate()
	{
		if (this.isMove == false)
		{
			return;
		}

		Vector2 actualPos = this.transform.localPosition;

		Vector2 distant = this.targetPos - actualPos;
		
		// Per axis this works out to sign(d)*(10-|d|). A gap of 2 gives a force of 8 and a gap of
		// 9 gives 1, so the pull weakens as the gap grows.
		this.rigidbody2D.AddForce(new Vector2(
			Mathf.Sign(distant.x)*(this.maxPos.x - Mathf.Abs(distant.x))/this.maxPos.x*10,
			Mathf.Sign(distant.y)*(this.maxPos.y - Mathf.Abs(distant.y))/this.maxPos.y*10));


		// The object deactivates once it is more than about 14.14 units (the length of (10,10))
		// from its target, or when the target is inactive.
		if (distant.magnitude > Vector2.one.magnitude*10 || this.targetObj.activeSelf == false)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void StartMove()
	{
		this.isMove = true;
		this.rigidbody2D.isKinematic = false;
	}
}
