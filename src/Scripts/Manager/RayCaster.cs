/*
 * On each frame where TapManager reports a tap start, short tap or long tap, casts a ray from the
 * main camera through pointer 0's current screen position, one ray per event kind. Each kind keeps
 * its last ray, hit and collider in its own public fields until the same kind fires again. Each
 * kind also draws a yellow, red or blue debug ray.
 */
using UnityEngine;

/// <summary>
/// レイキャスター
/// </summary>
public class RayCaster : SingletonBase<RayCaster>
{
	// レイ
	public Ray			_RayTap;
	public Ray			_RayShortTap;
	public Ray			_RayLongTap;
	
	// レイキャストの結果
	public RaycastHit	_RaycastHitTap = new RaycastHit();
	public RaycastHit	_RaycastHitShortTap = new RaycastHit();
	public RaycastHit	_RaycastHitLongTap = new RaycastHit();
	
	// ヒットしたコライダー
	public Collider 	_CollTapHit;
	public Collider 	_CollShortTapHit;
	public Collider 	_CollLongTapHit;
	
	// デバッグFloat値
	public float		_DebLineLength	= 100.0f;
	public float		_DebLineDuration= 3.0f;
	
	override protected void UpdateRun()
	{
		if( TapManager.GetStat(0)._TapF == true )
		{
			// Camera.main must find a camera tagged MainCamera, or this throws.
			_RayTap = Camera.main.ScreenPointToRay( InputManager.GetStat(0)._V2CurScreenPos );
			// The returned bool is ignored; on a miss the hit is default with a null collider,
			// which the branch below turns into a null _CollTapHit.
			Physics.Raycast( _RayTap, out _RaycastHitTap );
			
			// デバッグ表示
			Debug.DrawRay(_RayTap.origin, _RayTap.direction * _DebLineLength, Color.yellow, _DebLineDuration) ;
			
			if( _RaycastHitTap.collider )
			{
				_CollTapHit = _RaycastHitTap.collider;
			}
			else
			{
				_CollTapHit = null;
			}
		}
		
		if( TapManager.GetStat(0)._ShortTapF == true )
		{
			_RayShortTap = Camera.main.ScreenPointToRay( InputManager.GetStat(0)._V2CurScreenPos );
			Physics.Raycast( _RayShortTap, out _RaycastHitShortTap );
			
			// デバッグ表示
			Debug.DrawRay(_RayShortTap.origin, _RayShortTap.direction * _DebLineLength, Color.red, _DebLineDuration) ;
			
			if( _RaycastHitShortTap.collider )
			{
				_CollShortTapHit = _RaycastHitShortTap.collider;
			}
			else
			{
				_CollShortTapHit = null;
			}
		}
		
		if( TapManager.GetStat(0)._LongTapF == true )
		{
			_RayLongTap = Camera.main.ScreenPointToRay( InputManager.GetStat(0)._V2CurScreenPos );
			Physics.Raycast( _RayLongTap, out _RaycastHitLongTap );
			
			// デバッグ表示
			Debug.DrawRay(_RayLongTap.origin, _RayLongTap.direction * _DebLineLength, Color.blue, _DebLineDuration) ;
			
			if( _RaycastHitLongTap.collider )
			{
				_CollLongTapHit = _RaycastHitLongTap.collider;
			}
			else
			{
				_CollLongTapHit = null;
			}
		}
	}
}
