/*
 * Serializable rotation settings: amount, speed and interval.
 */
using UnityEngine;

[System.Serializable]

public class RotateParam
{

	public float angleAmount;
	public float angleSpeed;
	public float interval;
	

}
