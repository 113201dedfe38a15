// Stand-in for the PlayerPrefsX plug-in, which can't be had here: bool, long, int[] and bool[] values
// kept in PlayerPrefs.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX {
	public static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;
	}

	public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	public static long GetLong(string key, long defaultValue) {
		return PlayerPrefs.HasKey(key) ? long.Parse(PlayerPrefs.GetString(key)) : defaultValue;
	}

	public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString()); }

	public static int[] GetIntArray(string key, int defaultValue, int size) {
		if (!PlayerPrefs.HasKey(key)) return Enumerable.Repeat(defaultValue, size).ToArray();
		return PlayerPrefs.GetString(key).Split(',').Select(int.Parse).ToArray();
	}

	public static void SetIntArray(string key, int[] values) { PlayerPrefs.SetString(key, string.Join(",", values)); }

	public static bool[] GetBoolArray(string key, bool defaultValue, int size) {
		return GetIntArray(key, defaultValue ? 1 : 0, size).Select(v => v == 1).ToArray();
	}

	public static void SetBoolArray(string key, bool[] values) { SetIntArray(key, values.Select(v => v ? 1 : 0).ToArray()); }
}
