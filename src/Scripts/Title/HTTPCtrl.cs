using UnityEngine;

//------------------------------------------------------------------------------------------
// HTTP通信の結果を TitleCtrl に知らせる
//------------------------------------------------------------------------------------------
public class HTTPCtrl : MonoBehaviour
{
	public enum TYPE
	{
		COMPLETED,	// 成功
		ERROR,		// 通信エラー
		INVALID		// saveデータが壊れてる
	}

	/// <summary>
	/// A multicast delegate: handlers added with += all run, in order, for each result.
	/// </summary>
	public delegate void HttpEvent(TYPE type);

	// 結果を受け取るイベント
	public HttpEvent httpEvent;

	// エラーの時に表示する文言
	public string errorMessage;
}
