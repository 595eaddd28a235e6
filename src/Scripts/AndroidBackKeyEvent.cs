/*
 * Calls a registered callback whenever Escape is pressed, which is how Unity reports the Android
 * back key.
 */
using UnityEngine;

namespace Garvevik
{
	/// <summary>
	/// Android back key event.
	/// </summary>
	public class AndroidBackKeyEvent : MonoBehaviour {
	
		public delegate void AndroidBackKeyCallback();
		AndroidBackKeyCallback callback;

		void Update () {
	    	if (Input.GetKeyDown (KeyCode.Escape)) {
				if (callback != null) {
					callback();
				}
			}
		}

		/// <summary>
		/// Replaces any earlier callback, so only one is active.
		/// </summary>
		public void Init(AndroidBackKeyCallback c) {
			callback = c;
		}
	}
}
