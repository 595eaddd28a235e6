/*
 * Spawns cellNum debris prefabs as children and spaces them evenly on a circle whose radius
 * animates in phases. APPEAR grows the radius from 0 to radiusMax. After that, GATHER (radiusMax
 * down to radiusMini) and SPREAD (radiusMini back up to radiusMax) alternate, each lasting
 * duration and followed by a pause of interval that Resume ends. The whole group spins every
 * frame, even while paused or before it starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickDebriCircle : MonoBehaviour 
{
	private enum STATE
	{
		APPEAR,
		GATHER,
		SPREAD,
	}

	[SerializeField]
	private GameObject debriPrefab;
	[SerializeField]
	private int cellNum = 8;
	[SerializeField]
	private float radiusMax;
	[SerializeField]
	private float radiusMini;
	[SerializeField]
	private float duration;
	[SerializeField]
	private float interval;
	[SerializeField]
	private float rotationSpeed;
	[SerializeField]
	private float cellRotationSpeed;
	[SerializeField]
	private bool isAoutStart;

	private IList<GameObject> cellList;

	private float radius;
	private float sumTime;

	private bool isMove;

	private STATE state;

	void Awake()
	{
		var sprite = this.GetComponent<SpriteRenderer>();
		// This requires a SpriteRenderer on the object; only the cells stay visible.
		sprite.enabled = false;


		this.isMove = this.isAoutStart;

		this.state = STATE.APPEAR;

		cellList = new List<GameObject>();
		for (int i=0; i<this.cellNum; i++)
		{
			var cell = Instantiate(this.debriPrefab) as GameObject;
			// The cells are parented to this object, so its spin carries the whole circle.
			cell.transform.parent = this.transform;
			cell.transform.localPosition = Vector2.zero;
			cellList.Add(cell);
		}
	}

	void Update () 
	{
		// The spin comes before the isMove check and is per frame, not scaled by time.
		this.transform.Rotate(Vector3.forward,this.rotationSpeed);

		if (this.isMove == false)
		{
			return;
		}

		this.sumTime += Time.deltaTime;

		switch (this.state)
		{
			case STATE.APPEAR:
				if (this.sumTime >= this.duration)
				{
					// Clamping to duration makes the last frame of a phase land exactly on the end
					// radius.
					this.sumTime = this.duration;
					// While paused, cells keep their last positions until Resume resets sumTime.
					this.isMove = false;
					this.Invoke("Resume",this.interval);
 
					this.state = STATE.GATHER;
				}
				this.radius = this.radiusMax*sumTime/this.duration;
				break;
			case STATE.SPREAD:
				if (this.sumTime >= this.duration)
				{
					this.sumTime = this.duration;
					this.isMove = false;
					this.Invoke("Resume",this.interval);
					
					this.state = STATE.GATHER;
				}
				this.radius = this.radiusMini + (this.radiusMax-this.radiusMini)*sumTime/this.duration;
				break;
			case STATE.GATHER:
				if (this.sumTime >= this.duration)
				{
					this.sumTime = this.duration;
					this.isMove = false;
					this.Invoke("Resume",this.interval);
					
					this.state = STATE.SPREAD;

				}
				this.radius = this.radiusMini + (this.radiusMax-this.radiusMini)*(1-sumTime/this.duration);
				break;
		}

		// Cell i sits at angle 2π·i/cellNum. With 8 cells they are 45° apart, and cell 2 sits at
		// (0, radius).
		for (int i=0; i<this.cellNum; i++)
		{
			GameObject cell = this.cellList[i];
			cell.transform.localPosition = new Vector2(
				this.radius*Mathf.Cos(2*Mathf.PI/this.cellNum*i),
				this.radius*Mathf.Sin(2*Mathf.PI/this.cellNum*i));
		}


	}

	private void Resume()
	{
		this.isMove = true;
		this.sumTime = 0;
	}

	public void StartMove()
	{
		this.isMove = true;
	}

	public void StopMove()
	{
		this.gameObject.SetActive(false);
	}
}
