/*
 * Forwards dialog requests to a Java bridge class through static JNI calls and reads the app
 * version from Android's package manager. Dialog calls without a callback target open a one-button
 * dialog. Calls with a target pass its GameObject name and a method name, so the Java side
 * addresses the receiver by name. Reading the version walks UnityPlayer's current activity to the
 * application context, then to the PackageManager, and finally to this package's PackageInfo.
 */
using UnityEngine;

namespace Garvevik
{
    /// <summary>
    /// Android側の呼び出し処理をラッピングします
    /// </summary>
    public class NativeHelperAndroid : MonoBehaviour, INativeHelper
    {
		/////
		/// public 
		/////
        #region public function

        public void ShowDialogCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "", string buttonLabel1 = "", string buttonLabel2 = "")
        {
            // With no target only buttonLabel1 reaches Java; callbackMethod and buttonLabel2 are
            // dropped.
            if (callbackTargetGameObject == null)
            {
                AndroidJavaClass pickerClass = new AndroidJavaClass( "jp.co.dortedor.chogeplugin.Bridge" );
                pickerClass.CallStatic("showDialog",  title, text, buttonLabel1 );
            }
            else
            {
                AndroidJavaClass pickerClass = new AndroidJavaClass( "jp.co.dortedor.chogeplugin.Bridge" );
                // The receiver is passed by its name string, not as an object, because the Java
                // bridge takes only primitive and string arguments here.
                pickerClass.CallStatic("showDialogWithOKCacel", title, text, callbackTargetGameObject.name, callbackMethod, buttonLabel1, buttonLabel2);
            }
        }

        /// <summary>
        /// There is no null check, so a null callbackTargetGameObject throws NullReferenceException
        /// when .name is read.
        /// </summary>
        public void ShowDialogWithOKCancelCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject, string callbackMethod, string buttonLabel1, string buttonLabel2)
        {
            AndroidJavaClass pickerClass = new AndroidJavaClass( "jp.co.dortedor.chogeplugin.Bridge" );
            pickerClass.CallStatic("showDialogWithOKCacel", title, text, callbackTargetGameObject.name, callbackMethod, buttonLabel1, buttonLabel2);
        }

        /// <summary>
        /// アプリのバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public string GetAppVersion()
        {
            string versionName = string.Empty;
            AndroidJavaObject pinfo = GetPackageInfo();

            // Reads the versionName field, the user-visible version string, not the numeric
            // version code.
            versionName = pinfo.Get<string>("versionName");
            return versionName;
        }

        /// <summary>
        /// Android側のPackageInfoを取得する
        /// </summary>
        /// <returns>The package info.</returns>
        private static AndroidJavaObject GetPackageInfo()
        {
            AndroidJavaClass pictlass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            // currentActivity is a static field that UnityPlayer exposes.
            AndroidJavaObject currentActivity = pictlass.GetStatic<AndroidJavaObject> ("currentActivity");    // 現在のActivityの取得
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");    // 現在のcontextの取得

            AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");         // PackageManagerの取得
            // The flag value is read from the Java constant at runtime instead of being copied as
            // a literal.
            AndroidJavaClass contextClass = new AndroidJavaClass("android.content.pm.PackageManager");       // PackageManagerクラスの取得

            // getPackageInfo is queried with this app's own package name, so it describes the
            // running app.
            AndroidJavaObject pinfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), contextClass.GetStatic<int>("GET_ACTIVITIES"));  // PackageInfoの取得
            return pinfo;
        }
        #endregion
    }
}
