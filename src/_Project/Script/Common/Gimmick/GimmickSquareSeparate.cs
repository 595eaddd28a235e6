/*
 * Pushes each child outward by amount on both axes and back over time seconds, then pauses for
 * interval and repeats. isAoutStart starts the motion at once; StartMove starts it after delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickSquareSeparate : MonoBehaviour 
{
	[SerializeField]
	private float interval;
	[SerializeField]
	private float time;
	[SerializeField]
	private float delay;
	[SerializeField]
	private float amount;

	[SerializeField]
	private bool isAoutStart;

	private IList<Transform> partList;
	private IList<Vector2> initPosList;
	private IList<Vector2> targetPosList;

	private bool isMove;
	private float sumTime;

	void Awake()
	{
		this.isMove = this.isAoutStart;
		this.sumTime = 0;
		this.partList = new List<Transform>();
		this.initPosList = new List<Vector2>();
		this.targetPosList = new List<Vector2>();
		for (int i=0; i<this.transform.childCount; i++)
		{
			var child = this.transform.GetChild(i);
			this.partList.Add(child);
			this.initPosList.Add(new Vector2(child.localPosition.x,child.localPosition.y));
			// Mathf.Sign(0) returns 1, so a child on an axis moves in the positive direction. A
			// child at (-1,2) with amount 0.5 targets (-1.5,2.5).
			this.targetPosList.Add(new Vector2(
				child.localPosition.x + Mathf.Sign(child.localPosition.x)*this.amount,
				child.localPosition.y + Mathf.Sign(child.localPosition.y)*this.amount));
		}
	}

	private void Resume()
	{
		this.isMove = true;
	}

	void Update()
	{
		if (this.isMove)
		{
			// A zero time would divide by zero below, so the motion does nothing.
			if (this.time == 0)
			{
				return;
			}

			this.sumTime += Time.deltaTime;
			for (int i=0; i<this.partList.Count; i++)
			{
				// The PingPong factor rises from 0 to 1 by half of time and falls back to 0 at
				// time.
				float x = this.initPosList[i].x + Mathf.PingPong(this.sumTime / this.time*2, 1) * (this.targetPosList[i].x - this.initPosList[i].x);
				float y = this.initPosList[i].y + Mathf.PingPong(this.sumTime / this.time*2, 1) * (this.targetPosList[i].y - this.initPosList[i].y);
				this.partList[i].gameObject.transform.localPosition = new Vector2(x,y);
			}
			if (this.sumTime > this.time)
			{
				this.sumTime = 0;
				this.isMove = false;
				this.Invoke("Resume",this.interval);
			}
		}

	}

	public void StartMove()
	{
		this.Invoke("Resume",this.delay);
	}
}
