/*
 * Stores the GameManager and creates a carrier GameObject through AssetResourcesManager with this
 * object's transform; AddDataToSaveModel currently adds nothing to the scene save model.
 */
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World
{
    public class LevelGameLogicManager:MonoBehaviour
    {
        private GameManager _gameManager;
        private GameObject _scriptsCarrierGo;
        
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("LevelGameLogicManagerScripts",transform);
        }

        public void AddDataToSaveModel(SceneSaveModel sceneSaveModel)
        {
            
        }
    }
}
