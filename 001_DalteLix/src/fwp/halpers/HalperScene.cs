using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.halpers
{
    public static class HalperScene
    {
        /// <summary>
        /// Moves obj, as a root object, into the scene that holds owner.
        /// </summary>
        public static void setupObjectChildOfSceneOfObject(GameObject obj, GameObject owner)
        {
            if (obj.transform.parent != null)
                obj.transform.SetParent(null);

            if (obj.scene != owner.scene)
                SceneManager.MoveGameObjectToScene(obj, owner.scene);
        }
    }
}
