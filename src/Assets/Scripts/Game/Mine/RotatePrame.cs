using UnityEngine;

[System.Serializable]

public class RotatePrame
{

	public float angleAmount;
	public float angleSpeed;
	public float interval;
	

}
