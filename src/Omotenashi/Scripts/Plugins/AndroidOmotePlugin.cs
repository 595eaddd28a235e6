/*
 * Lazily creates and caches the handle to the native plugin's Java class, calling its initialize
 * method with the current Unity activity on first access. OmotePlugin and AdViewPromise make their
 * calls through Class.
 */
using UnityEngine;

static class AndroidOmotePlugin
{
    static AndroidJavaClass sClass;
    
    public static AndroidJavaClass Class
    {
        get {
            if (sClass == null) {
                Initialize();
            }
            return sClass;
        }
    }
    
    static void Initialize()
    {
        sClass = new AndroidJavaClass("jp.dortedor.omotenashi.unity.OmotenashiUnity");
        var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        sClass.CallStatic("initialize", activity);
    }
}
