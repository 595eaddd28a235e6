/*
 * A popup with a single yes button that opens StoreUrl after the yes handling; Escape closes it
 * unless a tween is running.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForcedUpdatePopup : PopupBase
{
    public static string StoreUrl;
    public static bool IsNeededToShow = false;

    protected override void Awake()
    {
        base.Awake();

        IsNeededToShow = false;
        buttonList = new List<ButtonCtrl>();
        buttonList.Add(transform.FindChild("ButtonYes").GetComponent<ButtonCtrl>());    
    }
    
    void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape ) && !isTweening ){
            Close();
        }
    }

    public void OnClickUpdateOk() {
        OnYesClick ();
        // The URL coroutine runs on this object, so it is tied to this object staying active.
        StartCoroutine( TitleCtrl.LazyOpenUrl( StoreUrl, 0.15f, 0.4f ) );
    }
}
