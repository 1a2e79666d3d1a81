// Plain stand-in for the Unity engine, which is not on these machines: UI text and scene loading.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame: all objects go and the scene's builder runs.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.Pending = sceneName;
        }
    }
}
