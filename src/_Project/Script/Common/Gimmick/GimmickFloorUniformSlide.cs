/*
 * Each frame, places the object at its wake-time local position plus direction times the PingPong
 * component's value.
 */
using UnityEngine;

[RequireComponent(typeof(PingPong))]
public class GimmickFloorUniformSlide : MonoBehaviour 
{
	[SerializeField]
	private Vector2 direction = Vector2.zero;

	private PingPong pingpong;

	private Vector2 initPos;

	private void Awake()
	{
		this.pingpong = this.GetComponent<PingPong>();

		this.initPos = this.transform.localPosition;
	}

	void Update () 
	{
		// Z is forced to -1 whatever depth the object was placed at.
		this.transform.localPosition = new Vector3(this.initPos.x+this.direction.x*this.pingpong.value,this.initPos.y+this.direction.y*this.pingpong.value,-1);
	}
}
