// Replacement for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale), written from the game's calls.
// An enabled tween advances with unscaled time over duration, forward or in reverse; a Once tween that reaches its end
// executes onFinished and disables itself.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Only Once exists in this stub; NGUI's Style also offers Loop and PingPong.
	/// </summary>
	public enum Style { Once }

	public static UITweener current;
	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor, amountPerDelta = 1000f;

	float AmountPerDelta
	{
		get
		{
			float sign = Mathf.Sign(amountPerDelta);
			return duration > 0f ? sign / duration : sign * 1000f;
		}
	}

	void Update()
	{
		// NGUI の既定 (ignoreTimeScale) と同じく、止まった時間でも進む
		amountPerDelta = AmountPerDelta;
		factor += amountPerDelta * Time.unscaledDeltaTime;
		if (style == Style.Once && (duration == 0f || factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp01(factor);
			OnUpdate(factor);
			enabled = false;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onFinished);
				current = null;
			}
		}
		else OnUpdate(Mathf.Clamp01(factor));
	}

	public void AddOnFinished(EventDelegate.Callback del) { onFinished.Add(new EventDelegate(del)); }
	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	void Play(bool forward)
	{
		amountPerDelta = Mathf.Abs(AmountPerDelta) * (forward ? 1f : -1f);
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = amountPerDelta < 0f ? 1f : 0f;
		OnUpdate(factor);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mValue = 1f;

	/// <summary>ウィジェットの色のアルファ</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			var w = GetComponent<UIWidget>();
			if (w != null) { var c = w.color; c.a = value; w.color = c; }
		}
	}
	/// <summary>
	/// Here the factor goes straight into Lerp, while NGUI first passes it through the tween's
	/// method and animationCurve.
	/// </summary>
	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float factor) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float factor) { value = from * (1f - factor) + to * factor; }
}
