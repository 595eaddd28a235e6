/*
 * Keeps the GameObject carrying this component alive across scene loads, from its Awake onward.
 */
using UnityEngine;

//シーン切り替え時に破棄しない
public class DontDestroyOnLoad : MonoBehaviour {
	void Awake () {
		DontDestroyOnLoad( this.gameObject );
	}
}
