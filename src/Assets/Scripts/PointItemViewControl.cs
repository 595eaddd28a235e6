/*
 * Shows up to three collected-point icons, turning the children PointItemView1–3 to the got sprite
 * in order as points are added.
 */
using UnityEngine;

public class PointItemViewControl : MonoBehaviour {
	public Sprite pointItemBlank;
	public Sprite pointItemGet;
	private SpriteRenderer[] pointItemViewSprites = new SpriteRenderer[3];
	public int point{get;private set;}
	
	// Use this for initialization
	void Start () {
		point = 0;
		for (int i=1; i <= 3; i++) {
			string objStr = "PointItemView" + i;
			pointItemViewSprites[i-1] = transform.Find(objStr).gameObject.GetComponent<SpriteRenderer>();
		}
	}
	
	public void AddPoint(){
		point++;
		// The first call sets index 0, the second index 1.
		pointItemViewSprites[point-1].GetComponent<SpriteRenderer>().sprite = pointItemGet;
	}
}
