/*
 * Holds saved progress: one StageData per stage (21 of them), the star total and a dictionary of
 * setting items. All of it is stored as a single MiniJSON string under one key through
 * Garvevik.SaveDataManager. GetSaveDataJson writes the shape that ParseSaveData checks. When a
 * check fails, the store is overwritten with the first-run state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//===============================
//	セーブデータ
//	ステージ 0 (チュートリアル) ～ 20 の情報、星の合計、設定項目を
//	MiniJSON の文字列 1 つにして SaveDataManager で保存する
//===============================
public class DataMgr
{
	private const string SAVE_DATA_KEY = "SAVE_DATA";
	private const int STAGE_NUM = 21;

	// 取得した星の合計
	public int totalStarNum { get; set; }

	// 各ステージの情報
	public IList<StageData> stageDataList { get; private set; }

	// 設定項目 ("USE_BGM", "USE_SE")
	private IDictionary saveDataItems;

	public DataMgr()
	{
		InitData();
	}

	/*! 初回の状態にする
	 * @detail チュートリアルだけ開いている
	 */
	private void InitData()
	{
		stageDataList = new List<StageData>();
		for (int i = 0; i < STAGE_NUM; i++)
		{
			stageDataList.Add(new StageData());
		}
		stageDataList[0].isOpen = true;
		totalStarNum = 0;
		saveDataItems = new Dictionary<string, object>();
	}

	/*! 読み込み
	 * @detail 壊れていたら TitleCtrl.isSavedataInvalid を立てて初期化し、保存し直す
	 */
	public void LoadFromLocal()
	{
		string json = Garvevik.SaveDataManager.GetString(SAVE_DATA_KEY, string.Empty);
		TitleCtrl.isSavedataInvalid = false;
		// Resets first, so a load never mixes earlier in-memory progress with stored data, and an
		// empty store leaves the first-run state with only stage 0 open.
		InitData();

		if (string.IsNullOrEmpty(json))
		{
			return;
		}

		if (!ParseSaveData(json))
		{
			TitleCtrl.isSavedataInvalid = true;
			InitData();
			SaveToLocal();
		}
	}

	private bool ParseSaveData(string json)
	{
		IDictionary data = MiniJSON.Json.Deserialize(json) as IDictionary;
		if (data == null) { return false; }

		IList stages = data["stageData"] as IList;
		IDictionary items = data["items"] as IDictionary;
		// MiniJSON returns whole numbers as long, hence the long checks. A missing key reads as
		// null through the non-generic indexer, so it fails here instead of throwing. A stage
		// count other than 21 is also rejected.
		if (stages == null || stages.Count != STAGE_NUM || items == null || !(data["totalStarNum"] is long)) { return false; }

		IList<StageData> list = new List<StageData>();
		foreach (object stage in stages)
		{
			IDictionary dic = stage as IDictionary;
			if (dic == null || !(dic["isOpen"] is bool) || !(dic["isCleared"] is bool) || !(dic["starNum"] is long)) { return false; }

			StageData stageData = new StageData();
			stageData.isOpen = (bool)dic["isOpen"];
			stageData.isCleared = (bool)dic["isCleared"];
			stageData.starNum = (int)(long)dic["starNum"];
			list.Add(stageData);
		}

		// The fields are replaced only after every stage has parsed, so a failure part way through
		// leaves the state that InitData set.
		stageDataList = list;
		totalStarNum = (int)(long)data["totalStarNum"];
		saveDataItems = items;
		return true;
	}

	/*! 保存
	 */
	public void SaveToLocal()
	{
		Garvevik.SaveDataManager.SetString(SAVE_DATA_KEY, GetSaveDataJson());
		Garvevik.SaveDataManager.Save();
	}

	/*! 保存する JSON (引き継ぎの記録に使う)
	 */
	public string GetSaveDataJson()
	{
		IList<object> stages = new List<object>();
		foreach (StageData stageData in stageDataList)
		{
			IDictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("isOpen", stageData.isOpen);
			dic.Add("isCleared", stageData.isCleared);
			dic.Add("starNum", stageData.starNum);
			stages.Add(dic);
		}

		IDictionary<string, object> data = new Dictionary<string, object>();
		data.Add("stageData", stages);
		data.Add("totalStarNum", totalStarNum);
		data.Add("items", saveDataItems);
		return MiniJSON.Json.Serialize(data);
	}

	/*! 引き継ぎで受け取ったセーブデータに置き換える
	 */
	public void RenewSaveData(string saveDataJson)
	{
		Garvevik.SaveDataManager.SetString(SAVE_DATA_KEY, saveDataJson);
		// Reloading validates the received JSON. If it is broken, LoadFromLocal has already saved
		// the reset state. Either way, SaveToLocal then rewrites the store in this class's own
		// format.
		LoadFromLocal();
		SaveToLocal();
	}

	/*! 設定項目の読み込み
	 * @detail 項目がなければ value はそのまま
	 */
	public void GetSaveDataItem(string key, ref string value)
	{
		if (saveDataItems.Contains(key))
		{
			value = saveDataItems[key].ToString();
		}
	}
}
