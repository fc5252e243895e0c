/*
 * Keeps the chosen skin index as JSON in one file under the persistent data folder. SavePlayer
 * overwrites that file, and LoadPlayer returns null if the file is missing.
 */
using System.IO;
using UnityEngine;
public static class SaveSystem 
{
    public static void SavePlayer(int skin)
    {
        string path = Application.persistentDataPath + "/player_.file";

        PlayerData data = new PlayerData(skin);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + "/player_.file";
        if (File.Exists(path))
        {
            try
            {
                return JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
            }
            catch (System.ArgumentException)
            {
                // JsonUtility throws ArgumentException on text that is not valid JSON, so a
                // damaged file reads as no save.
                return null;
            }
        }
        else
        {
            return null;
        }
    }
}
