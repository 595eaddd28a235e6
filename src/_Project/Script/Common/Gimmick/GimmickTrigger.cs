/*
 * On the first entry of a player-tagged collider, deactivates every target or sends each target
 * its method name, depending on isTargetFadeout. It then deactivates itself.
 */
using UnityEngine;

[System.Serializable]
public class TargetMethod
{
	public GameObject targetGO;
	public string methodName;
}

public class GimmickTrigger : MonoBehaviour
{
    [SerializeField] private TargetMethod[] targetMethodList;

    [SerializeField] private bool isTargetFadeout;
    [SerializeField] private bool isShowTriggerSprite;

    private bool isCall;

    void Awake()
    {
        // This requires a SpriteRenderer; the trigger is hidden unless isShowTriggerSprite is set.
        this.GetComponent<SpriteRenderer>().enabled = this.isShowTriggerSprite;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player" && this.isCall == false)
        {
            // isCall stays true, so reactivating the object does not rearm the trigger.
            isCall = true;
            foreach(var targetMethod in targetMethodList)
            {
                if (this.isTargetFadeout)
                {
                    targetMethod.targetGO.SetActive(false);
                }
                else
                {
                    // SendMessage calls the named method on the target's components; several
                    // gimmicks here expose StartMove for this.
                    targetMethod.targetGO.SendMessage(targetMethod.methodName);
                }
            }
            
            this.gameObject.SetActive(false);
        }
    }
}
