// Stand-in for the Unity engine (not the engine): UnityEngine.SceneManagement, with one scene at a time.
namespace UnityEngine.SceneManagement
{
    using System.Linq;
    using Events;

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        /// <summary>
        /// The root objects of the scene; those kept with DontDestroyOnLoad are not in it.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return Host.Objects.Where(pObject => pObject.transform.parent == null && !pObject._keptOnLoad).ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return new Scene();
        }

        internal static void RaiseSceneChange()
        {
            if (sceneUnloaded != null)
            {
                sceneUnloaded(new Scene());
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene(), LoadSceneMode.Single);
            }
        }
    }
}
