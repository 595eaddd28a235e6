/*
 * Slides the object tagged UICamera vertically toward a target Y, one step per frame, and calls
 * delegateFunc once on arrival. StartMove picks the direction, and Update clamps at the target and
 * clears the moving flags before the callback.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

	public const int CAMERA_SPEED = 1500;

	public GameObject uiCamera{get;private set;}
	public DelegateFunc delegateFunc;
	public delegate void DelegateFunc();

	private int cameraSpeed;
	private bool _isMoving;

	private float cameraPosY;
	private float targetPosY;

	private bool isDownMoving;
	private bool isUpMoving;

	void Awake(){
		uiCamera = GameObject.FindWithTag("UICamera");
		cameraPosY = uiCamera.transform.localPosition.y;
	}

	void Update(){
		if( isDownMoving ){
			// At the default 1500 units per second and 60 frames per second, each step is 25
			// units, so a 1024-unit move takes about 41 frames.
			cameraPosY -= cameraSpeed * Time.deltaTime;
			if( cameraPosY < targetPosY ){
				cameraPosY = targetPosY;
				isDownMoving = false;
				_isMoving = false;
				delegateFunc();
			}
			uiCamera.transform.localPosition = new Vector3(0, cameraPosY, -10);

		}else if( isUpMoving ){
			cameraPosY += cameraSpeed * Time.deltaTime;
			if( cameraPosY > targetPosY ){
				cameraPosY = targetPosY;
				isUpMoving = false;
				_isMoving = false;
				delegateFunc();
			}
			uiCamera.transform.localPosition = new Vector3(0, cameraPosY, -10);
		}
	}

	public void StartMove( int targetPosY, int cameraSpeed = CAMERA_SPEED ){
		_isMoving = true;
		this.cameraSpeed = cameraSpeed;
		this.targetPosY = targetPosY;

		// A target equal to the current Y takes the upward branch and arrives on the next frame.
		if( targetPosY < cameraPosY ){
			isDownMoving = true;
		}else{
			isUpMoving = true;
		}
	}
	
	public bool isMoving{ get{ return _isMoving; } }
}
