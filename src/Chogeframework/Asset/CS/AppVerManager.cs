using UnityEngine;

/** App Version Manager
 * アプリケーションバージョン ＋ debug_buildか否か＋ staging か否か を集約する
*/
public class AppVerManager : SingletonBase<AppVerManager> {
	public bool _Staging;

	public string strVer {
		get {
			// Only debug builds get a suffix: version 1.0.1 becomes 1.0.1_s when staging,
			// otherwise 1.0.1_d.
			if (Debug.isDebugBuild) {
				//debug build
				if (_Staging) {
					return BundleVersion.version + "_s";
				} else {
					return BundleVersion.version + "_d";
				}
			} else {
				//release build
				return BundleVersion.version;			
			}
		}
	}
}
