/*
 * Shows a version string on the attached UILabel, prefixed with "Version:".
 */
using UnityEngine;

public class ID_VersionLabelCtrl : MonoBehaviour {

	private UILabel label;

	void Awake(){
		label = GetComponent<UILabel>();
	}

	public void SetID_Version( string version){
		label.text = "Version:" + version;
	}

	//数値の区切りとして半角スペースを追加
	private string AddSpaceToString(int myNum){
		// Under a comma-grouping culture, 1234567 becomes "1,234,567" and then "1 234 567".
		string str =  string.Format ("{0:#,##0}", myNum);
		return str.Replace( ",", " " );
	}

}
