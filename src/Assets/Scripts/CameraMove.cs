using UnityEngine;

public class CameraMove : MonoBehaviour {

	private const int CAMERA_SPEED = 1500;

	public GameObject uiCamere{get;private set;}
	public DelegateFunc delegateFunc;
	public delegate void DelegateFunc();

	private int cameraSpeed;
	private bool _isMoving;

	private float cameraPosY;
	private float targetPosY;

	private bool isDownMoving;
	private bool isUpMovigng;

	void Awake(){
		uiCamere = GameObject.FindWithTag("UICamera");
		cameraPosY = uiCamere.transform.localPosition.y;
	}

	void Update(){
		if( isDownMoving ){
			cameraPosY -= cameraSpeed * Time.deltaTime;
			if( cameraPosY < targetPosY ){
				cameraPosY = targetPosY;
				isDownMoving = false;
				_isMoving = false;
				delegateFunc();
			}
			uiCamere.transform.localPosition = new Vector3(0, cameraPosY, -10);

		}else if( isUpMovigng ){
			cameraPosY += cameraSpeed * Time.deltaTime;
			if( cameraPosY > targetPosY ){
				cameraPosY = targetPosY;
				isUpMovigng = false;
				_isMoving = false;
				delegateFunc();
			}
			uiCamere.transform.localPosition = new Vector3(0, cameraPosY, -10);
		}
	}

	public void StartMove( int targetPosY, int cameraSpeed = CAMERA_SPEED ){
		_isMoving = true;
		this.cameraSpeed = cameraSpeed;
		this.targetPosY = targetPosY;

		if( targetPosY < cameraPosY ){
			isDownMoving = true;
		}else{
			isUpMovigng = true;
		}
	}
	
	public bool isMoving{ get{ return _isMoving; } }
}
