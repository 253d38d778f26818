/*
 * Keeps audio options, one-time message flags and the player's initials in Unity PlayerPrefs under
 * keys from Constants. Bools are stored as the ints 0 and 1; when a key is missing, sound is
 * unmuted and volumes are 1.
 */
using System;

using UnityEngine;

public static class Settings
{

    public static bool MusicMuted
    {
        get
        {
            // Convert.ToBoolean treats any nonzero stored int as true.
            return Convert.ToBoolean(PlayerPrefs.GetInt(Constants.Settings.MusicMuted, 0));
        }
        set
        {
            PlayerPrefs.SetInt(Constants.Settings.MusicMuted, Convert.ToInt32(value));
        }
    }

    public static bool SoundsMuted
    {
        get
        {
            return Convert.ToBoolean(PlayerPrefs.GetInt(Constants.Settings.SoundsMuted, 0));
        }
        set
        {
            PlayerPrefs.SetInt(Constants.Settings.SoundsMuted, Convert.ToInt32(value));
        }
    }

    public static float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat(Constants.Settings.MusicVolume, 1);
        }
        set
        {
            PlayerPrefs.SetFloat(Constants.Settings.MusicVolume, value);
        }
    }

    public static float SoundsVolume
    {
        get
        {
            return PlayerPrefs.GetFloat(Constants.Settings.SoundsVolume, 1);
        }
        set
        {
            PlayerPrefs.SetFloat(Constants.Settings.SoundsVolume, value);
        }
    }

    public static bool IsMessageShown(int hash)
    {
        // The key is the prefix plus the hash in decimal, so hash 42 gives the prefix followed by
        // "42". With no default given, a missing key reads as 0, which means not shown.
        return Convert.ToBoolean(PlayerPrefs.GetInt(Constants.MessageShown + hash.ToString()));
    }

    public static void SetMessageShown(int hash)
    {
        PlayerPrefs.SetInt(Constants.MessageShown + hash.ToString(), Convert.ToInt32(true));
    }

    public static void ResetMessageShown(int hash)
    {
        // Writes 0 rather than deleting the key, which IsMessageShown reads the same way as a
        // missing key.
        PlayerPrefs.SetInt(Constants.MessageShown + hash.ToString(), Convert.ToInt32(false));
    }

    public static string PlayerInitials
    {
        get
        {
            return PlayerPrefs.GetString(Constants.Settings.PlayerInitials);
        }
        set
        {
            PlayerPrefs.SetString(Constants.Settings.PlayerInitials, value);
        }
    }
}
