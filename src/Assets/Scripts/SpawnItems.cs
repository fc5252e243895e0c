using UnityEngine;
using Photon.Pun;
public class SpawnItems : MonoBehaviour
{
    //PREFABS
    public GameObject[] items; //PREFAB

    //WHERE WE SPAWN IT
    public Transform[] pos;

    //WHEN SCENE STARTS IT RUNS METHOD SPAWNITEM
    private void Start()
    {
        // Only the master client spawns, since PhotonNetwork.Instantiate replicates each item to
        // every client.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
        foreach (Transform position in pos)
        {
            PhotonNetwork.Instantiate(items[Random.Range(0, items.Length)].name, position.position, Quaternion.identity);
        }
    }
}
