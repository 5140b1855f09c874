/*
 * Wraps PlayerPrefs, giving missing ints -1 and missing strings an empty string. Every setter
 * calls PlayerPrefs.Save straight away, so each change is written out without waiting for the
 * application to quit.
 */
using UnityEngine;

public static class Save
{
    public static int GetInt(string key)
    {
        return GetInt(key, -1);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
