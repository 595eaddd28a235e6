/*
 * Holds an integer index for its GameObject, serialized as a public field.
 */
using UnityEngine;

public class ButtonIndex : MonoBehaviour {

	public int index;
}
