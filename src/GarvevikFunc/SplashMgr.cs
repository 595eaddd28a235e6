/*
 * Fades a sprite from transparent black to white and back, then loads the scene named by
 * GarvevikFramework.GetSplashNextSceneName. Update drives a phase machine from INIT through
 * FADE_IN, STAY and FADE_OUT to LOAD_NEXT_SCENE. CurTime restarts at each phase change. A finished
 * first touch during STAY or FADE_OUT jumps straight to loading.
 */
using UnityEngine;

public class SplashMgr : MonoBehaviour {
	private SpriteRenderer	m_SpriteRenderer;
	
	private	float		FadeDuration	= 2.0f;	//	フェード時間
	private	float		StayDuration	= 1.5f;	//	何秒止まるか
	
	float	CurTime;
	float	ColorRatio;

	public enum Phase{
		INIT,
		FADE_IN,
		STAY,
		FADE_OUT,
		LOAD_NEXT_SCENE,
	};
	private Phase	m_Phase;
	
	void Awake () {
		m_SpriteRenderer = GetComponent<SpriteRenderer>();			//	イメージレンダラー取得
		// Zero alpha hides the sprite until the first fade step.
		m_SpriteRenderer.color = new Color( 0,0,0,0 );	//	黒で透明にしておく

		CurTime		= 0;
		m_Phase		= Phase.INIT;
		Resolution tResolution = Screen.currentResolution;
		// Switches to windowed mode at the display's current resolution.
		Screen.SetResolution( tResolution.width,tResolution.height,false );
	}

	void Update () {
		Color c = m_SpriteRenderer.color;
		if( m_Phase != Phase.INIT ){
			if( Input.touchCount != 0 ){
				if( Input.GetTouch(0).phase == TouchPhase.Ended ){
					// Touches are ignored while INIT or FADE_IN is active, so the fade-in always
					// plays fully.
					if( m_Phase != Phase.FADE_IN && m_Phase != Phase.INIT )
						m_Phase = Phase.LOAD_NEXT_SCENE;
				}
			}
		}
		CurTime	+= Time.deltaTime;
		// Applies the ColorRatio computed on the previous frame, so the display lags one frame.
		// Multiplying white also scales alpha, so a ratio of 0 is fully transparent.
		m_SpriteRenderer.color = Color.white*ColorRatio;
		switch( m_Phase ){	//	フェードインとフェードアウトと表示用の管理
		case Phase.INIT:
			m_Phase = Phase.FADE_IN; 
			break;
		case Phase.FADE_IN:
			// For example, CurTime 1.0 with FadeDuration 2.0 gives 0.5, a mid-grey at half alpha.
			ColorRatio	= CurTime/FadeDuration;		//	フェード推移
			if( CurTime > FadeDuration ){ 
				CurTime = 0;
				m_Phase = Phase.STAY;
			} 
			break;
		case Phase.STAY:
			ColorRatio	= 1;						//	表示
			if( CurTime > StayDuration ){
				CurTime = 0;
				m_Phase = Phase.FADE_OUT;
			}
			break;
		case Phase.FADE_OUT:
			// For example, 0.5 seconds into the fade-out gives (2.0 - 0.5) / 2.0 = 0.75.
			ColorRatio	= (FadeDuration-CurTime)/FadeDuration;
			if( CurTime > FadeDuration ){ 
				CurTime = 0;
				m_Phase = Phase.LOAD_NEXT_SCENE;
			}
			break;
		case Phase.LOAD_NEXT_SCENE:
			Application.LoadLevel( GarvevikFramework.GetSplashNextSceneName );
			break;
		}

	}
}
