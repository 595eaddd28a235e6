/*
 * Restores a save from the server using a code and password entered in a child popup. Awake wires
 * that popup's close callback: closing by return hides this object and fires readCloseEvent, and
 * any other close shows the shared loading overlay and starts Read. Read posts the form, waits at
 * most TIME_OUT seconds through ResponseCheckForTimeOutWWW, and replaces the local save when the
 * JSON reply has no "message" key. It then shows the outcome in the sibling error popup and hides
 * this object. readCloseEvent is invoked without a null check, so it must be assigned before any
 * close.
 */
using UnityEngine;
using System.Collections;
using Garvevik;
using Debug = UnityEngine.Debug;

public class DataMigrationReadCtrl : MonoBehaviour {
    #region member
    public delegate void ReadCloseEvent();
    const string TIME_OUT_MESSAGE = "インターネットに接続できませんでした。\n \nタイムアウトエラーです。";
    const string ERROR_MESSAGE = "インターネットに接続できませんでした。";
    const float TIME_OUT = 5.0f;

    public ReadCloseEvent readCloseEvent;

    GameObject exePopup;
    GameObject errorPopup;
    string errorMessage;
    GameObject loading;
    #endregion member

    void Awake()
    {
        exePopup = transform.FindChild("PopupExe").gameObject;
        // Looked up on the parent, so the result popup stays visible after this object deactivates
        // at the end of Read.
        errorPopup = transform.parent.FindChild("PopupError").gameObject;

        var popupMigrationRead = exePopup.GetComponent<PopupMigrationExe>();

        popupMigrationRead.onCloseComp = () =>
        {
            //戻るで閉じた
            if (popupMigrationRead.isReturn)
            {
                Debug.Log("実行を戻るで閉じた");
                readCloseEvent();
                gameObject.SetActive(false);
                return;
            }

            Debug.Log("通信");
            //通信すんで
            loading = GameMgr.ObjectMgrIns().loading;

            // Matches the overlay's scale to the UI root so it renders at the same size as the
            // rest of the UI.
            loading.transform.localScale = GameObject.FindWithTag("UIRoot").transform.localScale;

            //通信中表示
            loading.transform.FindChild("Label").GetComponent<UILabel>().text = "通信中";

            loading.SetActive(true);

            StartCoroutine(Read(popupMigrationRead.code, popupMigrationRead.pass));
            return;
        };
    }

    void Start () {
        // Awake has already run by now, so the callback wiring stays in place while the object
        // starts hidden.
        gameObject.SetActive(false);
    }

    public void OpenReadPopup()
    {
        exePopup.SetActive(true);
        exePopup.GetComponent<PopupMigrationExe>().Open();
    }
    public IEnumerator Read(string code, string pass)
    {
        //POST通信用
        var form = new WWWForm();

        //申請内容
        form.AddField("api", "tunnel");

        //UUID
        form.AddField("UUID", SaveDataManager.uuid);

        //バージョン番号
        form.AddField("version", BundleVersion.version);

        // 引き継ぎ用
        form.AddField("relation_code", code);
        form.AddField("password", pass);

        var www = new WWW(ServerUrlManager.GetSuccessionReadURL(), form);

        ////成功なら保存していたデータを上書きする
        yield return StartCoroutine(ResponseCheckForTimeOutWWW(www, TIME_OUT));

        // loading is the field set in the close callback, so Read assumes it was started from
        // there.
        loading.SetActive(false);

        // There are three outcomes. A request still unfinished after the wait is a timeout, a
        // finished one with a null error goes on to parse the body, and any other error gives
        // ERROR_MESSAGE.
        bool isSuccess;
        // タイムアウト
        if (!www.isDone)
        {
            isSuccess = false;
            errorMessage = TIME_OUT_MESSAGE;
        }
        else if (www.error == null && www.error != string.Empty)
        {
            //通信成功
            Debug.Log("通信成功");

            IDictionary jsonList = MiniJSON.Json.Deserialize(www.text) as IDictionary;

            //エラー時に返ってくるjsonがあったらエラーにする (jsonでなければ通信失敗)
            if (jsonList == null || jsonList["message"] != null)
            {
                isSuccess = false;
                // A body that is not a JSON object yields null and the generic message; otherwise
                // the server's own message text is shown.
                errorMessage = jsonList == null ? ERROR_MESSAGE : (string)jsonList["message"];
            }
            else
            {
                isSuccess = true;
                string saveDataJson = (string)jsonList["save_data"];
                Debug.Log(saveDataJson);

                //セーブデータを上書きする
                GameMgr.DataMgrIns().RenewSaveData(saveDataJson);
            }
        }
        else //通信失敗
        {
            isSuccess = false;
            errorMessage = ERROR_MESSAGE;
        }
        // Disposal happens for all three outcomes, including a timed-out request that is still
        // pending.
        www.Dispose();
        //結果を表示
        var resultPopupCtrl = errorPopup.GetComponent<PopupErrorCtrl>();
        resultPopupCtrl.Open();

        var lab = errorPopup.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
        KDebug.ASSERT(lab != null, string.Empty);

        if (isSuccess)
        {
            lab.text = "成功";
            resultPopupCtrl.SetContext("引き継ぎに成功しました。");
        }
        else
        {
            lab.text = "エラー";
            resultPopupCtrl.SetContext(errorMessage);
        }
        

        // EventDelegate.Set replaces any earlier onClick handlers, so repeated reads do not stack
        // close callbacks on the shared button.
        EventDelegate.Set(errorPopup.transform.FindChild("ButtonClose").GetComponent<UIButton>().onClick, () =>
        {
            resultPopupCtrl.OnClose();

            resultPopupCtrl.popupEvent = () =>
            {
                readCloseEvent();

            };

        });

        this.gameObject.SetActive(false);
    }
    IEnumerator ResponseCheckForTimeOutWWW(WWW www, float timeOut)
    {
        // Polls every 0.5 s of Time.time. With TIME_OUT 5, the loop exits after roughly ten waits
        // even if the request is unfinished, and the caller detects that through isDone. The final
        // yield adds one more frame.
        float requestTime = Time.time;

        while (!www.isDone)
        {
            if (Time.time - requestTime < timeOut)
                yield return new WaitForSeconds(0.5f);
            else
                break;
        }
        yield return null;
    }
}
