/*
 * Swipe trail built from ten copies of touchRoot created under this object. While a swipe lasts, a
 * coroutine plays the TapEffect swipe animation on each copy in turn at the pointer position.
 */
using UnityEngine;
using System.Collections;

public class SwipeEffect : MonoBehaviour
{
	
	private const int CountEffectObj = 10;
	[SerializeField] private GameObject touchRoot = null;
	private static Vector3 effectScale = Vector3.one * 0.5f;
	
	void Start()
	{
		for (int i = 0; i < CountEffectObj; i++)
		{
			// objectをインスタンス化
			GameObject effObj = Instantiate(touchRoot) as GameObject;
			effObj.transform.SetParent(transform);
			effObj.transform.localScale = effectScale;
		}
	}
	
	public void OnBeginSwipe()
	{
		StartCoroutine( this.showSwipeAnime() );
	}

	public void OnEndSwipe()
	{
		StopAllCoroutines();
	}
	
	/// <summary>
	/// The default timeout equals CountEffectObj, so a swipe stops making effects after 10 unscaled
	/// seconds even if OnEndSwipe is never called.
	/// </summary>
	private IEnumerator showSwipeAnime(float intervalSec = 0.1f, int timeOutSec = CountEffectObj)
	{
		// Unscaled time keeps the trail running while Time.timeScale is 0.
		float beginTime = Time.unscaledTime;
		float currentInterval = 0f;
		Vector2 lastEffectPos = Vector2.zero;
		int nextAnimeIndex = 0;
		
		
		while(Time.unscaledTime - beginTime < timeOutSec)
		{
			// The first pass always plays an effect; later passes need 0.1 s since the last effect
			// and at least 5 pixels of pointer movement.
			if(currentInterval == 0f
				|| ( (intervalSec <= currentInterval) && !this.isStaySamePos(lastEffectPos)) )
			{
				currentInterval = 0f;
				// アニメーション演出再生、アニメーション再生面を切り替える。
				transform.GetChild(nextAnimeIndex).GetComponent<TapEffect>().PlaySwipeEffect();
				// Cycles 0 to 9 and back to 0, reusing the oldest child; every child must carry
				// TapEffect.
				nextAnimeIndex = (nextAnimeIndex < CountEffectObj - 1)? nextAnimeIndex + 1: 0;
				lastEffectPos = TapEffect.CurrentTapPos;
			}
			yield return new WaitForEndOfFrame();
			currentInterval += Time.unscaledDeltaTime;
		}
	}
	
	void Update()
	{
	}

	private bool isStaySamePos(Vector2 lastPos, float distanceSamePos = 5f)
	{
		return Vector2.Distance(TapEffect.CurrentTapPos, lastPos) < distanceSamePos;

	}
}
