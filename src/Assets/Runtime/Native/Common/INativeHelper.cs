/*
 * Declares the platform calls the game needs: two dialogs, each reporting the pressed button to a
 * callback method on a GameObject, and a query for the app version.
 */
using UnityEngine;

namespace Garvevik
{
    /// <summary>
    /// 各プラットフォームのネイティブ処理 (Native から呼ばれる)
    /// </summary>
    public interface INativeHelper
    {
        void ShowDialogCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "", string buttonLabel1 = "", string buttonLabel2 = "");

        void ShowDialogWithOKCancelCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject, string callbackMethod, string buttonLabel1, string buttonLabel2);

        string GetAppVersion();
    }
}
