/*
 * Declares the entry points of the iOS native plugin, linked into the app itself via "__Internal"
 * and called only through NativeHelperIOS.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Garvevik
{
	public class NativeBindingIOS {
        /// <summary>
        /// The callback receiver is passed as a GameObject name string, since only strings cross
        /// this boundary.
        /// </summary>
        [DllImport("__Internal")]
        public static extern void GarvevikPlugin_ShowNativeDialog(string title, string text, string callbackTargetGameObjectName, string callbackMethod, string buttonLabel1, string buttonLabel2);
        
        [DllImport("__Internal")]
        public static extern void GarvevikPlugin_ShowNativeDialogOnlyOK(string title, string text, string buttonLabel);
        
        [DllImport("__Internal")]
        public static extern string GetVersionCode();
    }
}
