// Stand-in for the EncryptedPlayerPrefs plug-in: values stored in UnityEngine.PlayerPrefs under their own key, each
// with a checksum of key, type, value and the keys under a second key. A value whose checksum fails (changed outside
// this class, or stored without one) reads as the default. An integrity check, not a hiding of the data.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs {
	public static string[] keys = new string[0];

	static string SumKey(string key) { return key + ".checksum"; }

	static string Sum(string key, string type, string value) {
		string text = type + "\n" + key + "\n" + value + "\n" + string.Join("\n", keys ?? new string[0]);
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
	}

	static bool Valid(string key, string type, string value) {
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(SumKey(key), "") == Sum(key, type, value);
	}

	static string F(float value) { return value.ToString("R", CultureInfo.InvariantCulture); }

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(SumKey(key), Sum(key, "string", value));
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(SumKey(key), Sum(key, "int", value.ToString(CultureInfo.InvariantCulture)));
	}

	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.SetString(SumKey(key), Sum(key, "float", F(value)));
	}

	public static string GetString(string key, string defaultValue = "") {
		string value = PlayerPrefs.GetString(key, defaultValue);
		return Valid(key, "string", value) ? value : defaultValue;
	}

	public static int GetInt(string key, int defaultValue = 0) {
		int value = PlayerPrefs.GetInt(key, defaultValue);
		return Valid(key, "int", value.ToString(CultureInfo.InvariantCulture)) ? value : defaultValue;
	}

	public static float GetFloat(string key, float defaultValue = 0f) {
		float value = PlayerPrefs.GetFloat(key, defaultValue);
		return Valid(key, "float", F(value)) ? value : defaultValue;
	}
}
