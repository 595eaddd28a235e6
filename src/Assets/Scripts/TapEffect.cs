/*
 * Tap and swipe ripple. It moves itself to the current touch or mouse position and runs coroutines
 * that grow an outer image, plus a delayed inner image for taps, while fading them out. canShow
 * turns the effect off during stage play when the player can already touch, with an exception for
 * stage0 while the tutorial still blocks touch. OnTap skips a tap that ends a drag. SwipeEffect
 * calls PlaySwipeEffect for ripples that use only the outer image.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;


/// <summary>
/// タップ演出
/// </summary>
public class TapEffect : MonoBehaviour
{
	// アニメーション開始後、変化終了させる時間の割合
	private const float PercentOnBeginToVanish = 0.5f;
	// アニメーション残り時間
	private const float RestPercentOnBeginToVanish = 1f - PercentOnBeginToVanish;
	
	private bool isPlayingEffect = false;
	[SerializeField] private GameObject outer = null;
	[SerializeField] private GameObject inner = null;
	private static Vector3[] ScaleFromTo = {new Vector3(0.3f, 0.3f, 0.3f), new Vector3(2.5f, 2.5f, 2.5f)};
	private static Color[] ColorFromTo = {Color.white, Color.clear};
	private bool hasDragged = false;

	/// <summary>
	/// True only when an object tagged Player exists, has PlayerControl, and its CanTouch is set;
	/// the lookup runs on every read.
	/// </summary>
	private bool canTouchByPlayer
	{
		get {
			GameObject playerObj = GameObject.FindWithTag("Player");
			if (playerObj != null)
			{
				PlayerControl playerCtrl = playerObj.GetComponent<PlayerControl>();
				if (playerCtrl != null)
				{
					if (playerCtrl.CanTouch)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	
	private bool canTouchInTutorial
	{
		get {
			GameObject tutorialObj = GameObject.FindWithTag("Tutorial");
			if (tutorialObj != null)
			{
				TutorialCtrl tutorialCtrl = tutorialObj.GetComponent<TutorialCtrl>();
				if (tutorialCtrl != null)
				{
					if(tutorialCtrl.CanTouch)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	
	public static Vector2 CurrentTapPos
	{
		get
		{
			// Uses the most recent touch when any touch exists, otherwise the mouse position.
			return (Input.touchSupported && 0 < Input.touchCount)? Input.GetTouch( Input.touchCount - 1 ).position:
				new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
	}

	private bool canShow()
	{
		// Returns false only when the time scale is 1, the scene name contains stage followed by
		// digits, the player can touch, and either the scene is not stage0 or the tutorial allows
		// touch; every other case returns true.
		if((Time.timeScale == 1f)
		   		&& Regex.IsMatch(Application.loadedLevelName, @"stage\d+")
				&& canTouchByPlayer)
		{
			if((Application.loadedLevelName != "stage0")
					|| canTouchInTutorial)
			{
				return false;
			}
		}
		return true;
	}

	public void OnBeginDrag()
	{
		this.hasDragged = true;
	}

	public void OnTap()
	{
		if(!this.hasDragged)
		{
			playEffect();
		}
		// Cleared on every tap, so only the tap that ends a drag is skipped.
		this.hasDragged = false;
	}
	
	public void PlaySwipeEffect()
	{
		playEffect(false);
	}
	
	private void playEffect(bool isNeedInner = true)
	{
		if(!canShow()) { return; }

		transform.position = CurrentTapPos;
		StartCoroutine(this.playAnime(outer));
		if(isNeedInner)
		{
			StartCoroutine(this.playAnime(inner, 0.1f));
		}
	}

	// 再生アニメを徐々に大きく、徐々に透明にして見えなくする
	private IEnumerator playAnime(GameObject effObj, float delayTime = 0f, float waitTime = 0.4f)
	{
		UnityEngine.UI.Image tapImage = effObj.GetComponent<UnityEngine.UI.Image>();
		// Kept invisible during the delay, so the inner image does not show in its previous state.
		tapImage.color = Color.clear;

		if(0f < delayTime)
		{
			float delayBeginTime = Time.unscaledTime;
			while(Time.unscaledTime - delayBeginTime < delayTime)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		float beginTime = Time.unscaledTime;
		float elapsedTime = 0f;
		float percent = 0f;
		
		while(elapsedTime < waitTime)
		{
			percent = elapsedTime / waitTime;
			// Sine easing example: at 75% of 0.4 s, sin(0.75·π/2) ≈ 0.92, giving a scale of about
			// 0.3 + 0.92·2.2 ≈ 2.33.
			effObj.transform.localScale = Vector3.Lerp(ScaleFromTo[0], ScaleFromTo[1], Mathf.Sin(percent * Mathf.PI * 0.5f));
			// The image stays white for the first half, then fades; at 75% the lerp factor is
			// (0.75 - 0.5) / 0.5 = 0.5.
			tapImage.color = (percent < PercentOnBeginToVanish)? ColorFromTo[0]: Color.Lerp(ColorFromTo[0], ColorFromTo[1], ((percent - PercentOnBeginToVanish) / RestPercentOnBeginToVanish));
			yield return new WaitForEndOfFrame();
			elapsedTime = Time.unscaledTime - beginTime;
		}
		
		// Sets the final state directly, because the loop exits before percent reaches 1.
		effObj.transform.localScale = ScaleFromTo[1];
		tapImage.color = ColorFromTo[1];
		yield break;
	}
}
