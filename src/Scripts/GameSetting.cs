/*
 * Asset holding feature flags that GarvevikSystem copies at startup to decide which managers to
 * create.
 */
using UnityEngine;

public class GameSetting : ScriptableObject {
	public bool UseServerAPI = false;
	public bool UseSoundManager = false;
	public bool UseGamecenterAndGoogleplayManager = false;
	public bool UseScreenDebugLog = false;
	public bool UseBatteryListener = false;
	public bool UseKamcord = false;
}
