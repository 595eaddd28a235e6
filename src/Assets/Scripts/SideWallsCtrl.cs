/*
 * Scrolls the texture shared by two side-wall children in step with the camera's vertical
 * movement. UpdateTexture accumulates CameraControl.moveAmountY modulo 5 and maps it to a texture
 * offset, and ResetOffset zeroes both walls.
 */
using UnityEngine;

public class SideWallsCtrl : MonoBehaviour {

	private CameraControl cameraCtrl;
	private float cameraMoveAmount;

	private GameObject rightWall;
	private GameObject leftWall;

	[SerializeField]
	private string sortingLayer = "Default";

	void Awake(){
		rightWall = transform.FindChild("RightWall").gameObject;
		leftWall = transform.FindChild("LeftWall").gameObject;
		rightWall.renderer.sortingLayerName = sortingLayer;
		rightWall.renderer.sortingOrder = 15;
		leftWall.renderer.sortingLayerName = sortingLayer;
		leftWall.renderer.sortingOrder = 15;
		// Runs after both walls are found, since it writes their materials.
		ResetOffset();
	}

	void Start(){
		cameraCtrl = GameMgr.ObjectMgrIns().cameraAndBG.GetComponent<CameraControl>();
	}
	
	//====================================================
	//初期化処理
	//====================================================
	public void ResetOffset(){
		Vector2 offset = Vector2.zero;
		// Changing sharedMaterial affects every renderer using that material, not only these
		// walls.
		rightWall.renderer.sharedMaterial.SetTextureOffset( "_MainTex", offset );
		leftWall.renderer.sharedMaterial.SetTextureOffset( "_MainTex", offset );
		cameraMoveAmount = 0.0f;
	}
	
	//===========================================================
	//プレイヤの動きに合わせて背景のテクスチャをスクロールさせる
	//(カメラの移動量を参照してるので処理はカメラに依存している)
	//===========================================================
	public void UpdateTexture(){
		// Does nothing until Start has fetched the camera control.
		if( cameraCtrl == null ){ return; }

		cameraMoveAmount += cameraCtrl.moveAmountY;
		// An accumulated 7 becomes 2, giving an offset of 0.4; the C# remainder keeps the sign, so
		// -1.5 stays -1.5 and gives -0.3.
		cameraMoveAmount %= 5.0f;
		Vector2 offset = new Vector2(0f, cameraMoveAmount/5.0f);
		rightWall.renderer.sharedMaterial.SetTextureOffset( "_MainTex", offset );
		leftWall.renderer.sharedMaterial.SetTextureOffset( "_MainTex", offset );
	}
}
