/*
 * Holds the app version string that AppVerManager.strVer builds on.
 */
using UnityEngine;

public class BundleVersion
{
	public static string version = "1.0.1";
}
