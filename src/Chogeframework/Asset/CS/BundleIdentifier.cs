/*
 * Holds the app's bundle identifier as one static string.
 */
using UnityEngine;

public class BundleIdentifier
{
	public static string identifier = "jp.co.dortedor.juuryoku";
}
