/*
 * Holds display and audio settings and checks them in the constructor. Any invalid argument throws
 * before a field is set, so no object is created with unchecked values.
 */
using System;
using UnityEngine;

public class SettingsRep
{
    public string resolution; // resolution format must be like 1024x768, case insensitive
    public float sfxVolume; // have too be between 0-1
    public float musicVolume; // have too be between 0-1
    public string quality; // has too be one of: high medium low, otherwise error

    public SettingsRep(float sfxVolume, float musicVolume, string resolution, string quality)
    {
        // Quality is matched case-sensitively, so "High" is rejected.
        if (quality != "high" && quality != "medium" && quality != "low")
        {
            throw new System.Exception("Valid values for quality are: high medium low");
        }
        // Lowercasing first lets "1024X768" pass and be stored as "1024x768".
        resolution = resolution.ToLower();
        if (resolution.IndexOf("x") != -1)
        {
            // Only the first two parts are parsed: "1024x" fails on the empty second part, while
            // "1024x768x32" passes.
            string[] param = resolution.Split('x');
            try
            {
              int.Parse(param[0]);
                int.Parse(param[1]);
            }
            catch
            {
                throw new System.FormatException("Format for resolution shoudl be intxint for example 1024x768.");

            }


        }
        else
        {
            throw new System.FormatException("Format for resolution shoudl be intxint for example 1024x768.");
        }

        // Both bounds are inclusive, so 0 and 1 are accepted.
        if (musicVolume < 0f || musicVolume > 1f)
        {
            throw new System.ArgumentException("Valid values for volume are between 0f and 1f");
        }
        if (sfxVolume < 0f || sfxVolume > 1f)
        {
            throw new System.ArgumentException("Valid values for volume are between 0f and 1f");
        }
        this.resolution = resolution;
        this.sfxVolume = sfxVolume;
        this.musicVolume = musicVolume;
        this.quality = quality;
    }
}
