/*
 * Handle for one ad shown through the Android plugin. Remove passes the promise ID that the native
 * show call returned back to removeAd, while RemoveAll calls removeAdAll with no ID.
 */
using UnityEngine;

public class AdViewPromise
{
    private int mPromiseId;
        
    internal AdViewPromise(int promiseId)
    {
        mPromiseId = promiseId;
    }
    
    /// <summary>
    /// <mark>広告を閉じます。</mark>
    /// </summary>
    public void Remove()
    {
        AndroidOmotePlugin.Class.CallStatic("removeAd", mPromiseId);
    }
    
    /// <summary>
    /// <mark>全ての広告を閉じます。</mark>
    /// </summary>
    public static void RemoveAll()
    {
        AndroidOmotePlugin.Class.CallStatic("removeAdAll");
    }
};
