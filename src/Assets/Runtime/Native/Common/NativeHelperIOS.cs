/*
 * Routes dialog and version requests to the iOS plugin declared in NativeBindingIOS. A null
 * callback target selects the OK-only native dialog, which takes just one label. Any other target
 * selects the two-button dialog, which receives the target's name and the method name as strings.
 * The methods without custom labels use Native's static OK and Cancel label fields.
 */
using UnityEngine;

namespace Garvevik
{
    public class NativeHelperIOS : MonoBehaviour, INativeHelper
    {
		/////
		// member
		/////
        private string mCallbackTargetObjectName = string.Empty;
        private string mCallbackMethodName = string.Empty;

		/////
		/// public 
		/////
        #region public function

        public void ShowDialog(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "") 
        {
            // The OK-only variant takes no callback, so callbackMethod is ignored in this branch.
            if( callbackTargetGameObject == null )
            {
                NativeBindingIOS.GarvevikPlugin_ShowNativeDialogOnlyOK(
                    title,
                    text,
                    Native.BUTTON_OK_LABEL
                );
            }
            else
            {
                NativeBindingIOS.GarvevikPlugin_ShowNativeDialog( 
                    title, 
                    text, 
                    callbackTargetGameObject.name, 
                    callbackMethod,
                    Native.BUTTON_OK_LABEL,
                    Native.BUTTON_Cancel_LABEL
                );
            }
        }

		public void ShowDialogCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "", string buttonLabel1 = "", string buttonLabel2 = "") 
		{
			// Same branching as ShowDialog; in the null case buttonLabel1 becomes the single
			// button and buttonLabel2 is not used.
			if( callbackTargetGameObject == null )
			{
                NativeBindingIOS.GarvevikPlugin_ShowNativeDialogOnlyOK(
					title,
					text,
					buttonLabel1
				);
			}
			else
			{
				NativeBindingIOS.GarvevikPlugin_ShowNativeDialog( 
					title, 
					text, 
					callbackTargetGameObject.name, 
					callbackMethod,
					buttonLabel1,
					buttonLabel2
				);
			}
		}

        /// <summary>
        /// Always shows the two-button dialog; a null callbackTargetGameObject throws
        /// NullReferenceException at .name.
        /// </summary>
        public void ShowDialogWithOKCancel (string title, string text, GameObject callbackTargetGameObject, string callbackMethod) 
        {
            NativeBindingIOS.GarvevikPlugin_ShowNativeDialog( 
                title, 
                text, 
                callbackTargetGameObject.name, 
                callbackMethod,
                Native.BUTTON_OK_LABEL,
                Native.BUTTON_Cancel_LABEL
            );
        }

        public void ShowDialogWithOKCancelCustomButtonLabel (string title, string text, GameObject callbackTargetGameObject, string callbackMethod, string buttonLabel1, string buttonLabel2) 
        {
            NativeBindingIOS.GarvevikPlugin_ShowNativeDialog( 
                title, 
                text, 
                callbackTargetGameObject.name, 
                callbackMethod,
                buttonLabel1,
                buttonLabel2
            );
        }

        /// <summary>
        /// アプリのバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public string GetAppVersion()
        {
            // Returns whatever the native GetVersionCode gives, while the Android helper returns
            // versionName.
            return NativeBindingIOS.GetVersionCode();
        }
        #endregion
    }
}
