/*
 * Turns InputManager's per-pointer phases into one-frame tap events for pointer ids 0 to 2. Each
 * UpdateRun clears the flags, sets at most one of them from that frame's phase, and times the hold
 * across frames. Readers of GetStat therefore see an event only during the frame it happens.
 */
using UnityEngine;

[System.Serializable]
/// <summary>
/// タップステータス.
/// </summary>
public class TapStat
{
	// タップしているかどうか
	public bool	_TapF = false;
	
	// 短い押下があったかどうか
	public bool	_ShortTapF = false;
	
	// 長い押下があったかどうか
	public bool	_LongTapF = false;
	
	// 現在経過時間
	public float	_CurTime = 0.0f;
	
	// 1フレーム前の経過時間
	public float	_LastTime = 0.0f;
}

/// <summary>
/// タップマネージャー.
/// </summary>
public class TapManager : SingletonBase<TapManager>
{
	// タップと判定する短押下の時間
	public float _ShotTapTime = 0.2f;
	
	// タップと判定する長押下の時間
	public float _LongTapTime = 0.5f;
	
	// タップを破棄する最低限の移動距離
	public float _CancelDist = 0.5f;
	
	// タップステータス
	TapStat[] _TapStatArr = new TapStat[3];
	
	
	// ステータスを取得する
	public static TapStat GetStat(int aId)
	{
		return instance._TapStatArr[aId];
	}

	override protected void AwakeRun()
	{
		base.AwakeRun();
		
		_TapStatArr[0] = new TapStat();
		_TapStatArr[1] = new TapStat();
		_TapStatArr[2] = new TapStat();
	}
	
	override protected void UpdateRun()
	{
		for( int id=0; id<3; id++ )
		{
			_TapStatArr[id]._TapF = false;
			_TapStatArr[id]._ShortTapF = false;
			_TapStatArr[id]._LongTapF = false;
			
			// 入力があったかどうか
			if( InputManager.GetStat(id)._PhaseCur == InputStat.Phase.down )
			{
				// 押下中
				_TapStatArr[id]._TapF = true;
				_TapStatArr[id]._CurTime = 0.0f;
				DebugManager.Log("tap",id.ToString());
			}
			else if( InputManager.GetStat(id)._PhaseCur == InputStat.Phase.on )
			{
				// 押し続けた時間が長手のタップかどうか
				_TapStatArr[id]._CurTime += Time.deltaTime;
				// Fires only on the frame the hold time crosses the threshold. With _LongTapTime
				// 0.5 and frames of 0.2 s, _CurTime goes 0.2, 0.4, 0.6; only the 0.6 frame has
				// _LastTime 0.4 below 0.5, so a long tap is reported once per press.
				if( _TapStatArr[id]._CurTime >= _LongTapTime && _TapStatArr[id]._LastTime < _LongTapTime )
				{
					_TapStatArr[id]._LongTapF = true;
					DebugManager.Log("long tap",id.ToString());
				}
			}
			else if( InputManager.GetStat(id)._PhaseCur == InputStat.Phase.up )
			{
				// 押し続けた時間が短いのタップかどうか
				if( _TapStatArr[id]._CurTime  <= _ShotTapTime )
				{
					_TapStatArr[id]._ShortTapF = true;
					DebugManager.Log("short tap",id.ToString());
				}
			}
			
			// Must run after the checks above so that, during the long-tap test, _LastTime still
			// holds the previous frame's time.
			_TapStatArr[id]._LastTime = _TapStatArr[id]._CurTime;
		}
	}
}
