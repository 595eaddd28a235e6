/*
 * Zooms the UI camera out at scene start: after one second, it eases the size from 0.5 to 1 and
 * the position from y 50 to the origin over two seconds. Static helpers find the instance by the
 * UICamera tag to stop the zoom or ask whether it has finished.
 */
using UnityEngine;
using System.Collections;

public class InitialCameraZoom : MonoBehaviour {

	[HideInInspector]
	public bool HasFinishedZoom;

	static Vector3[] posFromTo = new Vector3[]{ new Vector3(0,50,0), new Vector3(0,0,0) };
	static float[] sizeFromTo = new float[]{ 0.5f, 1f };

	static InitialCameraZoom Gateway{ get{ return GameObject.FindWithTag("UICamera").GetComponent<InitialCameraZoom>(); } }

	void Start() {
		HasFinishedZoom = false;
		StartCoroutine( zoomOut() );
	}

	IEnumerator zoomOut( float waitSec = 1f, float animeSec = 2f ){
		yield return new WaitForSeconds( waitSec );
	
		float beginTime = Time.time;
		float elapsedTime = 0.0f;	
		float percent = 0.0f;	

		Camera camera = GetComponent<Camera>();

		while( elapsedTime < animeSec ) {
			percent = elapsedTime/ animeSec;
			// The curve maps 0 to 0 and 1 to 1 and starts slowly: p 0.5 gives about 0.29.
			percent = Mathf.Sin(Mathf.PI*(0.5f*percent+1.5f))+1f;
			camera.orthographicSize = Mathf.Lerp( sizeFromTo[0], sizeFromTo[1], percent );
			camera.transform.localPosition = Vector3.Lerp( posFromTo[0], posFromTo[1], percent );
			yield return new WaitForFixedUpdate();
			// Any key breaks out but still reaches the final snap below and sets HasFinishedZoom.
			if( Input.anyKey ){ break; }
			elapsedTime = Time.time - beginTime;
		}

		camera.orthographicSize = sizeFromTo[1];
		camera.transform.localPosition = posFromTo[1];
		HasFinishedZoom = true;
	}

	public static void Stop() {
		Gateway.StopZoom();
		Gateway.HasFinishedZoom = true;
	}

	public void StopZoom() {
		// Only an unfinished zoom is cut and snapped; the static Stop then marks it finished.
		if( !HasFinishedZoom ){
			StopAllCoroutines();
			camera.orthographicSize = sizeFromTo[1];
			camera.transform.localPosition = posFromTo[1];
		}
	}

	public static bool HasFinishedCameraZoom() {
		return Gateway.HasFinishedZoom;
	}

	void Update() {

	}
}
