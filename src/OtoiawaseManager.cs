/*
 * Opens an inquiry form in the browser, passing the user id, device model, OS, app version and
 * game id as URL-escaped query parameters. Debug builds use the development form URL and other
 * builds the production one, and a debug GUI button can trigger it.
 */
using UnityEngine;

public class OtoiawaseManager : SingletonBase<OtoiawaseManager> {

	public string _GameId;

	public string _UrlOtoiawaseDevelopment = "http://dev01.inquiry.example/sp/inquiry/game/form.php";
	public string _UrlOtoiawaseProduct = "https://inquiry.example/sp/inquiry/game/form.php";

	public bool _DebugButton = false;

	public void OpenOtoiawase() {
		// Without a game id nothing opens; only an error is logged.
		if (string.IsNullOrEmpty(_GameId)) {
			Debug.LogError("please set GameId");
			return;
		}

		string StrEntry_id = UserIdManager.user_id;
		string StrEntry_model = SystemInfo.deviceModel;
		string StrEntry_os = SystemInfo.operatingSystem;
		string StrEntry_appli = BundleVersion.version;
		string StrGame_id = _GameId;

		StrEntry_id = WWW.EscapeURL(StrEntry_id);
		StrEntry_model = WWW.EscapeURL(StrEntry_model);
		StrEntry_os = WWW.EscapeURL(StrEntry_os);
		StrEntry_appli = WWW.EscapeURL(StrEntry_appli);
		StrGame_id = WWW.EscapeURL(StrGame_id);

		string StrUrlOtoiawase;
		if (Debug.isDebugBuild) {
			StrUrlOtoiawase = _UrlOtoiawaseDevelopment + "?entry_id=" + StrEntry_id + "&entry_model=" + StrEntry_model
				+ "&entry_os=" + StrEntry_os + "&entry_appli=" + StrEntry_appli + "&game_id=" + StrGame_id;
		}
		else {
			StrUrlOtoiawase = _UrlOtoiawaseProduct + "?entry_id=" + StrEntry_id + "&entry_model=" + StrEntry_model
				+ "&entry_os=" + StrEntry_os + "&entry_appli=" + StrEntry_appli + "&game_id=" + StrGame_id;
		}

		Application.OpenURL(StrUrlOtoiawase);
	}

	#region monobehaviour
	
	protected override void OnGUIRun() {
		if (!_DebugButton) { return; }

		DebugManager.Button("Otoiawase", ()=> {
			OpenOtoiawase();
		});
	}

	#endregion
}
