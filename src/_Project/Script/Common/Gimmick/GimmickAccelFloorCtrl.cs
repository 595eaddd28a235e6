/*
 * Each physics contact with a player-tagged body adds direction times acceleration to its
 * velocity, so the push builds while contact lasts.
 */
using UnityEngine;

public class GimmickAccelFloorCtrl : MonoBehaviour 
{
	[SerializeField]
	private Vector3 direction;
	[SerializeField]
	private float acceleration;

	private void OnCollisionStay2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			var target = col.gameObject;
			target.rigidbody2D.velocity = new Vector2(target.rigidbody2D.velocity.x+direction.x*this.acceleration,target.rigidbody2D.velocity.y+direction.y*this.acceleration);
		}
	}
		
}
