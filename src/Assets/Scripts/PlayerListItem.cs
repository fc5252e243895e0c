using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

public class PlayerListItem : MonoBehaviourPunCallbacks
{
    //TEXT OF THE INFO ABOUT THE PLAYER 
    [SerializeField] TMP_Text text;

    //PLAYER REFRENCE
    private Player player;

    //SETPLAYERINFO
    public void SetUp(Player _player)
    {
        player = _player;
        text.text = _player.NickName;
    }

    //REMOVE THE ITEM OF THE PLAYER WHO LEFT THE ROOM
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        //WE DESTROY ONLY THE ITEM OF THE PLAYER WHO LEFT
        if (player == otherPlayer)
        {
            Destroy(gameObject);
        }
    }
    //YOU LEAVE THE ROOM DESTROY THE ITEM
    public override void OnLeftRoom()
    {
        // Leaving the room clears the whole list, since every item destroys itself.
        Destroy(gameObject);
    }
}
