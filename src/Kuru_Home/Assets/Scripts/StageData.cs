using UnityEngine;
/// <summary>
/// 各ステージごとの情報を保存するクラス
/// </summary>
public class StageData {
	
	/// <summary>
	/// A new stage starts locked, uncleared, with zero stars.
	/// </summary>
	public StageData(){
		this.isOpen = false;
		this.isCleared = false;
		this.starNum = 0;
	}

	//開けているかどうか
	public bool isOpen {get;set;}

	//クリアしているかどうか
	public bool isCleared{get;set;}

	//取得した星の数
	public int starNum{ get; set; }

}
