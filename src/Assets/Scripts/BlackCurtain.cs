/*
 * Fades a full-screen UI Image between white and clear in a coroutine, and the first instance to
 * wake is kept in Instance. FadeIn shows solid white at once, waits, then fades to clear; FadeOut
 * fades from clear to white and then runs its callback.
 */
using UnityEngine;
using System.Collections;

public class BlackCurtain : MonoBehaviour {
	
	public static BlackCurtain Instance;

	void Awake () {
		if( Instance == null ){ Instance = this; }
	}
	
	/// <summary>
	/// パッと表示されて、ぱぱっとアウト
	/// </summary>
	public void FadeIn( float waitSec = 0.7f, float animeTime = 0.5f ){
		StartCoroutine( Show(waitSec, animeTime) );
	}

	public void FadeOut( System.Action callbackOnComp, float animeTime = 1.8f ){
		StartCoroutine( Show( 0f, animeTime, false, callbackOnComp ) );
	}

	void Start() {

	}

	IEnumerator Show( float waitSec = 0.7f, float animeTime = 0.5f, bool isFadeIn = true, System.Action callbackOnComp = null ){

		UnityEngine.UI.Image curtainImage = GetComponent<UnityEngine.UI.Image>();

		curtainImage.color = WhiteToClear( isFadeIn, 0f );
		curtainImage.enabled = true;

		yield return new WaitForSeconds(waitSec);

		// The fade measures unscaled time, so its speed ignores Time.timeScale, though the
		// WaitForSeconds above uses scaled time.
		float beginTime = Time.unscaledTime;
		float elapsedTime = 0.0f;	
		float percent = 0.0f;	

		while( elapsedTime < animeTime ) {
			percent = elapsedTime/ animeTime;
			curtainImage.color = WhiteToClear( isFadeIn, percent );
			yield return new WaitForEndOfFrame();
			elapsedTime = Time.unscaledTime - beginTime;
		}

		curtainImage.color = WhiteToClear(isFadeIn, 1f);
		if( callbackOnComp != null ){ callbackOnComp.Invoke(); }
	}

	Color WhiteToClear( bool isFadeIn, float percent ){
		// For a fade-out the lerp factor is inverted: percent 0.25 gives 0.75, three quarters of
		// the way to clear.
		return Color.Lerp( Color.white, Color.clear, isFadeIn ? percent : 1f - percent );
	}

	void Update() {

	}
}
