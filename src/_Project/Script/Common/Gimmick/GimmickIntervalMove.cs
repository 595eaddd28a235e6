/*
 * Waits interval seconds, then slides along X out to amountX and back within moveTime. It then
 * waits again, repeating forever.
 */
using UnityEngine;

public class GimmickIntervalMove : MonoBehaviour 
{
	[SerializeField]
	private float interval;

	[SerializeField]
	private float moveTime;

	[SerializeField]
	private float amountX;

	private float sign;

	private Vector2 firstPos;

	private float sumTime;

	private bool isMove;
	
	void Awake()
	{
		this.sign = Mathf.Sign(amountX);

		this.firstPos = this.transform.localPosition;

		this.Invoke("Move",this.interval);
	}

	private void Move()
	{
		this.isMove = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (this.isMove)
		{
			// With amountX 4 and moveTime 2, the PingPong input is 4t. It reaches 4 at t=1, and x
			// returns to firstPos at t=2.
			float x = this.firstPos.x + this.sign * Mathf.PingPong(this.sumTime*this.amountX/this.moveTime*2, Mathf.Abs(this.amountX));
			float y = this.firstPos.y;
			this.transform.localPosition = new Vector2(x,y);

			this.sumTime += Time.deltaTime;

			// Once the time runs out, the object stops and Move is rescheduled, starting the next
			// wait.
			if (this.sumTime > this.moveTime)
			{
				this.sumTime = 0;
				this.isMove = false;
				this.Invoke("Move",this.interval);
			}
		}

	}
}
