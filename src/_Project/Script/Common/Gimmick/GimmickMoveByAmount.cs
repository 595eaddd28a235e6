/*
 * Moves the object through the chain of relative offsets in moveAmountList at speed units per
 * second, pausing for each entry's interval. At the end of the list, endType stops the object,
 * loops from the first entry, or retraces the list backwards. Update grows the distance travelled
 * and divides it by the current entry's length. When the leg is done, the position snaps to its
 * end, which becomes the new origin; Resume is scheduled and OnComplete picks the next
 * targetAmount. An optional sprite replaces the renderer's sprite and resizes the box collider to
 * fit.
 */
using UnityEngine;

[System.Serializable]
public class MoveParam
{
	public Vector2 amount;
	public float interval;
}

public class GimmickMoveByAmount : MonoBehaviour 
{
	private enum STATE
	{
		GO,
		COME_BACK
	}

	private enum END_TYPE
	{
		STOP,
		REVERSE,
		LOOP
	}

	[SerializeField]
	private Sprite sprite;

	[SerializeField]
	private float speed;

	[SerializeField]
	private bool isAoutStart = true;

	[SerializeField]
	private MoveParam[] moveAmountList;
	[SerializeField]
	private END_TYPE endType;
	
	private Vector2 targetAmount;
	private Vector2 originalPos;

	private STATE state;
	private int index;

	private float totalAmount;

	private bool isMove;
	private bool isGoing;
	
	private bool isWaiting;
	
	void Awake()
	{
		if (this.sprite != null)
		{
			this.GetComponent<SpriteRenderer>().sprite = this.sprite;
			this.GetComponent<BoxCollider2D>().size = new Vector2(this.sprite.bounds.size.x,this.sprite.bounds.size.y);
		}

		this.isGoing = true;

		this.isMove = this.isAoutStart;
		this.isWaiting = false;
		this.index = 0;
		// Awake reads entry 0, so the list needs at least one entry.
		this.targetAmount = this.moveAmountList[this.index].amount;
		this.originalPos = transform.localPosition;
		this.state = STATE.GO;
	}
	
	void Update () 
	{
		if (this.isMove == false
		    || this.isWaiting == true)
		{
			return;
		}

		this.totalAmount += Time.deltaTime*this.speed;

		// The divisor is the list entry's length, which a reversed leg shares. An amount of (3,4)
		// has length 5 and takes 2.5 s at speed 2.
		float rate = this.totalAmount/this.moveAmountList[this.index].amount.magnitude;

		if ( rate < 1)
		{
			transform.localPosition = new Vector2(
				this.originalPos.x + this.targetAmount.x  *rate,
				this.originalPos.y + this.targetAmount.y  *rate);
		}
		else
		{
			// This reads the finished entry's interval, before OnComplete changes index.
			this.Invoke("Resume",this.moveAmountList[this.index].interval);

			// Snapping to the exact endpoint keeps errors from building up over legs.
			this.originalPos =new Vector2(
				this.originalPos.x + this.targetAmount.x,
				this.originalPos.y + this.targetAmount.y);
			transform.localPosition = this.originalPos;
			this.totalAmount = 0;

			this.OnComplete();

			this.isWaiting = true;
		}
	}

	private void Resume()
	{
		this.isWaiting = false;
	}

	private void OnComplete()
	{
		// This local counts list entries; it is unrelated to the field of the same name.
		int totalAmount = this.moveAmountList.Length;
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
					this.targetAmount = this.moveAmountList[this.index].amount;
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
				this.targetAmount = this.moveAmountList[this.index].amount;
				break;
			// With entries [A,B] the path runs A, B, -B, -A, A and so on. index stays on the last
			// entry for the first reversed leg.
			case END_TYPE.REVERSE:
				if (this.isGoing)
				{
					if (this.index == totalAmount -1)
					{
						this.isGoing = false;
						this.targetAmount = new Vector2(-this.moveAmountList[this.index].amount.x,-this.moveAmountList[this.index].amount.y);
					}
					else
					{
						index++;
						this.targetAmount = this.moveAmountList[this.index].amount;
					}
				}
				else
				{
					if (index == 0)
					{
						this.isGoing = true;
						this.targetAmount = this.moveAmountList[this.index].amount;
					}
					else
					{
						index--;
						this.targetAmount = new Vector2(-this.moveAmountList[this.index].amount.x,-this.moveAmountList[this.index].amount.y);
					}
				}
				break;
		}
	}

	public void StartMove()
	{
		this.isMove = true;
	}
}
