/*
 * Plays an ending made of numbered child groups "0", "1" and so on in order, then returns to the
 * Title scene. Each group's tweens are watched, and when they finish a fade-out plays. The
 * fade-out's finish advances to the next group, which moves the camera down 1024 units and plays a
 * fade-in that activates the new group's tweens. After the last group, the title loads at once if
 * a store rating was already given, otherwise after the rating popup closes.
 */
using UnityEngine;
using Garvevik;

public class EndingCtrlNew : MonoBehaviour
{
    private SoundMgr soundMgrIns;

    [SerializeField]
    private GameObject popupRate;

    private CameraMove cam;
    private Transform  transCam;

	private GameObject goFadeOut;
	private GameObject goFadeIn;
	
	private TweenAlpha twFadeOut;
	private TweenAlpha twFadeIn;

	private int endingNum;
	private int playEdId;
	
	private WatchNguiTween playTweens;
	
	private static CameraMove.DelegateFunc nd;

	void Awake()
	{
		if(BlackCurtain.Instance!=null)
		{
		 	BlackCurtain.Instance.FadeIn(0f,0.6f);
		}
	}

    void Start()
    {
		if( GameMgr.GetIns() == null ){
			// Creates the game manager and its sub-managers when the scene runs without one.
			GameMgr.CreateIns();
			GameMgr.GetIns().CreateMgrIns();
		}
				
		soundMgrIns = GameMgr.SoundMgrIns();
		soundMgrIns.StopBGM ();

		// Non-loop BGM mode is reverted before every Title load.
		soundMgrIns.ChangeNonLoopBGMMode();
        soundMgrIns.PlayBGM(SoundMgr.BGM_TYPE.ENDING,1f);
		
        cam       = this.GetComponent<CameraMove>();
        cam.delegateFunc = ()=>{};
        transCam  = GameObject.FindWithTag ("UICamera").transform;

		goFadeOut = transform.Find("FadeOut").gameObject;
		goFadeIn  = transform.Find("FadeIn").gameObject;
		
		twFadeOut = goFadeOut.GetComponent<TweenAlpha>();
		twFadeOut.SetOnFinished (() => {
																
			// Increments playEdId before passing it, so each fade-out moves exactly one group
			// forward.
			ChangeEnding(playEdId+=1);
			
		});
		
		twFadeIn  = goFadeIn.GetComponent<TweenAlpha>();
		twFadeIn.SetOnFinished (()=> {
			
			this.playTweens.Activate();

		});

		endingNum = 0;
		// Counts consecutively named children from "0" and stops at the first missing name.
		// Children "0", "1" and "2" alongside FadeOut and FadeIn give endingNum 3.
		for(int i=0; i<transform.childCount; i++){
			if( transform.Find(i.ToString()) ){
				endingNum++;
			}else{
				break;
			}
		}

        ChangeEnding(0);
    }

	void OnApplicationPause(bool pauseStatus) {
		// Freezes scaled time while the app is paused and restores it on resume.
		Time.timeScale = ( pauseStatus )?( 0f ):( 1f );
	}

	private void ChangeEnding(int EdId){
		if( EdId < 0 || ( endingNum < EdId ) ){
			Garvevik.Debug.LogError("「0 <= EdId <= "+endingNum+ "」を許可.  (EdId : " + EdId + ")");
		}
		
		// With endingNum 3, groups 0 to 2 play at camera offsets 0, -1024 and -2048, and the fade
		// after group 2 arrives here with EdId 3.
		if( EdId == endingNum ){
			if( StoreRatingPopup.HasEstimated ){
				soundMgrIns.StopBGM();
				soundMgrIns.RevertLoopBGMMode();
				Application.LoadLevel ("Title");
			}
			else{
				OpenReviewPopUp();
			}
			
			return;
		}
		
		this.playEdId = EdId;

		this.playTweens = new WatchNguiTween (this.transform.Find(EdId.ToString()));
		
		this.playTweens.OnFinishedDelegate = () => {

			this.goFadeOut.SetActive(true);
			this.goFadeOut.transform.localPosition = transCam.localPosition;
			
			this.twFadeOut.ResetToBeginning();
			this.twFadeOut.PlayForward();

		};
		
		if( EdId != 0 ){
			transCam.localPosition -= new Vector3(0f,1024f,0f);
				
			this.goFadeIn.SetActive(true);
			this.goFadeIn.transform.localPosition = transCam.localPosition;
			
			this.twFadeIn.ResetToBeginning();
			this.twFadeIn.PlayForward();
		}
	}

	private void OpenReviewPopUp() {
		StoreRatingPopup rateCtrl = this.popupRate.GetComponent<StoreRatingPopup>();
		
		rateCtrl.StoreUrl = Garvevik.ServerManager.GetReviewURL();
		
		rateCtrl.onCloseComp = () => {
			soundMgrIns.StopBGM();
			soundMgrIns.RevertLoopBGMMode();
			Application.LoadLevel ("Title");
		};
		
		popupRate.SetActive (true);
		
		rateCtrl.Open ();
		
		rateCtrl.transform.position = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ().ViewportToWorldPoint (new Vector3(0.5f,0.5f,0.5f));
	}
	
	private void OnError (GarvevikWWWERROR err)
	{
		this.soundMgrIns.StopBGM();
		this.soundMgrIns.RevertLoopBGMMode();
		
		Application.LoadLevel("Title");
	}
	
	void Update ()
	{
	
	}


    public void CamTilt()
    {
        cam.StartMove (-392,260);//かたむける
    }
}
