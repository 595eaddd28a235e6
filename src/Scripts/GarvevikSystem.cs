/*
 * Persistent root object. On its first Awake it loads the GameSetting asset from Resources and
 * copies its flags into static fields. It then instantiates a manager prefab as its child for each
 * enabled feature. Extra copies destroy themselves, so only the singleton instance initialises.
 */
using UnityEngine;
using Garvevik;

/// <summary>
/// Garvevik system.
/// </summary>
public class GarvevikSystem : SingletonMonoBehaviour_new<GarvevikSystem>
{
	public static bool UseServerAPI;
	public static bool UseSoundManager;
	public static bool UseGamecenterAndGoogleplayManager;
	public static bool UseScreenDebugLog;
	public static bool UseBatteryListener;
	public static bool UseKamcord;

	void Awake()
	{
		// Any object that is not the singleton instance is removed, so Init runs only on the
		// surviving one.
		if (this != GarvevikSystem.Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		Init();
	}

	public void Init()
	{
		// The static copies let other code read the flags without a reference to the asset.
		GameSetting g = Resources.Load<GameSetting>("GameSetting");
		UseServerAPI = g.UseServerAPI;
		UseSoundManager = g.UseSoundManager;
		UseGamecenterAndGoogleplayManager = g.UseGamecenterAndGoogleplayManager;
		UseScreenDebugLog = g.UseScreenDebugLog;
		UseBatteryListener = g.UseBatteryListener;
		UseKamcord = g.UseKamcord;

		// Each enabled flag loads the prefab by name, renames it to drop the "(Clone)" suffix and
		// parents it here so it persists across scenes. UseScreenDebugLog and UseKamcord are only
		// copied.
		if (UseServerAPI) {
			var server = Instantiate(Resources.Load("ServerManager"), Vector3.zero, Quaternion.identity) as GameObject;
			server.name = "ServerManager";
			server.transform.parent = transform;
		}

		if (UseSoundManager) {
			var sound = Instantiate(Resources.Load("SoundManager"), Vector3.zero, Quaternion.identity) as GameObject;
			sound.name = "SoundManager";
			sound.transform.parent = transform;
		}

		if (UseBatteryListener) {
			var battery = Instantiate(Resources.Load("BatteryLisner"), Vector3.zero, Quaternion.identity) as GameObject;
			battery.name = "BatteryLisner";
			battery.transform.parent = transform;
		}

		if (UseGamecenterAndGoogleplayManager) {
			var socialmanager = Instantiate(Resources.Load("SocialManager"), Vector3.zero, Quaternion.identity) as GameObject;
			socialmanager.name = "SocialManager";
			socialmanager.transform.parent = transform;
		}
	}
	
	public void SetAndroidBackKeyAction(Garvevik.AndroidBackKeyEvent.AndroidBackKeyCallback c) {
		// Reuses an existing component and replaces its callback, so only one back-key handler
		// exists.
		if (gameObject.GetComponent<Garvevik.AndroidBackKeyEvent>() == null) {
			var v = gameObject.AddComponent<Garvevik.AndroidBackKeyEvent> ();
			v.Init (c);
		} else {
			gameObject.GetComponent<Garvevik.AndroidBackKeyEvent>().Init (c);
		}
	}
}
