/*
 * Loads the building templates from the base_buildings data file, then recreates saved buildings
 * under one root object and writes them back out. Each standing building is keyed by its game
 * object and mapped to its template. Saving therefore reads the object's current position and
 * rotation together with the template's first name. Initialize must run before RestoreFromModel,
 * which needs both the templates and the root.
 */
using System.Collections.Generic;
using Models.BaseBuildingModels;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World.BaseBuildings
{
    /// <summary>
    /// The player's base buildings of the level: their templates from data, and the buildings
    /// standing, saved and restored by template name, position and rotation.
    /// </summary>
    public class BaseBuildingsManager : MonoBehaviour
    {
        private readonly List<BaseBuildingTemplate> _templates = new List<BaseBuildingTemplate>();
        private readonly Dictionary<GameObject, BaseBuildingTemplate> _buildings = new Dictionary<GameObject, BaseBuildingTemplate>();
        private GameObject _buildingsRoot;

        public void Initialize()
        {
            foreach (var template in new JSONObject(Resources.Load<TextAsset>("Data/base_buildings").text).list)
            {
                _templates.Add(new BaseBuildingTemplate(template));
            }

            _buildingsRoot = AssetResourcesManager.CreateEmptyGameObject("BaseBuildingsRoot", null);
        }

        public List<GroundItemSaveModel> GetItemsToSerialize()
        {
            var saveModels = new List<GroundItemSaveModel>();
            foreach (var building in _buildings)
            {
                // The first name is the one stored; the restore lookup accepts any of the
                // template's names, so this name always finds its template again.
                saveModels.Add(new GroundItemSaveModel
                {
                    TemplateName = building.Value.Names[0],
                    Position = building.Key.transform.position,
                    Rotation = building.Key.transform.eulerAngles
                });
            }

            return saveModels;
        }

        public void RestoreFromModel(SceneSaveModel saveModel)
        {
            // A save without a building list restores nothing and leaves the map empty.
            if (saveModel.BaseBuildingItems == null)
            {
                return;
            }

            foreach (var item in saveModel.BaseBuildingItems)
            {
                // A saved name that no template lists is skipped without any message, and that
                // building is lost from the next save.
                var template = _templates.Find(buildingTemplate => buildingTemplate.Names.Contains(item.TemplateName));
                if (template != null)
                {
                    var building = AssetResourcesManager.InstantiateFromReference(template.BuildingPrefab, _buildingsRoot, false);
                    building.transform.position = item.Position;
                    building.transform.eulerAngles = item.Rotation;
                    _buildings.Add(building, template);
                }
            }
        }

        public void ManualDestroy()
        {
            // Destroying the root removes every building under it. Clearing the map first means no
            // destroyed object is left as a key that a later save would read.
            _buildings.Clear();
            Destroy(_buildingsRoot);
        }
    }
}
