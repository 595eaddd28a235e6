/*
 * Shows dialogs in the Unity Editor by spawning a UI prefab instead of calling native code, so
 * calls routed through INativeHelper still work without a device. Both dialog methods build the
 * same prefab, center it under the scene canvas and then hand every argument to DialogManager.
 * They differ only in which initializer they call.
 */
using UnityEngine;

namespace Garvevik
{
    /// <summary>
    /// UnityEditor内で動かす際のワークアラウンド
    /// </summary>
    public class NativeHelperUnityEditor : MonoBehaviour, INativeHelper
    {
		/////
		/// public 
		/////
        #region public function

		public void ShowDialogCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "", string buttonLabel1 = "", string buttonLabel2 = "")
		{
			// The "as GameObject" cast yields null if the loaded resource is not a GameObject; the
			// following lines would then throw.
			GameObject dialog = Instantiate(Resources.Load("Prefab/Dialog"),Vector3.zero, Quaternion.identity) as GameObject;
			// GameObject.Find returns null when no object matches the path, so a scene without
			// this canvas throws NullReferenceException here.
			dialog.transform.SetParent(GameObject.Find("UGUIRootObject/Canvas").transform);
			// SetParent keeps the world transform by default, which can change local scale under a
			// scaled canvas; resetting it shows the prefab at its own size.
			dialog.transform.localScale = Vector3.one;

			var rec = dialog.GetComponent<RectTransform>();
			// Both positions are zeroed so the dialog sits at its anchor point regardless of where
			// it was instantiated.
			rec.localPosition = Vector3.zero;
			rec.anchoredPosition = Vector2.zero;

			dialog.GetComponent<DialogManager>().Init(title, text, callbackTargetGameObject, callbackMethod, buttonLabel1, buttonLabel2);
		}
		
        public void ShowDialogWithOKCancelCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject, string callbackMethod, string buttonLabel1, string buttonLabel2)
        {
            GameObject dialog = Instantiate(Resources.Load("Prefab/Dialog"),Vector3.zero, Quaternion.identity) as GameObject;
			dialog.transform.SetParent(GameObject.Find("UGUIRootObject/Canvas").transform);
			dialog.transform.localScale = Vector3.one;

			var rec = dialog.GetComponent<RectTransform>();
			rec.localPosition = Vector3.zero;
			rec.anchoredPosition = Vector2.zero;

			dialog.GetComponent<DialogManager>().InitWithOKCancel(title, text, callbackTargetGameObject, callbackMethod, buttonLabel1, buttonLabel2);
        }

        /// <summary>
        /// アプリのバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public string GetAppVersion()
        {
            // A fixed value, since the Editor has no installed package to read a version from.
            return "1.0.0";
        }
        #endregion
    }
}
