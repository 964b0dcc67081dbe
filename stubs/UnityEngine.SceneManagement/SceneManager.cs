// Stand-in for UnityEngine.SceneManagement: the scenes are those the host added with
// Engine.AddScene; a load happens at the start of the next frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
        }

        /// <summary>
        /// Waits for allowSceneActivation before it loads.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.pendingLoad = new AsyncOperation { scene = sceneBuildIndex };
        }

        public static Scene GetActiveScene()
        {
            int index = Engine.activeScene;
            return new Scene { buildIndex = index, name = index < 0 ? "" : Engine.scenes[index].name };
        }
    }
}
