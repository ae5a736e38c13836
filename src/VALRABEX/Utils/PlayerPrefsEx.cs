/*
 * Bools and DateTimes go through PlayerPrefs as an int and a string; each Set writes a form its
 * matching Get reads back, and an unset key gives the caller's default.
 */
using System;
using UnityEngine;

namespace VALRABEX.Utils
{
    /// <summary>
    /// PlayerPrefs for ints, bools (stored as 0 or 1) and dates (stored as DateTime.ToBinary text).
    /// </summary>
    public static class PlayerPrefsEx
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            // Only a stored 1 reads as true; any other int, such as 2, reads as false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }

            // ToBinary keeps the DateTimeKind, so a UTC time comes back as UTC.
            return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));
        }

        public static void SetDateTime(string key, DateTime value)
        {
            PlayerPrefs.SetString(key, value.ToBinary().ToString());
        }
    }
}
