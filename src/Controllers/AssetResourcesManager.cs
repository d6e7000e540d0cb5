/*
 * Empty objects are parented without keeping their world pose. Prefab copies are loaded by path
 * through Resources.Load, and a missing prefab logs an error and returns null, so callers that
 * chain GetComponent on the result need the prefab to exist. AddChildFromReference is
 * InstantiateFromReference with the local transform kept relative to the parent.
 */
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Creates objects for the game: empty ones, and copies of the prefabs under Resources/Prefabs
    /// named by their reference.
    /// </summary>
    public static class AssetResourcesManager
    {
        private const string PrefabsFolder = "Prefabs/";

        public static GameObject CreateEmptyGameObject(string name, Transform parent = null)
        {
            var gameObject = new GameObject(name);
            // worldPositionStays false keeps the new object's local transform as created; a null
            // parent leaves it at the scene root.
            gameObject.transform.SetParent(parent, false);
            return gameObject;
        }

        public static GameObject InstantiateFromReference(string name, GameObject parent = null, bool worldPositionStays = true)
        {
            var prefab = Resources.Load<GameObject>(PrefabsFolder + name);
            if (prefab == null)
            {
                Debug.LogError("Prefab not found: " + name);
                return null;
            }

            // A null parent GameObject becomes a null Transform, so the copy is placed at the
            // scene root.
            return Object.Instantiate(prefab, parent == null ? null : parent.transform, worldPositionStays);
        }

        public static GameObject AddChildFromReference(GameObject parent, string name)
        {
            return InstantiateFromReference(name, parent, false);
        }
    }
}
