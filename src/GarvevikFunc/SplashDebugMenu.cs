/*
 * Draws an IMGUI debug menu of blank buttons, each loading one of four splash scenes, with a
 * black/white and landscape/portrait label drawn over each button. isLandscape selects which pair
 * is shown.
 */
using UnityEngine;

public class SplashDebugMenu : MonoBehaviour {
	bool	isLandscape	= true;
	float	ratio		= 0.4f;
	void OnGUI () {
		GUIStyle style = new GUIStyle();
		// ratio scales the UI; with 0.4 the font is 24 px and each button is 80 by 80.
		style.fontSize			= (int)(60*ratio);
		style.normal.textColor	= Color.white;
		
		int fixBtnPosX = 30;
		int fixBtnPosY = 70;
		
		if( isLandscape ){
			//LHBtn
			if( GUI.Button(new Rect(10, 10*ratio,200*ratio,200*ratio), "") ) {
				Application.LoadLevel("Splash1_Black_h");	
			}
			if( GUI.Button(new Rect(10, 410*ratio,200*ratio,200*ratio), "") ) {
				Application.LoadLevel("Splash3_White_h");	
			}
			GUI.Label(new Rect((10+fixBtnPosX)*ratio,(10+fixBtnPosY)*ratio,200*ratio,200*ratio),"黒 横",style);
			GUI.Label(new Rect((10+fixBtnPosX)*ratio,(410+fixBtnPosY)*ratio,200*ratio,200*ratio),"白 横",style);
		}else{
			if( GUI.Button(new Rect(10, 210*ratio,200*ratio,200*ratio), "") ) {
				Application.LoadLevel("Splash2_Black_v");	
			}
			if( GUI.Button(new Rect(10, 610*ratio,200*ratio,200*ratio), "") ) {
				Application.LoadLevel("Splash4_White_v");	
			}
			GUI.Label(new Rect((10+fixBtnPosX)*ratio,(210+fixBtnPosY)*ratio,200*ratio,200*ratio),"黒 縦",style);
			GUI.Label(new Rect((10+fixBtnPosX)*ratio,(610+fixBtnPosY)*ratio,200*ratio,200*ratio),"白 縦",style);
		}

	}
}
