/*
 * Reports Game Center achievements at full progress, based on a stage index or a star count.
 */
using UnityEngine;

public class AchivementRecord : MonoBehaviour  
{
    /// <summary>
    /// Thresholds are cumulative and checked in order, returning at the first one not met. Index 7
    /// reports the 0, 1 and 5 achievements and stops at 10. A negative index reports none, and 20
    /// or more reports all six.
    /// </summary>
    public void SetStageAchivement(int index)
    {
        if (index >= 0)
        { SingletonMonoBehaviour<GameCenterManager>.Instance.ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_2_出発準備完了), 100.0f); }
        else { return; }

        if (index >= 1)
        { SingletonMonoBehaviour<GameCenterManager>.Instance.ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_3_地球への旅立ち), 100.0f); }
        else { return; }

        if (index >= 5)
        { SingletonMonoBehaviour<GameCenterManager>.Instance.ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_4_月が遠くなってきた), 100.0f); }
        else { return; }

        if (index >= 10)
        { SingletonMonoBehaviour<GameCenterManager>.Instance.ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_5_あと半分), 100.0f); }
        else { return; }

        if (index >= 15)
        { SingletonMonoBehaviour<GameCenterManager>.Instance.ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_6_地球まであと少し), 100.0f); }
        else { return; }

        if (index >= 20)
        { SingletonMonoBehaviour<GameCenterManager>.Instance.ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_7_地球への帰還), 100.0f); }
    }
    public void SetStarNumAchivement(int starNum)
    {
        // Each check is independent. A count of 45 reports the 20 and 40 achievements. Only
        // exactly 63 reports the last one, so a count above 63 would not.
        if (starNum >= 20)
        {
            Debug.Log("20個以上");
            SingletonMonoBehaviour<GameCenterManager>.Instance.
            ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_8_スタービギナー), 100.0f);
        }

        if (starNum >= 40)
        {
            Debug.Log("40個以上");
            SingletonMonoBehaviour<GameCenterManager>.Instance.
            ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_9_スターコレクター), 100.0f);
        }

        if (starNum == 63)
        {
            Debug.Log("全部集めた");
            SingletonMonoBehaviour<GameCenterManager>.Instance.
            ReportProgress(GameCenterID.GetID(GameCenterID.ACHIEVE_ID.e_10_スターマスター), 100.0f);
        }
    }
}
