/*
 * Creates a carrier GameObject through AssetResourcesManager, passing this object's transform,
 * adds a WorldItemObjectCreator to it and initializes it. ManualDestroy shuts the creator down
 * first, then destroys this manager's own GameObject.
 */
using Models.MultiplayerWorld;
using UnityEngine;

namespace Controllers.World
{
    public class ItemCreationManager:MonoBehaviour
    {
        private GameObject _scriptsCarrierGo;

        public WorldItemObjectCreator WorldItemObjectCreator { get; private set; }

        public void Initialize()
        {
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManagerScripts",transform);
            WorldItemObjectCreator = _scriptsCarrierGo.AddComponent<WorldItemObjectCreator>();
            WorldItemObjectCreator.Initialize();
        }

        public void ManualDestroy()
        {
            if(WorldItemObjectCreator!=null)
            {
                WorldItemObjectCreator.ManualDestroy();
            }
            Destroy(gameObject);
        }
    }
}
