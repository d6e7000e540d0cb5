/*
 * Owns the player-built content of a level. It creates the electricity, construction,
 * base-building and ground-placed-item managers on a child carrier object, routes saving and
 * restoring through them, passes each frame's update to the construction manager, and tears
 * everything down. Initialize must run first, because it creates the carrier that
 * CreateSubManagers attaches to. Base buildings and constructions are saved and restored only when
 * the selected scene has Constructions content, while ground items are handled in every scene.
 */
using Controllers.Buildings;
using Controllers.GameScenesManagement;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.World.BaseBuildings;
using Controllers.World.Technics;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World
{
    public class PlayerConstructionsManager : MonoBehaviour
    {
        public ConstructionManager ConstructionManager { get; private set; }
        public BaseBuildingsManager BaseBuildingsManager { get; private set; }
        public GroundPlacedItemsManager GroundPlacedItemsManager { get; private set; }
        public ElectricityManager ElectricityManager { get; private set; }

        private LevelManager _levelManager;
        /// <summary>
        /// Child object named "ItemCreationManagerScripts" that carries every sub-manager
        /// component.
        /// </summary>
        private GameObject _scriptsCarrierGo;

        public void Initialize(LevelManager levelManager)
        {
            _levelManager = levelManager;
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManagerScripts", transform);

            CreateSubManagers();
        }

        /// <summary>
        /// ConstructionManager and GroundPlacedItemsManager receive this manager. Calling this
        /// again adds another set of components and replaces the properties.
        /// </summary>
        public void CreateSubManagers()
        {
            ElectricityManager = _scriptsCarrierGo.AddComponent<ElectricityManager>();
            ElectricityManager.Initialize();
            ConstructionManager = _scriptsCarrierGo.AddComponent<ConstructionManager>();
            ConstructionManager.Initialize(this);

            BaseBuildingsManager = _scriptsCarrierGo.AddComponent<BaseBuildingsManager>();
            BaseBuildingsManager.Initialize();

            // Ground-placed items get their own child object under the carrier.
            GameObject groundPlacedItemsGO = AssetResourcesManager.CreateEmptyGameObject("GroundPlacedItemsManager", _scriptsCarrierGo.transform);
            GroundPlacedItemsManager = groundPlacedItemsGO.AddComponent<GroundPlacedItemsManager>();
            GroundPlacedItemsManager.Initialize(this);
        }

        public void AddPlayerConstructionsDataToSaveModel(SceneSaveModel sceneSaveModel)
        {
            GameSceneData locationDataModel = _levelManager.SelectedScene;
            sceneSaveModel.SceneName = locationDataModel.SceneName;

            // In scenes without construction content, the base-building and construction fields of
            // the model are left unset.
            if (locationDataModel.GetLevelContent(LevelContentType.Constructions) != null)
            {
                sceneSaveModel.BaseBuildingItems = BaseBuildingsManager.GetItemsToSerialize();
                sceneSaveModel.ConstructionObjects = ConstructionManager.GetSerializedConstructionObjects();
            }

            sceneSaveModel.GroundItems = GroundPlacedItemsManager.GetItemsToSerialize();
        }

        public void RestoreFromModel(SceneSaveModel saveModel)
        {
            if (GroundPlacedItemsManager != null)
            {
                GroundPlacedItemsManager.PlaceSavedItems(saveModel.GroundItems);
            }

            GameSceneData gameSceneData = _levelManager.SelectedScene;
            if (gameSceneData.GetLevelContent(LevelContentType.Constructions) != null)
            {
                // Order here: base buildings, then constructions, then the restore-finished event,
                // and electricity links come last, once every construction exists.
                BaseBuildingsManager.RestoreFromModel(saveModel);
                ConstructionManager.RestoreAllConstructionsFromSaveModel(saveModel.ConstructionObjects);
                Controllers.MainManagers.EventBus.EventBus.Instance.Publish(Topic.ConstructionRestoreFinished, new Controllers.MainManagers.EventBus.Messages.ConstructionRestoreFinishedMessage() { });

                ElectricityManager.RestoreLinks();
            }
        }

        /// <summary>
        /// Only the construction manager gets a per-frame update from here.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            ConstructionManager.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// Each sub-manager that exists is torn down first; Destroy then removes this object and,
        /// with it, the carrier child and any components left on it.
        /// </summary>
        public void ManualDestroy()
        {
            if (GroundPlacedItemsManager != null)
            {
                GroundPlacedItemsManager.ManualDestroy();
            }

            if (ConstructionManager != null)
            {
                ConstructionManager.ManualDestroy();
            }

            if (BaseBuildingsManager != null)
            {
                BaseBuildingsManager.ManualDestroy();
            }

            Destroy(gameObject);
        }
    }
}
