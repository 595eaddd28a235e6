/*
 * Rotates the object about its local Z axis through the steps in rotatePrameList, each step
 * turning by angleAmount at a rate set by angleSpeed and then pausing for its interval. Update
 * adds to amountZ until it passes the step's target. It then snaps the angle to the exact step
 * end, schedules Resume and calls OnComplete, which loads the next step. endType decides whether
 * the sequence halts after the last step or wraps back to the first. Motion begins in Awake when
 * isAoutStart is set, or later through StartMove.
 */
using UnityEngine;

public class GCircleRotate : MonoBehaviour 
{
	private enum END_TYPE
	{
		STOP,
		LOOP
	}

	[SerializeField]
	private RotateParam[] rotatePrameList;
	[SerializeField]
	private END_TYPE endType;

	[SerializeField]
	private bool isAoutStart;

	private float angleSpeed;

	private bool isMove;

	private bool isWaiting;
	private float amountZ;
	private float targetAmountZ;

	private float exAmountZ;

	private int index;

	private void Awake()
	{
		this.isMove = this.isAoutStart;

		this.index = 0;

		// Awake reads entry 0, so the list needs at least one entry.
		this.targetAmountZ = this.rotatePrameList[this.index].angleAmount;

		this.angleSpeed = this.rotatePrameList[this.index].angleSpeed;

		// exAmountZ is the base angle that each step's offset is measured from, so the first step
		// is relative to the rotation the object was placed with.
		this.exAmountZ = this.transform.localEulerAngles.z;
	}

	private void Update () 
	{
		if (this.isMove == false
		    || this.isWaiting == true)
		{
			return;
		}

		// The sign of the target sets the direction; for example, a target of -90 at speed 45
		// reaches -90 after two seconds.
		this.amountZ += Time.deltaTime*this.angleSpeed*Mathf.Sign(this.targetAmountZ);

		if (Mathf.Abs(this.amountZ) > Mathf.Abs(this.targetAmountZ))
		{
			// Snapping to the exact step end stops small frame overshoots from piling up over many
			// steps.
			this.transform.localRotation = Quaternion.Euler(new Vector3(this.transform.localEulerAngles.x,this.transform.localEulerAngles.y,this.exAmountZ + this.targetAmountZ*Mathf.Sign(this.angleSpeed)));

			this.exAmountZ = this.exAmountZ + this.targetAmountZ*Mathf.Sign(this.angleSpeed);

			// This reads the interval of the step that just finished, before OnComplete moves the
			// index on.
			this.Invoke("Resume",this.rotatePrameList[this.index].interval);

			this.isWaiting = true;

			this.OnComplete();
		}
		else
		{
			this.transform.localRotation = Quaternion.Euler(new Vector3(this.transform.localEulerAngles.x,this.transform.localEulerAngles.y,this.exAmountZ + this.amountZ));
		}
	}

	private void OnComplete()
	{
		int totalAmount = this.rotatePrameList.Length;
		switch (this.endType)
		{
		case END_TYPE.STOP:
			if (this.index == totalAmount - 1)
			{
				this.isMove = false;
			}
			else
			{
				this.index++;

				this.targetAmountZ = this.rotatePrameList[this.index].angleAmount;

				this.angleSpeed = this.rotatePrameList[this.index].angleSpeed;

				this.amountZ = 0;

			}
			break;
		case END_TYPE.LOOP:
			if (this.index == totalAmount - 1)
			{
				this.index = 0;
			}
			else
			{
				this.index++;
			}

			this.targetAmountZ = this.rotatePrameList[this.index].angleAmount;

			this.angleSpeed = this.rotatePrameList[this.index].angleSpeed;

			this.amountZ = 0;
			break;
		}
	}

	private void Resume()
	{
		this.isWaiting = false;
	}
	
	public void StartMove()
	{
		this.isMove = true;
	}
}
