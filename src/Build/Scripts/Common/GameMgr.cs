using UnityEngine;

//===============================
//	ゲーム全体のマネージャを持つクラス
//	Setup.Update から毎フレーム Update が呼ばれる
//===============================
public class GameMgr
{
	private static GameMgr ins = null;

	private DataMgr		dataMgr;
	private SoundMgr	soundMgr;
	private ObjectMgr	objectMgr;

	/*! インスタンス作成
	 * @return なし
	 */
	public static void CreateIns()
	{
		ins = new GameMgr();
	}

	/*! インスタンス取得
	 * @return GameMgr 作成していなければ null
	 */
	public static GameMgr GetIns()
	{
		return ins;
	}

	/*! 各マネージャの作成
	 * @return なし
	 */
	public void CreateMgrIns()
	{
		dataMgr		= new DataMgr();
		soundMgr	= SoundMgr.Create();
		objectMgr	= new ObjectMgr();
	}

	/*! 毎フレームの処理 (今は毎フレーム処理するマネージャがない)
	 * @return なし
	 */
	public void Update()
	{
	}

	public static DataMgr DataMgrIns()
	{
		return ins.dataMgr;
	}

	public static SoundMgr SoundMgrIns()
	{
		return ins.soundMgr;
	}

	public static ObjectMgr ObjectMgrIns()
	{
		return ins.objectMgr;
	}
}
