/*
 * Plays music and sound effects through a component on its own persistent GameObject made by
 * Create. Awake adds one AudioSource for music, plus one per SE_TYPE value loaded from Sound/SE/
 * under the enum's name, so the enum value indexes the array. PlayBGM loads Sound/BGM/ plus the
 * type name on every call. bgmEnable and seEnabled only block starting sounds; they do not stop
 * sounds already playing.
 */
using UnityEngine;
using System.Collections;

//===============================
//	BGM と SE の再生
//	シーンをまたいで残るオブジェクトに付く
//	BGM 用に 1 つ、SE の種類ごとに 1 つ AudioSource を持つ
//===============================
public class SoundMgr : MonoBehaviour
{
	public enum BGM_TYPE
	{
		TITLE,
		STAGE,
		ENDING
	}

	public enum SE_TYPE
	{
		CLICK,
		CANCEL,
		SELECTED,
		TAP_START,
		SCROLL,
		START_SCROLLED,
		GRAVITY,
		HIT_LOW,
		HIT_MID,
		HIT_HIGH,
		GET_STAR,
		CLEAR,
		GAME_OVER,
		RESULT
	}

	// BGM を鳴らすか
	public bool bgmEnable = true;
	// SE を鳴らすか
	public bool seEnabled = true;

	private AudioSource bgmSource;
	private AudioSource[] seSources;
	private bool isBgmLoop = true;

	/*! シーンをまたいで残る SoundMgr を作る
	 */
	public static SoundMgr Create()
	{
		GameObject obj = new GameObject("SoundMgr");
		DontDestroyOnLoad(obj);
		return obj.AddComponent<SoundMgr>();
	}

	void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();

		// Sized by the number of enum values; this matches the casts below because SE_TYPE runs 0
		// to 13 without gaps.
		seSources = new AudioSource[System.Enum.GetValues(typeof(SE_TYPE)).Length];
		for (int i = 0; i < seSources.Length; i++)
		{
			seSources[i] = gameObject.AddComponent<AudioSource>();
			seSources[i].clip = Resources.Load<AudioClip>("Sound/SE/" + ((SE_TYPE)i).ToString());
		}
	}

	public void PlayBGM(BGM_TYPE type, float volume)
	{
		if (!bgmEnable) { return; }

		bgmSource.clip = Resources.Load<AudioClip>("Sound/BGM/" + type.ToString());
		bgmSource.loop = isBgmLoop;
		bgmSource.volume = volume;
		bgmSource.Play();
	}

	public void StopBGM()
	{
		bgmSource.Stop();
	}

	// エンディング曲を一度だけ流す
	public void ChangeNonLoopBGMMode()
	{
		// Takes effect at the next PlayBGM; the track already playing keeps looping.
		isBgmLoop = false;
	}

	public void RevertLoopBGMMode()
	{
		isBgmLoop = true;
		bgmSource.loop = true;
	}

	/*! SE の再生
	 * @param isLoop ループするか
	 * @param restartIfPlaying 鳴っている途中でも鳴らし直すか (false なら鳴っている間は鳴らさない)
	 */
	public void PlaySE(SE_TYPE type, bool isLoop = false, bool restartIfPlaying = false)
	{
		if (!seEnabled) { return; }

		AudioSource source = seSources[(int)type];
		if (source.isPlaying && !restartIfPlaying) { return; }

		source.loop = isLoop;
		source.Play();
	}

	public void StopSE(SE_TYPE type)
	{
		seSources[(int)type].Stop();
	}

	/*! BGM の音量を time 秒で 0 にして止め、音量を戻す
	 */
	public IEnumerator FadeOutAndStop(float time)
	{
		float volume = bgmSource.volume;
		float beginTime = Time.unscaledTime;

		while (Time.unscaledTime - beginTime < time)
		{
			// With time 2 and a start volume of 0.8, one second in gives 0.4. After the loop the
			// source is stopped and the start volume is restored for the next PlayBGM. A time of 0
			// or less skips the loop and stops at once.
			bgmSource.volume = Mathf.Lerp(volume, 0f, (Time.unscaledTime - beginTime) / time);
			yield return null;
		}

		StopBGM();
		bgmSource.volume = volume;
	}
}
