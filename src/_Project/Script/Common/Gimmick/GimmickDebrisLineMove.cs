/*
 * Lays out cellNum debris prefabs along direction so that they trail the PingPong component's
 * motion. Each frame's PingPong value is appended to a history buffer, and cell i reads the entry
 * i*10 from the oldest. The last cell therefore shows the current value and each earlier cell lags
 * ten more frames.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(PingPong))]
public class GimmickDebrisLineMove : MonoBehaviour 
{
	[SerializeField]
	private GameObject debriPrefab;
	[SerializeField]
	private Vector2 direction = Vector2.zero;
	[SerializeField]
	private int cellNum = 5;
	[SerializeField]
	private bool isAoutStart;

	private bool isMove;

	private IList<GameObject> cellList;

	private PingPong pingpong;

	private IList<float> pingpongValueList = new List<float>();

	private void Awake()
	{
		Destroy(this.transform.FindChild("Quad").gameObject);

		this.isMove = this.isAoutStart;

		cellList = new List<GameObject>();
		for (int i=0; i<this.cellNum; i++)
		{
			var cell = Instantiate(this.debriPrefab) as GameObject;
			// The prefab must carry GimmickRotate; its spin is zeroed so the cells do not turn.
			var refRotate = cell.GetComponent<GimmickRotate>();
			refRotate.speed = 0;
			cell.transform.parent = this.transform;
			cell.transform.localPosition = Vector2.zero;
			cellList.Add(cell);
		}
		
		this.pingpong = this.GetComponent<PingPong>();
	}

	/// <summary>
	/// Deactivates the line once this object's renderer is no longer seen by any camera.
	/// </summary>
	void OnBecameInvisible()
	{
		this.gameObject.SetActive(false);
	}


	void Update () 
	{
		if (this.isMove == false)
		{
			return;
		}

		this.pingpongValueList.Add(this.pingpong.value);

		// With 5 cells the buffer keeps 41 entries. Until a 42nd value arrives, the cells are not
		// placed and stay at the origin.
		if (this.pingpongValueList.Count > (this.cellNum-1)*10+1)
		{
			this.pingpongValueList.RemoveAt(0);
		}else
		{
			return;
		}

		for (int i=0; i<this.cellNum; i++)
		{
			GameObject cell = this.cellList[i];
			cell.transform.localPosition = new Vector2(
				this.pingpongValueList[i*10]*this.direction.x,
				this.pingpongValueList[i*10]*this.direction.y);
		}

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
