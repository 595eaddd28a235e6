/*
 * Builds the objects that persist across scenes, each from a prefab under Resources, all at once
 * when the manager is constructed. CreateObject marks each instance DontDestroyOnLoad and
 * deactivates it, so it stays hidden until a scene activates it. Constructing a second ObjectMgr
 * would instantiate another full set.
 */
using UnityEngine;

//===============================
//	シーンをまたいで使うゲームのオブジェクト
//	プレハブから一度だけ作り、ゲームが表示するまで非アクティブにしておく
//===============================
public class ObjectMgr
{
	public GameObject player { get; private set; }
	public GameObject cameraAndBG { get; private set; }
	public GameObject sideWalls { get; private set; }
	public GameObject explosion { get; private set; }
	public GameObject tapEffect { get; private set; }
	public GameObject collisionEffect { get; private set; }
	public GameObject loading { get; private set; }

	public ObjectMgr()
	{
		player			= CreateObject("Prefab/Game/Player");
		cameraAndBG		= CreateObject("Prefab/Game/CameraAndBG");
		sideWalls		= CreateObject("Prefab/Game/SideWalls");
		explosion		= CreateObject("Prefab/Game/Explosion");
		tapEffect		= CreateObject("Prefab/Game/TapEffect");
		collisionEffect	= CreateObject("Prefab/Game/CollisionEffect");
		loading			= CreateObject("Prefab/Game/Loading");
	}

	private static GameObject CreateObject(string path)
	{
		GameObject obj = Object.Instantiate(Resources.Load(path)) as GameObject;
		Object.DontDestroyOnLoad(obj);
		obj.SetActive(false);
		return obj;
	}
}
