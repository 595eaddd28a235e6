/*
 * Picks one of five serialized sprites for the attached SpriteRenderer from an integer index, in
 * bands of five.
 */
using UnityEngine;

public class BackgroundCtrl : MonoBehaviour {
	[SerializeField]
	private Sprite sprite01;
	[SerializeField]
	private Sprite sprite02;
	[SerializeField]
	private Sprite sprite03;
	[SerializeField]
	private Sprite sprite04;
	[SerializeField]
	private Sprite sprite05;

	private SpriteRenderer spRenderer;

	void Awake(){
		spRenderer = GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// The bands are below 5, 5–9, 10–14, 15–19, and 20 or more. For example, 12 gives sprite03,
	/// and any negative index gives sprite01.
	/// </summary>
	public void SetSprite(int index){
		if (index < 5) {
			spRenderer.sprite = sprite01;
		} else if(index < 10){
			spRenderer.sprite = sprite02;
		}else if(index < 15){
			spRenderer.sprite = sprite03;
		}else if(index < 20){
			spRenderer.sprite = sprite04;
		}else{
			spRenderer.sprite = sprite05;
		}
	}
}
