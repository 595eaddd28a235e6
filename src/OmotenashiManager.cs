/*
 * Drives the OmotePlugin ad SDK at runtime and keeps the Android manifest and the iOS plist in
 * step with the configured app id. At runtime it sends a conversion and a session once a user id
 * exists, sends a session on each resume, and shows or hides banner, popup and icon ads through
 * one held AdViewPromise per type. In UpdateEdit the first instance's settings are copied into
 * statics. A changed app id or the force flag then rewrites the manifest block between the
 * begin/end markers and the APP_ID value in the plist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.InteropServices;

public class OmotenashiManager : SingletonBase<OmotenashiManager> {

	public enum AdType {POPUP, BANNER, ICON};
	public enum AdPos  {BOTTOM_LEFT, BOTTOM_RIGHT, TOP_LEFT, TOP_RIGHT, BOTTOM, TOP};

	protected	AdType	_AdType = AdType.BANNER;
	public		AdPos	_BannerPos = AdPos.BOTTOM;

	public bool _ForceUpdateManifestAndPlist = false;

	public int _AppId = 15;
	public string _StrOmotenashiManifestBegin = "OMOTENASHI_SDK_APP_ID";
	public string _StrOmotenashiManifestEnd = "OMOTENASHI_SDK_APP_OPTIONS";

	private static string gStrOmotenashiManifestBegin;
	private static string gStrOmotenashiManifestEnd;

	/// <summary>
	/// Static copies of the editor settings, read by the static Update methods; gAppIdLast starts
	/// at 0, so the first UpdateEdit with a nonzero _AppId rewrites both files.
	/// </summary>
	public static int gAppId = 0;
	public static int gAppIdLast = 0;

	/// <summary>
	/// Set to the first instance that reaches UpdateEdit; later instances copy that instance's
	/// settings instead of their own.
	/// </summary>
	public static OmotenashiManager gThisEdit = null;

	// innner val

	private bool _OmoteInit = false;
	private AdViewPromise _AdViewPromise;
	private AdViewPromise _AdViewPopUp;
	private AdViewPromise _AdViewIcon;

	public bool _DebugButton = false;

	#region monobehaviour

	void Start() {
		bool aResult = false;
		if (Debug.isDebugBuild) {
			aResult = true;
		}
		// SDK debug mode follows Debug.isDebugBuild.
		OmotePlugin.SetDebugMode(aResult);
	}

	protected override void OnGUIRun() {
		if (!Debug.isDebugBuild) {
			_DebugButton = false;
		}

		// _DebugButton is forced off in non-debug builds, so the button only appears in debug
		// builds.
		if (!_DebugButton)  {return;}

		// The button toggles based on the banner handle alone.
		if (_AdViewPromise == null) {
			DebugManager.Button("ShowAd", ()=> {
				ShowAd(AdType.BANNER, 2);
			});
		}
		else {
			DebugManager.Button("HideAd", ()=> {
				HideAd();
			});
		}
	}

	#endregion

	private void OmoteInit() {
		// Retried from every UpdateRun until a user id is available, so the conversion and the
		// first session are sent once, on the first frame the id is non-empty.
		if (!string.IsNullOrEmpty(UserIdManager.user_id)) {
			OmotePlugin.SendConversion(UserIdManager.user_id);
			OmotePlugin.SendSession();
			_OmoteInit = true;
		}
	}

	protected override void OnApplicationPauseRun(bool aStat){
		// aStat false means the app resumed, so each return from the background sends a new
		// session.
		if (!aStat) {
			OmotePlugin.SendSession();
		}
	}

	protected override void UpdateRun() {

		if (!_OmoteInit) {
			OmoteInit();
		}
	}

	#region Edit

	private static string	src_path_manifest { get { return "/Assets/GarvevikFramework/OmotenashiManifest.txt"; } }
	private static string	dst_path_manifest { get { return "/Assets/Plugins/Android/AndroidManifest.xml"; } }

	private static string	path_plist { get { return "/Assets/Plugins/iOS/AppOmotenashi.plist"; } }

	/// <summary>
	/// Replaces every line containing the ForwardNativeEventsToDalvik key with the fixed meta-data
	/// line set to true, dropping its indentation. It appends \n after every line, so the result
	/// ends with an extra newline.
	/// </summary>
	private static string GetUpdatedDalvikLine(string aStrSrc) {
		DebugManager.Log();
		string[] StrArr;
		StrArr = aStrSrc.Split('\n');
		string StrResult = string.Empty;
		for (int i=0; i<StrArr.Length; ++i) {
			if (StrArr[i].Contains("unityplayer.ForwardNativeEventsToDalvik")) {
				DebugManager.Log("unityplayer.ForwardNativeEventsToDalvik");
				StrArr[i] = "<meta-data android:name=\"unityplayer.ForwardNativeEventsToDalvik\" android:value=\"true\" />";
			}
			StrResult += StrArr[i];
			StrResult += "\n";
		}

		return StrResult;
	}

	private static void UpdateManifest()
	{
		string[] StrLineArr;

		// private val
		string StrOmote = File.ReadAllText (Directory.GetCurrentDirectory () + src_path_manifest);
		// The template's #### placeholder becomes the app id, e.g. 15.
		StrOmote = StrOmote.Replace ("####", gAppId.ToString ());

		// manifestText
		string StrManifest = File.ReadAllText (Directory.GetCurrentDirectory () + dst_path_manifest);
		string Result = string.Empty;

		StrLineArr = StrManifest.Split ('\n');
		
		bool OmoteBegin = false;
		bool bBeginExist = false;
		bool bEndExist = false;

		// Lines from the begin marker through the end marker are dropped, and the template is
		// emitted in their place right after the end marker line; other lines are copied with
		// their newlines, except after the last line.
		for(int i = 0;i < StrLineArr.Length;i++){
			if (StrLineArr[i].Contains(gStrOmotenashiManifestBegin))
			{
				OmoteBegin = true;
				bBeginExist = true;
			}
			if (!OmoteBegin) {
				Result += StrLineArr[i];
				if (i != StrLineArr.Length -1) {
					Result += "\n";
				}
			}
			if (StrLineArr[i].Contains(gStrOmotenashiManifestEnd)) {
				OmoteBegin = false;
				bEndExist = true;

				Result += StrOmote;
				if (i != StrLineArr.Length -1) {
					Result += "\n";
				}
			}
		}

		if (bBeginExist && bEndExist)
		{
			// The comparison is made before the Dalvik line rewrite, so the file is written only
			// when the marker block changed.
			if (StrManifest == Result) {
			}
			else {
				Result = GetUpdatedDalvikLine(Result);
				File.WriteAllText(Directory.GetCurrentDirectory () + dst_path_manifest, Result, new System.Text.UTF8Encoding(true));
				DebugManager.Log("UpdateManifest success");
			}
		}
		else {
			// Without both markers, the template goes in just before the line holding the last
			// </application>; if that tag is missing or on the first line, nothing is written.
			StrLineArr = Result.Split ('\n');
			int ApplicationEndNum = -1;
			
			for(int i2 = 0;i2 < StrLineArr.Length;i2++){
				
				if(StrLineArr[i2].Contains("</application>")){
					ApplicationEndNum = i2;
				}
			}
			
			if(ApplicationEndNum > 0){
				Result = string.Empty;
				
				for(int i3 = 0;i3 < StrLineArr.Length;i3++){
					
					Result += StrLineArr[i3];
					if (i3 != StrLineArr.Length -1) {
						Result += "\n";
					}
					
					if(i3 == (ApplicationEndNum-1)){
						Result += StrOmote;
						if (i3 != StrLineArr.Length -1) {
							Result += "\n";
						}
					}
				}

				if (StrManifest == Result) {
				}
				else {
					Result = GetUpdatedDalvikLine(Result);
					File.WriteAllText(Directory.GetCurrentDirectory () + dst_path_manifest, Result, new System.Text.UTF8Encoding(true));
					DebugManager.Log("UpdateManifest success");
				}
			}
		}
	}

	private static void UpdatePlist()
	{
		string[] StrLineArr;

		// plistText
		string StrPlist = File.ReadAllText (Directory.GetCurrentDirectory () + path_plist);

		// strLine
		StrLineArr = StrPlist.Split ('\n');

		int num = -1;
		// num flags that the previous line contained APP_ID, since the following line holds the
		// value. E.g. with app id 20, "<string>15</string>" splits on '>' to give "15</string",
		// then on '<' to give "15", and every "15" in that line becomes "20".
		for(int i = 0; i < StrLineArr.Length; i++){

			if(num == 1){
				string[] intAppNum = StrLineArr[i].Split('>');
				intAppNum = intAppNum[1].Split('<');
				StrLineArr[i] = StrLineArr[i].Replace(intAppNum[0], gAppId.ToString());
				num = 0;
			}

			if(StrLineArr[i].Contains("APP_ID")){
				num = 1;
			}
		}

		string StrResult = string.Empty;
		
		// Lines are rejoined without a trailing newline, so an unchanged plist compares equal and
		// is not rewritten.
		for (int i2 = 0; i2 < StrLineArr.Length; ++i2) {

			StrResult += StrLineArr [i2];

			if (i2 != StrLineArr.Length - 1) {
				StrResult += "\n";
			}
		}

		if (StrPlist == StrResult) {
		} 
		else {
			File.WriteAllText(Directory.GetCurrentDirectory () + path_plist, StrResult, new System.Text.UTF8Encoding(true));
			DebugManager.Log("UpdatePlist success");
		}
	}

	protected override void UpdateEdit() {
		base.UpdateEdit();

		if (gThisEdit == null) {
			gThisEdit = this;
		}

		gAppId = gThisEdit._AppId;
		gStrOmotenashiManifestBegin = gThisEdit._StrOmotenashiManifestBegin;
		gStrOmotenashiManifestEnd = gThisEdit._StrOmotenashiManifestEnd;
		 
		// A changed id sets the force flag, which is cleared after both files are updated; setting
		// the flag by hand rewrites them with the same id.
		if (gAppIdLast != gAppId )
		{
			_ForceUpdateManifestAndPlist = true;
		}

		if (_ForceUpdateManifestAndPlist)
		{
			UpdateManifest();
			UpdatePlist();
			_ForceUpdateManifestAndPlist = false;
		}

		gAppIdLast = gAppId;
	}

	#endregion

	/// <summary>
	/// Shows the ad.
	/// </summary>
	/// <param name="id">Identifier.(default=2)</param>
	/// <param name="adType">Ad type.(default=BANNER)</param>
	public void ShowAd([Optional,DefaultParameterValue(AdType.BANNER)]AdType adType, int id = 2)
	{
		// POPUP and ICON ignore id and always pass 1.
		switch (adType) {
			case AdType.BANNER:
				ShowBanner (id);
				break;
			case AdType.POPUP:
				ShowPopUp (1);
				break;
			case AdType.ICON:
				ShowIcon (1);
				break;
			default:
				ShowBanner (id);
				break;
		}
	}

	/// <summary>
	/// Shows the banner ad.
	/// </summary>
	/// <param name="id">Identifier.(default=2)</param>
	public void ShowBanner(int id = 2) {

		// Each Show method creates a view only while its handle is null, so repeat calls do
		// nothing until HideAd clears it.
		if(_AdViewPromise == null){

			// _AdType is not changed in this class, so the size string passed here is "BANNER".
			string bannerSize = _AdType.ToString();
			string bannerPos = _BannerPos.ToString();

			DebugManager.Log(bannerSize,bannerPos);

			_AdViewPromise = OmotePlugin.ShowAdAutoSize(bannerSize, bannerPos, id, 1);
		
		}
	}

	/// <summary>
	/// Shows the pop up ad.
	/// </summary>
	/// <param name="id">Identifier.(default=1)</param>
	public void ShowPopUp(int id = 1){

		DebugManager.Log ();

		if(_AdViewPopUp == null){
			_AdViewPopUp = OmotePlugin.ShowAdAutoSize("POPUP", string.Empty, id, 1);
		}
	}

	/// <summary>
	/// Shows the icon ad.
	/// </summary>
	/// <param name="id">Identifier.(default=1)</param>
	/// <param name="pos">Position.(default=BOTTOM_RIGHT)</param>
	public void ShowIcon([Optional,DefaultParameterValue(1)]int id, [Optional, DefaultParameterValue(AdPos.BOTTOM_RIGHT)] AdPos pos){

		DebugManager.Log (pos);

		if(_AdViewIcon == null){
			_AdViewIcon = OmotePlugin.ShowAdAutoSize("ICON", pos.ToString(), id, 1);
		}
	}

	/// <summary>
	/// Hides the ad.
	/// </summary>
	public void HideAd(){

		DebugManager.Log ();

		// Removes each shown view and nulls its handle so the matching Show call can create it
		// again.
		if(_AdViewPromise != null){
			_AdViewPromise.Remove();
			_AdViewPromise = null;
		 }

		if(_AdViewPopUp != null){
			_AdViewPopUp.Remove();
			_AdViewPopUp = null;
		}

		if(_AdViewIcon != null){
			_AdViewIcon.Remove();
			_AdViewIcon = null;
		}
	}
}
