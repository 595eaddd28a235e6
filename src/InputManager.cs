/*
 * Tracks up to three pointers each frame, mouse buttons 0–2 in the editor and the first three
 * touches elsewhere, as InputStat records holding a phase plus current, previous and per-frame
 * delta screen positions. UpdateRun derives each phase from the previous one and the live input,
 * and GetStat exposes the records.
 */
using UnityEngine;

[System.Serializable]
public class InputStat {
	/// <summary>
	/// A press runs down, on for each held frame, then up, followed by off_began for one frame with
	/// no input and then off.
	/// </summary>
	public enum Phase {
		// nontouch
		off,
		off_began,
		// began
		down,
		// moved, stationary
		on,
		// ended, cancelled
		up,
	};
	public Phase		_PhaseCur;
	public Phase		_PhaseLast;
	public Vector2		_V2CurScreenPos;
	public Vector2		_V2LastScreenPos;
	public Vector2		_V2DeltaScreenPos;
}

public class InputManager : SingletonBase<InputManager>
{
	public Camera		_Cam;

	public bool			_IgnoreScreenOut = true;

	/// <summary>
	/// Indexed by mouse button or touch index; GetStat throws for any index outside 0–2.
	/// </summary>
	private InputStat[] _InputStatArr = new InputStat[3];

	public static InputStat GetStat(int aId) {
		return instance._InputStatArr[aId];
	}

	protected override void AwakeRun() {
		base.AwakeRun();

		_InputStatArr[0] = new InputStat();
		_InputStatArr[1] = new InputStat();
		_InputStatArr[2] = new InputStat();
	}

	protected override void UpdateRun() {

		for (int id=0; id<3; ++id) {

			// With no input this frame the phase becomes off_began on the frame after any active
			// phase and off after that, so off_began marks the frame right after release.
			if (_InputStatArr[id]._PhaseLast == InputStat.Phase.off ||
			    _InputStatArr[id]._PhaseLast == InputStat.Phase.off_began) {
				_InputStatArr[id]._PhaseCur = InputStat.Phase.off;
			}
			else {
				_InputStatArr[id]._PhaseCur = InputStat.Phase.off_began;
			}

			if (Application.isEditor) {
				if (UnityEngine.Input.GetMouseButtonDown(id) ) {
					_InputStatArr[id]._PhaseCur = InputStat.Phase.down;
					_InputStatArr[id]._V2CurScreenPos	= UnityEngine.Input.mousePosition;
					_InputStatArr[id]._V2LastScreenPos	= UnityEngine.Input.mousePosition;
					_InputStatArr[id]._V2DeltaScreenPos	= Vector2.zero;
				}
				else if (UnityEngine.Input.GetMouseButtonUp(id) ) {
					_InputStatArr[id]._PhaseCur = InputStat.Phase.up;
					_InputStatArr[id]._V2CurScreenPos	= UnityEngine.Input.mousePosition;
				}
				else if (UnityEngine.Input.GetMouseButton(id) ) {
					_InputStatArr[id]._PhaseCur = InputStat.Phase.on;
					_InputStatArr[id]._V2CurScreenPos	= UnityEngine.Input.mousePosition;
					// A held pointer dragged off screen is reported as up while it stays outside,
					// then as on again once it returns, since nothing records the forced release.
					if (_IgnoreScreenOut) {
						if (_InputStatArr[id]._V2CurScreenPos.x < 0f || 
						    _InputStatArr[id]._V2CurScreenPos.y < 0f || 
						    _InputStatArr[id]._V2CurScreenPos.x > Screen.width ||
						    _InputStatArr[id]._V2CurScreenPos.y > Screen.height) 
						{
							_InputStatArr[id]._PhaseCur = InputStat.Phase.up;
						}
					}
				}
			}
			else if (UnityEngine.Input.touchCount > id) {
				if (UnityEngine.Input.touches[id].phase == TouchPhase.Began) {
					_InputStatArr[id]._PhaseCur = InputStat.Phase.down;
					_InputStatArr[id]._V2CurScreenPos	= UnityEngine.Input.touches[id].position;
					_InputStatArr[id]._V2LastScreenPos	= UnityEngine.Input.touches[id].position;
					_InputStatArr[id]._V2DeltaScreenPos	= Vector2.zero;
				}
				else if (UnityEngine.Input.touches[id].phase == TouchPhase.Ended ||
				         UnityEngine.Input.touches[id].phase == TouchPhase.Canceled) {
					_InputStatArr[id]._PhaseCur = InputStat.Phase.up;
					_InputStatArr[id]._V2CurScreenPos	= UnityEngine.Input.touches[id].position;
				}
				else {
					_InputStatArr[id]._PhaseCur = InputStat.Phase.on;
					_InputStatArr[id]._V2CurScreenPos	= UnityEngine.Input.touches[id].position;
					if (_IgnoreScreenOut) {
						if (_InputStatArr[id]._V2CurScreenPos.x < 0f || 
						    _InputStatArr[id]._V2CurScreenPos.y < 0f || 
						    _InputStatArr[id]._V2CurScreenPos.x > Screen.width ||
						    _InputStatArr[id]._V2CurScreenPos.y > Screen.height) 
						{
							_InputStatArr[id]._PhaseCur = InputStat.Phase.up;
						}
					}
				}
			}

			// Delta is current minus last: zero on down because both positions were set equal, and
			// zero on idle frames because the position is not updated.
			_InputStatArr[id]._V2DeltaScreenPos = _InputStatArr[id]._V2CurScreenPos
				- _InputStatArr[id]._V2LastScreenPos;
			_InputStatArr[id]._V2LastScreenPos = _InputStatArr[id]._V2CurScreenPos;
			_InputStatArr[id]._PhaseLast = _InputStatArr[id]._PhaseCur;
		}
	}

}
