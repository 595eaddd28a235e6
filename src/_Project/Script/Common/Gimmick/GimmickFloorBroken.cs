/*
 * Times how long a player-tagged body stays on the floor. Once that passes timeFallDown, the
 * kinematic rigidbody is made dynamic so the floor falls, and the sprite is swapped. Leaving
 * contact pauses the timer but does not reset it, so separate short contacts add up.
 */
using UnityEngine;

public class GimmickFloorBroken : MonoBehaviour 
{

	[SerializeField] 
	private float timeFallDown = 1;
	[SerializeField] 
	private Sprite brokenFloorSp;

	private bool isAddTime;
	private float time;


	void Awake()
	{
		this.time = 0;
		this.isAddTime = false;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			this.isAddTime = true;
		}
	}

	void OnCollisionExit2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			this.isAddTime = false;
		}
	}

	void Update () 
	{
		if (this.isAddTime)
		{
			this.time += Time.deltaTime;


			// After the body turns non-kinematic this test never passes again, so the break
			// happens once.
			if (this.timeFallDown < this.time && this.rigidbody2D.isKinematic == true)
			{
				Debug.Log("this object is fall down!!");
				this.isAddTime = false;
				this.time = 0;
				this.rigidbody2D.isKinematic = false;

				this.GetComponent<SpriteRenderer>().sprite = this.brokenFloorSp;

			}
		}
	}
}
