/*
 * Stops the parent GimmickFloorLoop when the player hits this block from below while the loop
 * moves UP.
 */
using UnityEngine;

public class EndFloorCtrl : MonoBehaviour
{

    GimmickFloorLoop floorLoopCtrl;


	void Awake () {

		floorLoopCtrl = transform.GetComponentInParent<GimmickFloorLoop> ();
	}
	
	void OnCollisionEnter2D (Collision2D col) {

		if (col.gameObject.tag == "Player") {

			var playerObj = col.gameObject;

            switch (floorLoopCtrl.direction)
            {
                case GimmickFloorLoop.DIRECTION.UP:

                    // "From below" means the player's y is lower than this block's y at the moment
                    // of contact.
                    if (playerObj.transform.position.y < transform.position.y)
                    {
                        Debug.Log("下からぶつかられた");
                        floorLoopCtrl.isMove = false;
                    }

                    break;
            }
        }
	}
}
