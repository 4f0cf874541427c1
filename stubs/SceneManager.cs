// Stands in for the Unity engine's scene loading.
namespace UnityEngine.SceneManagement;

public record struct Scene(int buildIndex);

public static class SceneManager
{
    // The host's build list.
    public static Action[] scenes;
    static Scene active;

    public static Scene GetActiveScene() => active;

    public static void LoadScene(int sceneBuildIndex)
    {
        GameObject.all.Clear();
        active = new(sceneBuildIndex);
        scenes[sceneBuildIndex]();
    }
}
