//PLAIN STAND-IN FOR UNITY'S SCENE MANAGER, NOT UNITY'S CODE: THE HOST REGISTERS THE SCENES' BUILDERS

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    //IN BUILD ORDER
    public static List<(string name, Action build)> scenes = new List<(string, Action)>();
    //THE ROOT OBJECTS OF THE LOADED SCENE
    public static List<Transform> roots = new List<Transform>();
    internal static bool loading;
    static Scene active;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => active;

    public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));

    //DESTROY THE OLD, BUILD AND WAKE THE NEW, THEN TELL
    public static void LoadScene(int sceneBuildIndex)
    {
        // THE SCENE LOADS WITHIN THE CALL, WHILE UNITY COMPLETES THE LOAD IN THE NEXT FRAME.
        roots.ToList().ForEach(t => t.gameObject.Kill());
        loading = true;
        scenes[sceneBuildIndex].build();
        loading = false;
        active = new Scene { name = scenes[sceneBuildIndex].name, buildIndex = sceneBuildIndex };
        roots.ToList().ForEach(t => Engine.Message(t.gameObject, true));
        sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
}

public struct Scene
{
    public string name;
    public int buildIndex;
}

public enum LoadSceneMode { Single }
