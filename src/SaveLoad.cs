/*
 * Keeps the game's persistent counters, flags and ownership marks in one string-to-int dictionary
 * shared through a static field, and stores it as a single binary file under Unity's persistent
 * data path. The static constructor loads it before first use. An existing file is deserialized
 * and any missing keys get defaults; with no file, New fills in the defaults. Save writes the
 * whole dictionary back, replacing the previous file.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;


public static class SaveLoad
{
    /// <summary>
    /// Public and mutable: callers read and change values directly, and nothing reaches disk until
    /// Save runs. Indexer lookups on an absent key throw KeyNotFoundException, which is why loading
    /// fills in every known key.
    /// </summary>
    public static Dictionary<string, int> Numbers = new Dictionary<string, int>();

    // The save is loaded once, when a script first reads it as the game starts.
    static SaveLoad()
    {
        Load();
    }

    /// <summary>
    /// Adds only missing keys, so existing values are kept and a repeat call changes nothing. owns0
    /// starts at 1 and the other ownsN at 0, so only character 0 is owned on a fresh save, matching
    /// the character default of 0.
    /// </summary>
    public static void New() {
        if (!Numbers.ContainsKey("best"))
        {
            Numbers.Add("best", 0);
        }
        if (!Numbers.ContainsKey("total"))
        {
            Numbers.Add("total", 0);
        }
        if (!Numbers.ContainsKey("games"))
        {
            Numbers.Add("games", 0);
        }
        if (!Numbers.ContainsKey("time"))
        {
            Numbers.Add("time", 0);
        }
        if (!Numbers.ContainsKey("ads"))
        {
            Numbers.Add("ads", 0);
        }
        if (!Numbers.ContainsKey("remove_ads"))
        {
            Numbers.Add("remove_ads", 0);
        }

        if (!Numbers.ContainsKey("character"))
        {
            Numbers.Add("character", 0);
        }

        if (!Numbers.ContainsKey("owns0"))
        {
            Numbers.Add("owns0", 1);
        }
        if (!Numbers.ContainsKey("owns1"))
        {
            Numbers.Add("owns1", 0);
        }
        if (!Numbers.ContainsKey("owns2"))
        {
            Numbers.Add("owns2", 0);
        }
        if (!Numbers.ContainsKey("owns3"))
        {
            Numbers.Add("owns3", 0);
        }
        if (!Numbers.ContainsKey("owns4"))
        {
            Numbers.Add("owns4", 0);
        }
        if (!Numbers.ContainsKey("owns5"))
        {
            Numbers.Add("owns5", 0);
        }
        if (!Numbers.ContainsKey("owns6"))
        {
            Numbers.Add("owns6", 0);
        }
        if (!Numbers.ContainsKey("owns7"))
        {
            Numbers.Add("owns7", 0);
        }

        if (!Numbers.ContainsKey("achievement_koneko"))
        {
            Numbers.Add("achievement_koneko", 0);
        }
        if (!Numbers.ContainsKey("achievement_hipster"))
        {
            Numbers.Add("achievement_hipster", 0);
        }
        if (!Numbers.ContainsKey("achievement_dekora"))
        {
            Numbers.Add("achievement_dekora", 0);
        }
        if (!Numbers.ContainsKey("achievement_hosuto"))
        {
            Numbers.Add("achievement_hosuto", 0);
        }
        if (!Numbers.ContainsKey("achievement_gyaru"))
        {
            Numbers.Add("achievement_gyaru", 0);
        }
        if (!Numbers.ContainsKey("achievement_tuxedo"))
        {
            Numbers.Add("achievement_tuxedo", 0);
        }
        if (!Numbers.ContainsKey("achievement_calico"))
        {
            Numbers.Add("achievement_calico", 0);
        }
    }

    /// <summary>
    /// File.Create creates or truncates the file, so each save replaces the old contents with the
    /// full dictionary. The path must stay identical to the one Load reads.
    /// </summary>
    public static void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/scdata.gd");
        bf.Serialize(file, SaveLoad.Numbers);
        file.Close();
    }

    /// <summary>
    /// Replaces Numbers with whatever the file holds, and a file holding another type makes the
    /// cast throw. Because Load runs from the static constructor, an exception here surfaces as a
    /// TypeInitializationException on uses of SaveLoad.
    /// </summary>
    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/scdata.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(Application.persistentDataPath + "/scdata.gd", FileMode.Open);
            
            SaveLoad.Numbers = (Dictionary<string, int>)bf.Deserialize(file);

            // Back-fills keys absent from older files with the same defaults as New. A key added
            // there must also be added here, or loaded saves will lack it.
            if (!Numbers.ContainsKey("best"))
            {
                Numbers.Add("best", 0);
            }
            if (!Numbers.ContainsKey("total"))
            {
                Numbers.Add("total", 0);
            }
            if (!Numbers.ContainsKey("games"))
            {
                Numbers.Add("games", 0);
            }
            if (!Numbers.ContainsKey("time"))
            {
                Numbers.Add("time", 0);
            }
            if (!Numbers.ContainsKey("ads"))
            {
                Numbers.Add("ads", 0);
            }
            if (!Numbers.ContainsKey("remove_ads"))
            {
                Numbers.Add("remove_ads", 0);
            }

            if (!Numbers.ContainsKey("character"))
            {
                Numbers.Add("character", 0);
            }

            if (!Numbers.ContainsKey("owns0"))
            {
                Numbers.Add("owns0", 1);
            }
            if (!Numbers.ContainsKey("owns1"))
            {
                Numbers.Add("owns1", 0);
            }
            if (!Numbers.ContainsKey("owns2"))
            {
                Numbers.Add("owns2", 0);
            }
            if (!Numbers.ContainsKey("owns3"))
            {
                Numbers.Add("owns3", 0);
            }
            if (!Numbers.ContainsKey("owns4"))
            {
                Numbers.Add("owns4", 0);
            }
            if (!Numbers.ContainsKey("owns5"))
            {
                Numbers.Add("owns5", 0);
            }
            if (!Numbers.ContainsKey("owns6"))
            {
                Numbers.Add("owns6", 0);
            }
            if (!Numbers.ContainsKey("owns7"))
            {
                Numbers.Add("owns7", 0);
            }

            if (!Numbers.ContainsKey("achievement_koneko"))
            {
                Numbers.Add("achievement_koneko", 0);
            }
            if (!Numbers.ContainsKey("achievement_hipster"))
            {
                Numbers.Add("achievement_hipster", 0);
            }
            if (!Numbers.ContainsKey("achievement_dekora"))
            {
                Numbers.Add("achievement_dekora", 0);
            }
            if (!Numbers.ContainsKey("achievement_hosuto"))
            {
                Numbers.Add("achievement_hosuto", 0);
            }
            if (!Numbers.ContainsKey("achievement_gyaru"))
            {
                Numbers.Add("achievement_gyaru", 0);
            }
            if (!Numbers.ContainsKey("achievement_tuxedo"))
            {
                Numbers.Add("achievement_tuxedo", 0);
            }
            if (!Numbers.ContainsKey("achievement_calico"))
            {
                Numbers.Add("achievement_calico", 0);
            }

            file.Close();
        } else
        {
            // With no save file, the current, initially empty dictionary is filled with defaults;
            // nothing is written until Save runs.
            New();
        }
    }
}
