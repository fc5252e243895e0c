using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class MenuScript : MonoBehaviour
{
    //MENU GAME OBJECT REFERENCE
    public GameObject menu;

    //RESUME THE GAME
    public void ResumeGame()
    {
        // Resuming relocks and hides the cursor, matching the state PlayerMovement.Start sets for
        // play.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        menu.SetActive(false);
    }

    //SHOW THE MENU
    public void ShowMenu()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        menu.SetActive(true);
    }

    //BACK TO LOBBY
    public void BackToLobby()
    {
        PhotonNetwork.LoadLevel(0);
    }

    //QUIT GAME
    public void ExitGame()
    {
        Application.Quit();
    }
}
