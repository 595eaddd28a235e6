/*
 * Countdown advanced by Time.deltaTime through repeated Update calls. Update returns true once
 * LimitTime is reached and fires OnFinishedDelegate once at that moment; pausing freezes the
 * elapsed time.
 */
using UnityEngine;


public class Timer
{
	public float LimitTime { get; private set; }
	public float ElapsedTime { get; private set; }
	/// <summary>
	/// Goes negative when the last frame overshoots: limit 1 and elapsed 1.02 gives -0.02.
	/// </summary>
	public float RemainingTime { get { return LimitTime - ElapsedTime; } private set { } }
	public bool IsPausing { get; private set; }
	public bool IsFinished { get; private set; }

	public Delegate.VVDelegate OnFinishedDelegate { get; set; }

	public Timer () { Reset (); }
	public Timer (float limitTime) { Reset (limitTime); }

	public void Pause () { IsPausing = true; }
	public void Unpause () { IsPausing = false; }

	public void Reset ()
	{
		ElapsedTime = 0f;
		IsPausing = false;
		IsFinished = false;
	}

	public void Reset (float limitTime)
	{
		if (limitTime <= 0f) {
			Debug.LogError("「limitTime > 0.0f」を許可.  (limitTime : " + limitTime + ")");
		}
		// Applied even when the error is logged; with a limit of 0, the first unpaused Update
		// finishes the timer.
		LimitTime = limitTime;
		Reset ();
	}

	public bool Update ()
	{
		if (IsFinished) { return true; }
		if (IsPausing) { return false; }

		ElapsedTime += Time.deltaTime;
		if (ElapsedTime >= LimitTime) {
			IsFinished = true;
			if (OnFinishedDelegate != null) {
				OnFinishedDelegate.Invoke ();
			}
			return true;
		}
		return false;
	}
}
