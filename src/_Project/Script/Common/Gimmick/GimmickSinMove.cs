/*
 * Swings the object around its wake-time local position along amount, following the sine of
 * elapsed time times speed. It starts in Start unless isTriggerMove is set, in which case
 * StartMove begins it.
 */
using UnityEngine;

public class GimmickSinMove : MonoBehaviour 
{
	[SerializeField]
	private float speed;

	[SerializeField]
	private Vector2 amount = new Vector2(0,0);

	[SerializeField]
	private bool isTriggerMove;
	
	private bool isMove;
	
	private Vector2 firstPos;

	private float startTime;

	void Awake()
	{
		this.firstPos = transform.localPosition;
	}

	void Start()
	{
		if (this.isTriggerMove == false)
		{
			this.startTime = Time.time;
			this.isMove = true;
		}
	}

	void FixedUpdate()
	{
		if (this.isMove)
		{
			// Time runs from the start moment, so each start begins at zero offset. With speed π
			// and amount (0,2), the object peaks 2 units up at 0.5 s.
			var time = Time.time - this.startTime;

			var x = Mathf.Sin(time*this.speed)*this.amount.x;
			var y = Mathf.Sin(time*this.speed)*this.amount.y;

			transform.localPosition = new Vector2(this.firstPos.x+x,this.firstPos.y+y);
		}
	}

	public void StartMove()
	{
		this.startTime = Time.time;
		this.isMove = true;
	}
}
