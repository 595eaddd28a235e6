/*
 * Builds a moving staircase. The enum picks a diagonal step vector of (±2,±1), the "End" child is
 * placed stepNum-1 steps along it, and stepNum-1 clones of the "Move" child are laid one step
 * apart before the template is hidden. Each frame every step advances by
 * directionVec2*velocity*deltaTime and jumps back to zero once it passes End. For example,
 * RIGHT_UP with 3 steps puts End at (4,2) and steps at (0,0) and (2,1); at velocity 1 the second
 * step passes (4,2) after just over a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GimmickEscalator : MonoBehaviour
{
	private enum DIRECTION
	{
		RIGHT_UP,
		RIGHT_DOWN,
		LEFT_UP,
		LEFT_DOWN,
	}

	[SerializeField]
	private float velocity = 1.0f;
	[SerializeField]
	private int stepNum = 3;
	[SerializeField]
	private DIRECTION direction;

	private Vector2 directionVec2;

	private Vector2 endVec2;

	private IList<Transform> stepList;

	void Awake()
	{

		switch (this.direction)
		{
			case DIRECTION.RIGHT_UP:
				directionVec2 = new Vector2(2,1);
				break;
			case DIRECTION.RIGHT_DOWN:
				directionVec2 = new Vector2(2,-1);
				break;
			case DIRECTION.LEFT_UP:
				directionVec2 = new Vector2(-2,1);
				break;
			case DIRECTION.LEFT_DOWN:
				directionVec2 = new Vector2(-2,-1);
				break;
		}

		this.endVec2 = new Vector2(this.directionVec2.x*(this.stepNum-1),this.directionVec2.y*(this.stepNum-1));
		transform.FindChild("End").transform.localPosition = this.endVec2;

		var origin = transform.FindChild("Move").gameObject;
		this.stepList = new List<Transform>();
		// stepNum of 1 creates no steps.
		for (int i=0; i<(this.stepNum-1); i++)
		{
			this.stepList.Add((Instantiate(origin) as GameObject).transform);
			this.stepList[i].parent = this.transform;
			this.stepList[i].localPosition = new Vector2(this.directionVec2.x*i,this.directionVec2.y*i);
		}

		// The template is hidden only after cloning, so the clones are copied while it is still
		// active.
		origin.gameObject.SetActive(false);
	}

	void Update () 
	{
		var addVec2 = new Vector2(this.directionVec2.x  * this.velocity * Time.deltaTime, 
		                          this.directionVec2.y  * this.velocity * Time.deltaTime);

		for (int i=0; i<(this.stepNum-1); i++)
		{
			var beMoveVec2 = new Vector2(this.stepList[i].transform.localPosition.x + addVec2.x,
			                             this.stepList[i].transform.localPosition.y + addVec2.y);
			// Comparing absolute values lets the same test work for all four directions.
			if (Mathf.Abs(beMoveVec2.x) > Mathf.Abs(this.endVec2.x) || Mathf.Abs(beMoveVec2.y) > Mathf.Abs(this.endVec2.y))
			{
				beMoveVec2 = Vector2.zero;
			}

			this.stepList[i].transform.localPosition = beMoveVec2;
		}
	}
}
