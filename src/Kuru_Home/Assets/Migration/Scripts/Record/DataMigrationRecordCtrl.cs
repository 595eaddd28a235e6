/*
 * Uploads the current save to the server and shows the code and password the server returns for
 * later restoring. Awake wires three callbacks. The caution popup's yes button shows the loading
 * overlay and starts Record. Its close ends the flow unless it is switching to the result view,
 * and the result popup's close ends the flow and resets the caution controller. Record posts the
 * save JSON, waits at most TIME_OUT seconds, then opens either the result popup or the sibling
 * error popup. recordCloseEvent is invoked without a null check, so it must be assigned first.
 */
using UnityEngine;
using System.Collections;
using Garvevik;

public class DataMigrationRecordCtrl : MonoBehaviour {
    #region member
    public delegate void RecordCloseEvent();
    const string TIME_OUT_MESSAGE = "インターネットに接続できませんでした。\n \nタイムアウトエラーです。";
    const string ERROR_MESSAGE = "インターネットに接続できませんでした。";
    const float TIME_OUT = 5.0f;

    public RecordCloseEvent recordCloseEvent;

    GameObject cautionPopup, resultPopup, errorPopup;
    string errorMessage;

    PopupMigrationRecordCaution cautionCtrl;

    GameObject loading;
    #endregion member


    void Awake()
    {
        cautionPopup = transform.FindChild("PopupCaution").gameObject;
        resultPopup = transform.FindChild("PopupResult").gameObject;
        // Found on the parent, so it sits outside this object and is the same shared error popup
        // that DataMigrationReadCtrl uses.
        errorPopup = transform.parent.FindChild("PopupError").gameObject;

        cautionCtrl = cautionPopup.GetComponent<PopupMigrationRecordCaution>();

        cautionCtrl.onCloseComp = () =>
        {
            //結果表示に移行する時は閉じない
            if (cautionCtrl.isResultView == false)
            {
                // When the caution popup closes because the result view is taking over, the flow
                // continues and only the result popup's close ends it.
                recordCloseEvent();
                this.gameObject.SetActive(false);
            }

            return;
        };

        cautionCtrl.onClickYes = () =>
        {
            //ローディング
            loading = GameMgr.ObjectMgrIns().loading;

            loading.transform.localScale = GameObject.FindWithTag("UIRoot").transform.localScale;

            //通信中表示
            loading.transform.FindChild("Label").GetComponent<UILabel>().text = "通信中";
            loading.SetActive(true);

            StartCoroutine(Record());

            return;
        };



        resultPopup.GetComponent<PopupMigrationResult>().onCloseComp = () =>
        {
            recordCloseEvent();

            // Resets the caution controller's result state before hiding, ahead of the next
            // OpenRecordPopup.
            cautionCtrl.ResetIsResult();

            this.gameObject.SetActive(false);

            return;
        };
    }

	void Start () {
        gameObject.SetActive(false);
	}

    public void OpenRecordPopup()
    {
        cautionPopup.SetActive(true);

        cautionCtrl.Open();
    }

    IEnumerator Record()
    {
        //POST通信用
        var form = new WWWForm();

        //申請内容
        form.AddField("api", "tunnel");

        //ユーザーID
        form.AddField("usrId", SaveDataManager.user_id);

        //UUID
        form.AddField("UUID", SaveDataManager.uuid);

        //バージョン番号
        form.AddField("version", BundleVersion.version);

        //セーブデータ追加
        form.AddField("save_data", GameMgr.DataMgrIns().GetSaveDataJson());

        // The form carries the user id, UUID, version and the full save as JSON. The reply is
        // expected to hold relation_code and password.
        var www = new WWW(ServerUrlManager.GetSuccessionRecordURL(), form);

        yield return StartCoroutine(ResponseCheckForTimeOutWWW(www, TIME_OUT));

        loading.SetActive(false) ;

        // Outcome rules match the read flow: unfinished means timeout, a null error means parse
        // the body, and anything else is a connection error.
        bool isSuccess;
        // タイムアウト
        if (!www.isDone)
        {
            isSuccess = false;
            errorMessage = TIME_OUT_MESSAGE;
        }
        else if (www.error == null && www.error != string.Empty)
        {
            IDictionary jsonList = MiniJSON.Json.Deserialize(www.text) as IDictionary;

            //エラー時に返ってくるjsonがあったらエラーにする (jsonでなければ通信失敗)
            if (jsonList == null || jsonList["message"] != null)
            {
                isSuccess = false;
                errorMessage = jsonList == null ? ERROR_MESSAGE : (string)jsonList["message"];
            }
            else
            {
                isSuccess = true;
                // Both values are cast from the JSON object. Closing the result popup then ends
                // the flow through the callback set in Awake.
                resultPopup.GetComponent<PopupMigrationResult>().SetResult(
                    (string)jsonList["relation_code"],
                    (string)jsonList["password"]);

                resultPopup.GetComponent<PopupMigrationResult>().Open();
            }
        }
        else //通信失敗
        {
            isSuccess = false;
            errorMessage = ERROR_MESSAGE;
        }
        www.Dispose();

        // On failure this object stays active. The flow ends through recordCloseEvent once the
        // error popup's close button runs and popupEvent is invoked.
        if (!isSuccess)
        {
            var errorPopupCtrl = errorPopup.GetComponent<PopupErrorCtrl>();
            errorPopupCtrl.SetContext(errorMessage);
            errorPopupCtrl.Open();

            EventDelegate.Set(errorPopup.transform.FindChild("ButtonClose").GetComponent<UIButton>().onClick, () =>
            {
                errorPopupCtrl.OnClose();
                errorPopupCtrl.popupEvent = () =>
                {
                    recordCloseEvent();
                };

            });
        }

    }
    /// <summary>
    /// Uses the same polling wait as the read controller: it checks every 0.5 s and gives up after
    /// timeOut seconds of Time.time, leaving the request unfinished for the caller to detect.
    /// </summary>
    IEnumerator ResponseCheckForTimeOutWWW(WWW www, float timeOut)
    {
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
