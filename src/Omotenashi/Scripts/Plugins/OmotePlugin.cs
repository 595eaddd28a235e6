using System;
using UnityEngine;

/// <summary>
/// Omotenashi SDK plugin class for Unity.<br/>
/// Provides class members which are available on Unity.<br/>
/// </summary>
public class OmotePlugin : MonoBehaviour
{    
    /// Money type parameters for conversions and events.
    public static readonly string LtvParamSku = "LTV_PARAM_SKU";
    /// <summary>
    /// These keys are meant as the key argument of AddParameter.
    /// </summary>
    public static readonly string LtvParamPrice = "LTV_PARAM_PRICE";
    public static readonly string LtvParamQuantity = "LTV_PARAM_QUANTITY";
    public static readonly string LtvParamCurrency = "LTV_PARAM_CURRENCY";
    
    // アドタイプ
    public static readonly string AdTypeBanner = "BANNER";
    /// <summary>
    /// These values are meant as the type argument of ShowAdAutoSize.
    /// </summary>
    public static readonly string AdTypeIcon = "ICON";
    public static readonly string AdTypePopup = "POPUP";
    public static readonly string AdTypeVscrollIcon = "VSCROLL_ICON";
    
    // アド表示位置
    public static readonly string AdPosBannerTop = "TOP";
    public static readonly string AdPosBannerTopLeft = "TOP_LEFT";
    public static readonly string AdPosBannerTopRight = "TOP_RIGHT";
    public static readonly string AdPosBannerCenter = "CENTER";
    public static readonly string AdPosBannerLeft = "LEFT";
    public static readonly string AdPosBannerRight = "RIGHT";
    public static readonly string AdPosBannerBottom = "BOTTOM";
    public static readonly string AdPosBannerBottomLeft = "BOTTOM_LEFT";
    public static readonly string AdPosBannerBottomRight = "BOTTOM_RIGHT";
    
    /// <summary>
    /// Same strings as the banner constants with matching names.
    /// </summary>
    public static readonly string AdPosIconTopLeft = "TOP_LEFT";
    public static readonly string AdPosIconTopRight = "TOP_RIGHT";
    public static readonly string AdPosIconBottomLeft = "BOTTOM_LEFT";
    public static readonly string AdPosIconBottomRight = "BOTTOM_RIGHT";


    /// <summary>
    /// Update whether the Omotenashi operates in debug mode or not.<br/>
    /// </summary>
    /// <param name="isDebuggable">True if the SDK is in debug mode, otherwise false.</param>
	public static void SetDebugMode(bool isDebuggable)
	{
        OmoteLog.Info("setDebugMode(isDebuggable: {0}) called.", isDebuggable);
	    // Every method here goes through AndroidOmotePlugin.Class, so the first call of any of
	    // them initializes the Java side.
	    AndroidOmotePlugin.Class.CallStatic("setDebugMode", isDebuggable);
	}
	
    /// <summary>
    /// Update whether the Omotenashi outputs log or not.<br/>
    /// </summary>
    /// <param name="isEnabled">True if the SDK outputs log, otherwise false.</param>
	public static void SetDebugLogEnabled(bool isEnabled)
	{
        OmoteLog.Info("setDebugLogEnabled(isEnabled: {0}) called.", isEnabled);
	    AndroidOmotePlugin.Class.CallStatic("setDebugLogEnabled", isEnabled);
	}
    
    /// <summary>
    /// Send a conversion with specified appViewerId.<br/>
    /// Please call it when you have to notify that a conversion was occurred.<br/>
    /// </summary>
    /// <param name="appViewerId">Unique identifier of the app viewer app. Pass String.Empty to not use.</param>
	public static void SendConversion(string appViewerId)
	{
        OmoteLog.Info("SendConversion(appViewerId: {0}) called.", appViewerId);
	    AndroidOmotePlugin.Class.CallStatic("sendConversion", appViewerId);
	}
    
    /// <summary>
    /// Send session information.<br/>
    /// </summary>
	public static void SendSession()
	{
        OmoteLog.Info("SendSession() called.");
        AndroidOmotePlugin.Class.CallStatic("sendSession");
	}
    
    /// <summary>
    /// <mark>Send an event of the lifetime value.<br/>
    /// </summary>
    /// <param name="cvPoint">CP for money</param>
    public static void SendLtv(int cvPoint)
    {
        OmoteLog.Info("SendLtv(cvPoint: {0}) called.", cvPoint);
        AndroidOmotePlugin.Class.CallStatic("sendLtv", cvPoint);
    }
    
    /// <summary>
    /// <mark>Set LTV parameter as key value pairs which are based on type.</mark><br/>
    /// </summary>
    /// <param name="key">LtvParam (LtvParamSku, LtvParamPrice, LtvParamQuantity, LtvParamCurrency)</param>
    /// <param name="value">Value corresponding key.</param>
    public static void AddParameter(string key, string value)
    {
        // Unlike the other calls here, this one is not logged.
        AndroidOmotePlugin.Class.CallStatic("addParameter", key, value);
    }
        
    /// <summary>
    /// Send an event.
    /// </summary>
    /// <param name="eventId">ID of action (Integer)</param>
    /// <param name="action">Action</param>
    /// <param name="label">Label</param>
    /// <param name="orderId">OrderId</param>
    /// <param name="sku">Sku</param>
    /// <param name="itemName">Item Name</param>
    /// <param name="price">price</param>
    /// <param name="quantity">quantity</param>
    /// <param name="currency">currency type</param>
    public static void SendEvent(int eventId, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
    {
        // CallStatic picks the Java method by name and argument types, so the order and types here
        // (double price, int quantity) must match the Java signature.
        OmoteLog.Info("SendEvent(eventId:{0}, action:{1}, label:{2}, order_id:{3}, sku:{4}, item_name:{5}, price:{6}, quantity:{7}, currency:{8}) called.", eventId, action, label, orderId, sku, itemName, price, quantity, currency);
        AndroidOmotePlugin.Class.CallStatic(
            "sendEvent",
            eventId,
            action,
            label,
            orderId,
            sku,
            itemName,
            price,
            quantity,
            currency);
    }
    
     /// <summary>
    /// 現在の広告インジケータの高さを返します。
    /// </summary>
    /// <returns>ピクセル単位の広告インジケータの高さ</returns>
    public static int GetAdHeight()
    {
        // CallStatic<int> requires the Java method to return an int.
        return AndroidOmotePlugin.Class.CallStatic<int>("getAdHeight");
    }
    
    /// <summary>
    /// <mark>このメソッドは非推奨です。ShowAdAutoSize を使用してください。</mark>
    /// </summary>
    /// <param name="type"></param>
    /// <param name="position"></param>
    /// <param name="showId"></param>
    /// <param name="sizeType"></param>
    /// <returns></returns>
    [Obsolete("このメソッドは非推奨です。ShowAdAutoSize を使用してください。")]
    public static AdViewPromise ShowAd(string type, string position, int showId, int sizeType)
    {
        // Shares ShowAdImpl with ShowAdAutoSize; only the Java method name differs.
        return ShowAdImpl("showAd", type, position, showId, sizeType);
    }
    
    /// <summary>
    /// 広告を表示します。
    /// </summary>
    /// <param name="type">アドタイプ（AD_TYPE_BANNER, AD_TYPE_ICON, AD_TYPE_VSCROLL_ICON, AD_TYPE_POPUP）</param>
    /// <param name="position">アド表示位置POSITION_BANNER</param>
    /// <param name="showId">show id</param>
    /// <param name="sizeType">サイズ</param>
    /// <returns>AdView management class. Use it in order to close the ad whenever you want.</returns>
    public static AdViewPromise ShowAdAutoSize(string type, string position, int showId, int sizeType)
    {
        return ShowAdImpl("showAdAutoSize", type, position, showId, sizeType);
    }
    
    static AdViewPromise ShowAdImpl(string androidCallMethodName, string type, string position, int showId, int sizeType)
    {
        // Both callers pass non-empty literals, so this does not fire from within this class; if
        // it does, the result is null, not a promise.
        if (string.IsNullOrEmpty(androidCallMethodName)) {
            OmoteLog.Error("androidCallMethodName に指定される関数名が null または空白です。");
            return null;
        }
                
        // The activity is fetched on every call and disposed right after, so no Java reference
        // outlives the call; the promise keeps only the int id.
        var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        // This id is what AdViewPromise.Remove later passes back to close this ad.
        var promiseId = AndroidOmotePlugin.Class.CallStatic<int>(androidCallMethodName, activity, type, position, showId, sizeType);
        activity.Dispose();
        player.Dispose();
        return new AdViewPromise(promiseId);
    }

    /// <summary>
    /// 通信が可能かどうかを設定します。
    /// 通信禁止に設定された場合は、その都度の通信は行われず、蓄積リクエストに保存されます。
    /// エラーが発生した場合に、蓄積リクエストが保存されます。
    /// </summary>
    /// <param name="isEnabled">通信可能かどうか</param>
    public static void SetRequestEnabled(bool isEnabled)
    {
        // While disabled, requests are stored instead of sent, per the summary above.
        AndroidOmotePlugin.Class.CallStatic("setRequestEnabled", isEnabled);
    }
    
    /// <summary>
    /// 現在の通信可能状態を返します。
    /// </summary>
    /// <returns>現在の通信可能状態</returns>
    public static bool IsRequestEnabled()
    {
        return AndroidOmotePlugin.Class.CallStatic<bool>("isRequestEnabled");
    }

    /// <summary>
    /// 現在のインストール ID を返します。
    /// </summary>
    /// <returns>現在のインストール ID を文字列で</returns>
    public static string GetInstallId()
    {
        return AndroidOmotePlugin.Class.CallStatic<string>("getInstallId");
    }

    /// <summary>
    /// 保持されているインストール ID を返します。
    /// </summary>
    /// <returns>保持されているインストール ID を文字列で</returns>
    public static string GetInstallIdLocal()
    {
        return AndroidOmotePlugin.Class.CallStatic<string>("getInstallIdLocal");
    }

    /// <summary>
    /// 現在のインストール ID を削除します。
    /// </summary>
    public static void DeleteInstallId()
    {
        AndroidOmotePlugin.Class.CallStatic("deleteInstallId");
    }

    /// <summary>
    /// 現在の SDK バージョンを返します。
    /// </summary>
    /// <returns>現在の SDK バージョンを文字列で</returns>
    public static string GetSdkVersion()
    {
        return AndroidOmotePlugin.Class.CallStatic<string>("getSdkVersion");
    }

    /// <summary>
    /// 現在の SDK Edition を返します。
    /// </summary>
    /// <returns>現在の SDK Edition を文字列で</returns>
    public static string GetSdkEdition()
    {
        return AndroidOmotePlugin.Class.CallStatic<string>("getSdkEdition");
    }

    /// <summary>
    /// App ID を削除します。
    /// </summary>
    public static void DeleteAppViewerId()
    {
        AndroidOmotePlugin.Class.CallStatic("deleteAppViewerId");
    }
}
