namespace Branevia.Util
{
    using System.Collections.Generic;
    using UnityEngine.SceneManagement;

    public static class GameObjectUtils
    {
        /// <summary>
        /// Fills the list with every T on the objects of the loaded scene, those on inactive objects included.
        /// </summary>
        public static void FindObjectsOfTypeIncludeDisabled<T>(List<T> pResultList)
        {
            foreach (var rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                pResultList.AddRange(rootObject.GetComponentsInChildren<T>(true));
            }
        }
    }
}
