/*
 * Replaces the velocity of a player-tagged body that hits it with direction, so the bounce is the
 * same whatever the incoming speed.
 */
using UnityEngine;

public class GimmickBounceObj : MonoBehaviour 
{
	[SerializeField]
	private Vector2 direction;

	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			col.gameObject.rigidbody2D.velocity = direction;
		}
	}
}
