/*
 * Asset holding the server name, resource version and hash key.
 */
using UnityEngine;

public class ServerSetting : ScriptableObject {
	public string serverAPIName;
	public string resourceVersion;
	public string CommonHashKey;
}
