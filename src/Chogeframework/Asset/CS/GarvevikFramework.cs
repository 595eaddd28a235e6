/*
 * On start, loads the splash scene picked in the Inspector, unless it is None, and exposes the
 * scene name meant to follow it.
 */
using UnityEngine;

public class GarvevikFramework : SingletonBase<GarvevikFramework>
{
	public enum Splash
	{
		None,

		Splash1_Black_h,
		Splash2_Black_v,
		Splash3_White_h,
		Splash4_White_v,
	}

	public Splash _SplashScene;
	public string _SplashNextSceneName;

	protected override void StartRun ()
	{
		if (_SplashScene != Splash.None) {
			// Each enum member's name is used as the scene name, so renaming a member means
			// renaming its scene.
			Application.LoadLevel( _SplashScene.ToString() );
		}
	}

	public static string GetSplashNextSceneName {
		get {
			return instance._SplashNextSceneName;
		}
	}
}
