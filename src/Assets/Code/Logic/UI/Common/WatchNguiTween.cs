/*
 * Watches the NGUI tweens on a parent's direct children and signals when the play-once tweens have
 * finished. The constructor gathers every tweener, hooks each finish event into a shared counter,
 * and keeps alpha, position and scale tweens in extra lists. Activate enables the gathered tweens,
 * and AdvanceLastFrame snaps the alpha, position and scale tweens to their end values.
 */
using System.Collections.Generic;
using UnityEngine;


public class WatchNguiTween
{
    private IList<UITweener> tweenList;
    private IList<TweenAlpha> tAlphaList;
    private IList<TweenPosition> tPosList;
    private IList<TweenScale> tScaleList;

    /// <summary>
    /// Count of Once-style tweens; finish events are compared against it before the delegate is
    /// called.
    /// </summary>
    private int onceTweenNum;
    private int finishedTweenNum;

    public WatchNguiTween(Transform parent)
    {
        tweenList = new List<UITweener>();
        tAlphaList = new List<TweenAlpha>();
        tPosList = new List<TweenPosition>();
        tScaleList = new List<TweenScale>();
        onceTweenNum = 0;
        finishedTweenNum = 0;

        // Only immediate children are scanned, not the parent or deeper descendants.
        for (int i = 0; i < parent.childCount; i++) {
            var child = parent.GetChild(i);
            var tweens = child.GetComponents<UITweener>();
            foreach (var tw in tweens) {
                tweenList.Add(tw);
                tw.AddOnFinished(OnFinished);
                if (tw.style == UITweener.Style.Once) {
                    onceTweenNum++;
                }
            }

            var tAlpha = child.GetComponents<TweenAlpha>();
            foreach (var tw in tAlpha) {
                tAlphaList.Add(tw);
            }

            var tPos = child.GetComponents<TweenPosition>();
            foreach (var tw in tPos) {
                tPosList.Add(tw);
            }

            var tScale = child.GetComponents<TweenScale>();
            foreach (var tw in tScale) {
                tScaleList.Add(tw);
            }
        }
    }

    public Delegate.VVDelegate OnFinishedDelegate {
        get;
        set;
    }

    private void OnFinished()
    {
        finishedTweenNum++;
        // With >=, every finish after the target is reached calls the delegate again, and with no
        // Once tweens the first finish calls it.
        if (OnFinishedDelegate != null && finishedTweenNum >= onceTweenNum) {
            OnFinishedDelegate();
        }
    }

    public void Activate()
    {
        foreach (var tw in tweenList) {
            tw.enabled = true;
        }
    }

    public void AdvanceLastFrame()
    {
        foreach (var tw in tAlphaList) {
            // Tweens already at their target are skipped, so their listeners do not run again.
            if (tw.value == tw.to) {
                continue;
            }
            tw.duration = 0f;
            tw.value = tw.to;
            // Listeners run here by hand, then are cleared so they cannot fire a second time.
            EventDelegate.Execute(tw.onFinished);
            tw.onFinished.Clear();
        }

        foreach (var tw in tPosList) {
            if (tw.value == tw.to) {
                continue;
            }
            tw.duration = 0f;
            tw.value = tw.to;
            EventDelegate.Execute(tw.onFinished);
            tw.onFinished.Clear();
        }

        foreach (var tw in tScaleList) {
            if (tw.value == tw.to) {
                continue;
            }
            tw.duration = 0f;
            tw.value = tw.to;
            EventDelegate.Execute(tw.onFinished);
            tw.onFinished.Clear();
        }
    }
}
