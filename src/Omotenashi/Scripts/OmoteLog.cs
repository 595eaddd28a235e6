/*
 * Static wrappers over Unity's Debug logging that format the message with string.Format and log
 * only in development builds; the Unless variants log only when the assertion is false. Formatting
 * sits inside the guard, so release builds never run it.
 */
using UnityEngine;

class OmoteLog
{
    public static void Info(string text, params object[] args)
    {
        if (Debug.isDebugBuild) {
            Debug.Log(string.Format(text, args));
        }
    }
    
    public static void Warn(string text, params object[] args)
    {
        if (Debug.isDebugBuild) {
            Debug.LogWarning(string.Format(text, args));
        }
    }
    
    public static void WarnUnless(bool assertion, string text, params object[] args)
    {
        if (Debug.isDebugBuild && assertion == false) {
            Debug.LogWarning(string.Format(text, args));
        }
    }
    
    public static void Error(string text, params object[] args)
    {
        if (Debug.isDebugBuild) {
            Debug.LogError(string.Format(text, args));
        }
    }
    
    public static void ErrorUnless(bool assertion, string text, params object[] args)
    {
        if (Debug.isDebugBuild && assertion == false) {
            Debug.LogError(string.Format(text, args));
        }
    }
}
