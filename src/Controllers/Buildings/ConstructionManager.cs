using System.Collections.Generic;
using Controllers.World;
using Models.FactoryManager;
using Models.Interactive;
using Models.Items;
using Models.MapConstructions;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.Buildings
{
    /// <summary>
    /// Places the player's construction pieces, on the ground from a positioned template or on the
    /// placer of a placed piece, keeps them, and saves and restores them as trees of the pieces
    /// that stand on each other.
    /// </summary>
    public class ConstructionManager : MonoBehaviour
    {
        /// <summary>
        /// The piece type that stands on the ground; every other piece needs a placer.
        /// </summary>
        public const string GroundConstructionType = "foundation";

        /// <summary>
        /// The layer of the placers' colliders, which the player aims at with a piece in hand.
        /// </summary>
        public const int PlacersLayer = 8;

        private PlayerConstructionsManager _playerConstructionsManager;
        private GameObject _constructionsRoot;
        private readonly List<ConstructionObject> _constructionObjects = new List<ConstructionObject>();

        public void Initialize(PlayerConstructionsManager playerConstructionsManager)
        {
            _playerConstructionsManager = playerConstructionsManager;
            _constructionsRoot = AssetResourcesManager.CreateEmptyGameObject("ConstructionsRoot", null);
        }

        public ConstructionObject PlaceConstructionObjectFromTemplate(GameObject template, ItemBase item)
        {
            var constructionObject = SpawnConstructionObject(item, template.transform.position, template.transform.rotation);
            constructionObject.Initialize(item);
            return constructionObject;
        }

        public ConstructionObject PlaceConstructionObjectOnSelectedPlacer(ConstructionPartPlacer placer, ItemBase item, float yRotation)
        {
            var constructionObject = SpawnConstructionObject(item, placer.transform.position, Quaternion.Euler(0f, yRotation, 0f));
            SetOnPlacer(constructionObject, placer);
            constructionObject.Initialize(item);
            return constructionObject;
        }

        public List<ConstructionObjectSaveModel> GetSerializedConstructionObjects()
        {
            var saveModels = new List<ConstructionObjectSaveModel>();
            foreach (var constructionObject in _constructionObjects)
            {
                if (constructionObject.ParentPlacer == null)
                {
                    saveModels.Add((ConstructionObjectSaveModel)constructionObject.GetModel());
                }
            }

            return saveModels;
        }

        public void RestoreAllConstructionsFromSaveModel(List<ConstructionObjectSaveModel> saveModels)
        {
            if (saveModels == null)
            {
                return;
            }

            foreach (var saveModel in saveModels)
            {
                RestoreConstructionObject(saveModel, null);
            }
        }

        /// <summary>
        /// Ticks the components of the pieces and of the furniture and devices on them.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            for (int i = 0, count = _constructionObjects.Count; i < count; i++)
            {
                var constructionObject = _constructionObjects[i];
                constructionObject.ManualUpdate(deltaTime);
                foreach (var placer in constructionObject.CustomPartsPlacers)
                {
                    if (placer.PlacedObject != null)
                    {
                        placer.PlacedObject.ManualUpdate(deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// The level is going: the pieces' components are told, and the pieces go with their root.
        /// </summary>
        public void ManualDestroy()
        {
            foreach (GameObjectMainComponent constructionObject in _constructionObjects)
            {
                constructionObject.ManualDestroy();
            }

            _constructionObjects.Clear();
            Destroy(_constructionsRoot);
        }

        /// <summary>
        /// A piece whose template is gone is skipped with the pieces on it.
        /// </summary>
        private void RestoreConstructionObject(ConstructionObjectSaveModel saveModel, ConstructionObject parent)
        {
            var item = ItemBasePool.GetItem(saveModel.TemplateName);
            if (item == ItemBase.ItemBaseNull)
            {
                return;
            }

            var constructionObject = SpawnConstructionObject(item, saveModel.Position, Quaternion.Euler(saveModel.Rotation));
            if (parent != null && saveModel.PlacerIndex >= 0 && saveModel.PlacerIndex < parent.PartPlacers.Count)
            {
                SetOnPlacer(constructionObject, parent.PartPlacers[saveModel.PlacerIndex]);
            }

            constructionObject.SetModel(saveModel);
            foreach (var customObject in saveModel.CustomObjects)
            {
                constructionObject.RestoreCustomObject(customObject);
            }

            foreach (var child in saveModel.Children)
            {
                RestoreConstructionObject(child, constructionObject);
            }
        }

        private ConstructionObject SpawnConstructionObject(ItemBase item, Vector3 position, Quaternion rotation)
        {
            var constructionObject = AssetResourcesManager.InstantiateFromReference(item.PrefabsProperties.Prefab, _constructionsRoot, false)
                .GetComponent<ConstructionObject>();
            constructionObject.transform.position = position;
            constructionObject.transform.rotation = rotation;
            constructionObject.OnConstructionDestroy += () => _constructionObjects.Remove(constructionObject);
            _constructionObjects.Add(constructionObject);
            return constructionObject;
        }

        private static void SetOnPlacer(ConstructionObject constructionObject, ConstructionPartPlacer placer)
        {
            constructionObject.ParentPlacer = placer;
            placer.SetPlacedObject(constructionObject);
        }
    }
}
