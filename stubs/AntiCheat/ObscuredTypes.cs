// Replacement for the Anti-Cheat Toolkit's ObscuredString and ObscuredPrefs (outside code that can't be had here),
// written from the game's calls: values are kept obscured (XOR with a key, Base64) in PlayerPrefs, read back exactly,
// and a missing key gives the default.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		const string Key = "4441";
		readonly string hidden;

		ObscuredString(string value) { hidden = ObscuredPrefs.Xor(value, Key); }
		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : ObscuredPrefs.Xor(value.hidden, Key); }
		public override string ToString() { return this; }
	}

	public static class ObscuredPrefs
	{
		const string CryptoKey = "e806f6";

		internal static string Xor(string value, string key)
		{
			var chars = value.ToCharArray();
			for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ key[i % key.Length]);
			return new string(chars);
		}

		static void Set(string key, string type, string value)
		{
			// The key is stored as given, while the Anti-Cheat Toolkit's ObscuredPrefs also
			// obscures key names.
			PlayerPrefs.SetString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(Xor(type + value, CryptoKey))));
		}
		static string Get(string key, string type)
		{
			if (!PlayerPrefs.HasKey(key)) return null;
			string plain;
			try { plain = Xor(Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(key))), CryptoKey); }
			catch (FormatException) { return null; }
			return plain.StartsWith(type) ? plain.Substring(type.Length) : null;
		}

		public static void SetString(string key, string value) { Set(key, "s:", value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:", value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetBool(string key, bool value) { Set(key, "b:", value ? "1" : "0"); }
		public static bool GetBool(string key, bool defaultValue = false) { var v = Get(key, "b:"); return v == null ? defaultValue : v == "1"; }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
