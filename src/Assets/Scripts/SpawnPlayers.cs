/*
 * Spawns the local player's networked character each time the scene with build index 2 loads. The
 * saved skin index picks the prefab by name, and a random entry of pos picks the spawn point.
 * Awake keeps only the first instance, and OnEnable and OnDisable add and remove the sceneLoaded
 * handler as a pair.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using System.Linq;
using UnityEngine.SceneManagement;

public class SpawnPlayers : MonoBehaviourPunCallbacks
{

    //SIMPELTON CODE FOR INSTANTIATE THE PLAYER ONLY AT BEGINNING 
    public static SpawnPlayers Instance;

    //PLAYERS THAT COULD BE INSTANTIATED
    public GameObject[] player;

    //THE INSTANTIATE POSITION
    public List<Transform> pos;

    private void Awake()
    {
        if (Instance)
        {
            Destroy(this.gameObject);
        }
        else Instance = this;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.buildIndex == 2)
        {

        // LoadPlayer returns null with no save file, so this needs a skin saved first, as Launcher
        // does on creating or joining a room.
        PhotonNetwork.Instantiate(player[SaveSystem.LoadPlayer().skinType].name, pos[Random.Range(0, pos.Count)].position, Quaternion.identity);
        }
    }
}
