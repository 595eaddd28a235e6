/*
 * Turns the object about Z by speed degrees each physics step.
 */
using UnityEngine;

public class GimmickRotate : MonoBehaviour 
{
	public float speed;

	void FixedUpdate()
	{
		transform.Rotate(Vector3.forward, speed);
	}
}
