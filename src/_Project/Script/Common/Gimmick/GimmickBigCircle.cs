/*
 * Once a player-tagged collider enters the trigger, the child named "GimmickCircle" turns by speed
 * degrees per physics step until its world Z angle reaches 179 or more, then onComp is called
 * once.
 */
using UnityEngine;

public class GimmickBigCircle : MonoBehaviour
{
    [SerializeField] 
    private float speed = 2f;

	public delegate void CompleteHandler();
	public CompleteHandler onComp;

    private GameObject childObject;

    private bool rotateFlag = false;

    void Start()
    {
        this.childObject = this.gameObject.transform.FindChild("GimmickCircle").gameObject;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            this.rotateFlag = true;
        }
    }

    void FixedUpdate()
    {
        if (this.rotateFlag)
        {
            // eulerAngles.z runs from 0 to 360. Starting at 0 with speed 2, the child takes 90
            // steps to reach 180, and the next step completes.
            if(this.childObject.transform.eulerAngles.z < 179f)
            {
                this.childObject.gameObject.transform.Rotate(Vector3.forward, speed);
            }else
            {
                // onComp has to be assigned before the turn ends.
                this.onComp();
                this.rotateFlag = false;
            }

            
        }
    }
}
