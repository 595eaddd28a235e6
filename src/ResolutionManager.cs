/*
 * On awake, sets a windowed resolution whose height is at most _BaseHeight, keeping aspect: base
 * 720 on 1080x1920 gives 405x720.
 */
using UnityEngine;

public class ResolutionManager :  SingletonBase<ResolutionManager> {
	public int _BaseHeight;

	protected override void AwakeRun()
	{
		float vRatio = (float)_BaseHeight / (float)Screen.height;
		if (vRatio > 1f)
		{
			vRatio = 1f;
		}
		int w = (int)(Screen.width * vRatio);
		int h = (int)(Screen.height * vRatio);
		Screen.SetResolution(w, h, false);
	}
}
