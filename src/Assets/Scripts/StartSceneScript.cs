using UnityEngine;
using UnityEngine.SceneManagement;

//IN START SCNE METHODS
public class StartSceneScript : MonoBehaviour
{
    //OPEN NEXT SCENE
    public void StartGame()
    {
        // The scene is loaded by name, so it must be listed in the build settings.
        SceneManager.LoadScene("MenuScene");
    }
    //OPEN THE EXIT
    public void Exit()
    {
        Application.Quit();
    }
}
