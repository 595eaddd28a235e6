/*
 * Produces a value that ramps linearly from miniValue to maxValue over duration, holds for
 * interval seconds, ramps back down, and repeats, starting after delay.
 */
using UnityEngine;

public class PingPong : MonoBehaviour {
	
	[SerializeField]
	private float maxValue, miniValue, duration, interval, delay;

	private bool isUp, isInterval;

	private float sumTime;
	public float value { get{ return _value; } }
	private float _value;

	void Awake(){
		sumTime -= delay;
		_value = 0.0f;
		isUp = true;
		isInterval = false;
	}

	void Update(){
		
		if( isInterval ){ return; }
		
		sumTime += Time.deltaTime;
		if( sumTime < 0.0f ){ return; }
		
		if( isUp ) {
			if ( sumTime < duration ) {
				// With a range of 0 to 10 and a duration of 2, sumTime 0.5 gives 2.5 going up and
				// 7.5 going down.
				_value = miniValue + (maxValue-miniValue) * (sumTime / duration);
				return;
			} else {
				_value = maxValue;
				isInterval = true;
				Invoke("ResetInterval", interval);
				return;
			}
		}else {
			if ( sumTime < duration ) {
				_value = miniValue + (maxValue-miniValue) * (1.0f - (sumTime / duration));
				return;
			} else {
				_value = miniValue;
				isInterval = true;
				Invoke("ResetInterval", interval);
				return;
			}
		}
	}
	
	void ResetInterval(){
		sumTime = 0.0f;
		isUp = !isUp;
		isInterval = false;
	}
}
