/*
 * Shows a sprite that fades in, stays, fades out, then loads a named scene, stepping a small state
 * machine each frame by accumulated time. A touch or left mouse press skips straight to loading.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Logo : MonoBehaviour
{
	enum Seq
	{
		fade_in,
		stay,
		fade_out,
		load_next_scene,
	}

	public string _NextSceneName;
	public float _FadeDuration = 1.0f;
	public float _StayDuration = 1.5f;

	SpriteRenderer _SpRend;
	Seq _Seq;
	float _CurTime;

	void Awake () {
		_SpRend = GetComponent<SpriteRenderer> ();
		_SpRend.color = Color.black;
	}

	void Update () {
		// タップでスキップ.
		if( Input.touchCount > 0 || Input.GetMouseButton(0) ) {
			_Seq = Seq.load_next_scene;
		}
			
		float alpha = 0.0f;

		switch( _Seq ) {
		case Seq.fade_in:
			alpha = _CurTime / _FadeDuration;
			if( _CurTime > _FadeDuration ) {
				_CurTime = 0.0f;
				_Seq = Seq.stay;
			}
			break;
		case Seq.stay:
			alpha = 1.0f;
			if( _CurTime > _StayDuration ) {
				_CurTime = 0.0f;
				_Seq = Seq.fade_out;
			}
			break;
		case Seq.fade_out:
			// With _FadeDuration 1.0 and _CurTime 0.25 this gives 0.75, falling to about 0 as time
			// reaches the duration.
			alpha = ( _FadeDuration - _CurTime ) / _FadeDuration;
			if( _CurTime > _FadeDuration ) {
				_CurTime = 0.0f;
				_Seq = Seq.load_next_scene;
			}
			break;
		case Seq.load_next_scene:
			// 次シーンのロード.
			Application.LoadLevel( _NextSceneName );
			break;
		}

		_CurTime += Time.deltaTime;
		// Scaling white scales the alpha channel too, so the sprite goes from transparent black
		// toward opaque white.
		_SpRend.color = Color.white * alpha;
	}
}
