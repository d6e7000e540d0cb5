/*
 * Holds serializable spawn entries that pair a thing to spawn with an Amount and a Chance, and the
 * base MonoBehaviour for spawn zones. Init must run before a derived zone spawns, because it
 * caches GameManager and the root object. It also hides the zone's marker mesh at runtime.
 */
using UnityEngine;

namespace Controllers.World.Spawn
{
    [System.Serializable]
    public class SerializedBasicLifeFormSpawnObject
    {
        public BasicLifeFormType SpawnableBasicLifeForm;
        public int Amount;
        public float Chance;
    }

    [System.Serializable]
    public class SerializedResourceProducerSpawnType
    {
        public Models.ResourceProducerType ResourceProducerPlacerType;
        public int Amount;
        public float Chance;
    }

    [System.Serializable]
    public class SerializedWorldItemSpawnType
    {
        public World.Base.WorldItem WorldItemToSpawn;
        public int Amount;
        public float Chance;
    }


    public class SpawnZone : MonoBehaviour
    {
        public GameObject RootObject { get; protected set; }
        public GameManager GameManager { get; protected set; }

        public virtual void Init(GameObject rootObject)
        {
            GameManager = GameManager.Instance;

            MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                // The zone's mesh only marks its area and is not drawn in play; a zone without a
                // MeshRenderer is fine.
                meshRenderer.enabled = false;
            }

            RootObject = rootObject;
        }

        /// <summary>
        /// Hook for derived zones; the base version spawns nothing.
        /// </summary>
        protected virtual void SpawnObjects()
        {

        }
    }
}
