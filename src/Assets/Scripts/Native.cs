using UnityEngine;

namespace Garvevik
{
    /// <summary>
    /// ネイティブとのデータやり取り、表示を調整します
    /// </summary>
    public class Native : MonoBehaviour
    {
        private static Native instance;

        /// <summary>
        /// 各プラットフォームの処理を呼ぶクラス
        /// </summary>
        private INativeHelper helper;

        public static string BUTTON_OK_LABEL = "OK";
        public static string BUTTON_Cancel_LABEL = "Cancel";

        public static Native Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (Native)FindObjectOfType(typeof(Native));

                    if (instance == null)
                    {
                        GameObject go = new GameObject();
                        go.transform.parent = GarvevikSystem.Instance.transform;
                        go.name = "Native";
                        instance = go.gameObject.AddComponent<Native>();
                    }
                }
                return instance;
            }
        }

        /////
        /// private 
        /////
        #region private function

        void Awake()
        {
            Init();
        }

        #endregion


        /////
		/// public 
		/////
        #region public function

        public void Init()
        {
#if UNITY_EDITOR
            helper = gameObject.AddComponent<NativeHelperUnityEditor>();
#elif UNITY_IOS
            helper = gameObject.AddComponent<NativeHelperIOS>();
#elif UNITY_ANDROID
            helper = gameObject.AddComponent<NativeHelperAndroid>();
#endif
        }

        public static void ShowDialog(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "")
        {
            ShowDialogCustomButtonLabel(title, text, callbackTargetGameObject, callbackMethod, BUTTON_OK_LABEL, BUTTON_Cancel_LABEL);
        }

        /// <summary>
        /// OKボタン、Cancelボタンのダイアログを表示します。
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="text">テキスト</param>
        /// <param name="callbackTargetGameObject">コールバックを通知するゲームオブジェクト</param>
        /// <param name="callbackMethod">コールバックメソッド名</param>
        public static void ShowDialogCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "", string buttonLabel1 = "", string buttonLabel2 = "")
        {
            Instance.helper.ShowDialogCustomButtonLabel(title, text, callbackTargetGameObject, callbackMethod, buttonLabel1, buttonLabel2);
        }

        /// <summary>
        /// OKボタン、Cancelボタンのダイアログを表示します。
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="text">テキスト</param>
        /// <param name="callbackTargetGameObject">コールバックを通知するゲームオブジェクト</param>
        /// <param name="callbackMethod">コールバックメソッド名</param>
        public static void ShowDialogWithOKCancel(string title, string text, GameObject callbackTargetGameObject, string callbackMethod)
        {
            ShowDialogWithOKCancelCustomButtonLabel(title, text, callbackTargetGameObject, callbackMethod, BUTTON_OK_LABEL, BUTTON_Cancel_LABEL);
        }

        /// <summary>
        /// OKボタン、Cancelボタンのダイアログを表示します。
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="text">テキスト</param>
        /// <param name="callbackTargetGameObject">コールバックを通知するゲームオブジェクト</param>
        /// <param name="callbackMethod">コールバックメソッド名</param>
        public static void ShowDialogWithOKCancelCustomButtonLabel(string title, string text, GameObject callbackTargetGameObject, string callbackMethod, string buttonLabel1, string buttonLabel2)
        {
            Instance.helper.ShowDialogWithOKCancelCustomButtonLabel(title, text, callbackTargetGameObject, callbackMethod, buttonLabel1, buttonLabel2);
        }

        /// <summary>
        /// OKボタンのダイアログを表示します。
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="text">テキスト</param>
        /// <param name="callbackTargetGameObject">コールバックを通知するゲームオブジェクト</param>
        /// <param name="callbackMethod">コールバックメソッド名</param>
        public static void ShowDialogWithOKCallback(string title, string text, GameObject callbackTargetGameObject, string callbackMethod)
        {
            Instance.helper.ShowDialogCustomButtonLabel(title, text, callbackTargetGameObject, callbackMethod, BUTTON_OK_LABEL, null);
        }

        /// <summary>
        /// アプリのバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public static string GetAppVersion()
        {
            return Instance.helper.GetAppVersion();
        }
        #endregion
    }
}
