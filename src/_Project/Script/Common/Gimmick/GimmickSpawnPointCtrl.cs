/*
 * At wake, creates objectNum inactive copies of spawnPrefab beside this object. StartMove later
 * activates them all and shows the child named "broken".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GimmickSpawnPointCtrl : MonoBehaviour
{
	[SerializeField] 
	private GameObject spawnPrefab;
	[SerializeField] 
	private int objectNum;

	private IList<GameObject> objList;

	private void Awake()
	{
		this.objList = new List<GameObject>();
		for (int i=0; i<this.objectNum; i++)
		{
			var obj = Instantiate(this.spawnPrefab) as GameObject;
			// Sharing this object's parent makes the copied localPosition land at this object's
			// spot.
			obj.transform.parent = this.transform.parent;
			obj.transform.localPosition = this.transform.localPosition;
			obj.SetActive(false);
			this.objList.Add(obj);
		}
	}

	public void StartMove()
	{
		for (int i=0; i<this.objectNum; i++)
		{
			this.objList[i].SetActive(true);
		}
		// StartMove requires a child named "broken".
		var obj = this.transform.Find("broken").gameObject;
		obj.SetActive(true);
	}
}
