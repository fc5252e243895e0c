using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;
using TMPro;

public class Launcher : MonoBehaviourPunCallbacks
{
    //INPUT FIELDS
    public InputField createInput;
    public InputField joinInput;
    public InputField username;

    //MAIN MENU GAME SCENE
    public string sceneName;

    //PLAY LIST FOR IN LOBBY
    public GameObject playerListItemPrefab;
    public Transform playerListItemContent;

    //CANVAS
    public Canvas launcher;
    public Canvas menu;

    //BUTTON
    public GameObject button;

    //ROOM NAME
    public Text RoomName;

    //SKINS
    public Sprite[] sprites;
    public Image PlayerSkin;

    //SKIN NUMBER SET
    public int skin;

    //SET SKIN WHO HAS SAVED
    private void Start()
    {
        // Without a save file, skin keeps its inspector value. The stored skinType indexes sprites
        // directly, so it must be below sprites.Length.
        if (SaveSystem.LoadPlayer() != null)
        {
            PlayerSkin.sprite = sprites[SaveSystem.LoadPlayer().skinType];
            skin = SaveSystem.LoadPlayer().skinType;
        }

        //CURSOR
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        //DISCONNECT THE PLAYER 
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.Disconnect();
        }

        //CONNECT THE PLAYER TO THE HOST (SERVER)
        else
        {
            PhotonNetwork.ConnectUsingSettings();
        }
    }

    //CONNECT ONCE DISCONNECTED
    public override void OnDisconnected(DisconnectCause cause)
    {
        PhotonNetwork.ConnectUsingSettings();
    }

    //ONCOLLIDEDTOMASTER CONNECT THE PLAYER TO THE NETWORK AND JOIN LOBBY
    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
        // With scene sync on, the master client's LoadLevel in StartGame moves every client in the
        // room to the same scene.
        PhotonNetwork.AutomaticallySyncScene = true;
    }

    //ON LOBBY JOINED YOU CAN JOIN A ROOM/CREATE
    public override void OnJoinedLobby()
    {
    }

    //BACK TO THE MENU SCENE
    public void BackToMenu()
    {
        SceneManager.LoadScene("FirstScene");
    }

    //CREATE ROOM AND SETNICKNAME 
    public void CreateRoom()
    {
        PhotonNetwork.NickName = username.text +" is a Simp"; 
        PhotonNetwork.CreateRoom(createInput.text);
    }

    //LOAD GAME SCENE, RUNS ONLY THE HOST PLAYER (MASTER CLIENT)
    public void StartGame()
    {
        PhotonNetwork.LoadLevel("GameScene");
    }

    //RETURN TO MAIN SCREEN
    public void ReturnToMainScreen()
    {
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("FirstScene");
    }

    //CAN CREATE GAME
    public override void OnCreatedRoom()
    {
        // The chosen skin is saved on entering a room because SpawnPlayers reads it back from disk
        // to pick the player prefab.
        SaveSystem.SavePlayer(skin);
        RoomName.text = "Room name:" + PhotonNetwork.CurrentRoom.Name;
        launcher.enabled = false;
        menu.enabled = true;
    }

    //JOIN GAME
    public void JoinRoom()
    {
        PhotonNetwork.NickName = username.text + " is a Simp";
        PhotonNetwork.JoinRoom(joinInput.text);
    }
    //CAN JOIN GAME
    public override void OnJoinedRoom()
    {
        SaveSystem.SavePlayer(skin);
        // The joining client lists everyone already in the room, itself included. Later arrivals
        // come in through OnPlayerEnteredRoom.
        Player[] players = PhotonNetwork.PlayerList;

        foreach (Player p in players)
        {
            Instantiate(playerListItemPrefab, playerListItemContent).GetComponent<PlayerListItem>().SetUp(p);
        }

        RoomName.text = "Room name:" + PhotonNetwork.CurrentRoom.Name;
        // Only the master client sees the start button. OnMasterClientSwitched reapplies this when
        // the master changes.
        button.SetActive(PhotonNetwork.IsMasterClient);
        launcher.enabled = false;
        menu.enabled = true;
    }

    //RUNS THE BUTTON ALSO IN MASTERPLAYER
    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        button.SetActive(PhotonNetwork.IsMasterClient);
    }

    //NEXT SKIN ARROW
    public void NextSkin()
    {
        skin++;
        // Wraps past the last sprite back to the first. With 4 sprites, index 3 moves to 0.
        if (skin > sprites.Length - 1)
        {
            skin = 0;
        }
        PlayerSkin.sprite = sprites[skin];
    }

    //PREVIOUS SKIN ARROW
    public void PreviuosSkin()
    {
        skin--;
        if (skin < 0)
        {
            skin = sprites.Length - 1;
        }
        PlayerSkin.sprite = sprites[skin];
    }

    //PLAYER ENTERED
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        Instantiate(playerListItemPrefab, playerListItemContent).GetComponent<PlayerListItem>().SetUp(newPlayer);
    }
}
