using UnityEngine;

/// <summary>
/// Marked Serializable so JsonUtility can write skinType to the save file.
/// </summary>
[System.Serializable]
public class PlayerData 
{
    //SET WHAT WE NEED FOR SAVING. WE SAVE ONLY 1 PROPERTY
    public int skinType;

    //CONSTRUCTOR
    public PlayerData(int skin)
    {
        skinType = skin; 
    }
}
