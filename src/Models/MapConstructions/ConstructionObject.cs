using System;
using System.Collections.Generic;
using Controllers;
using Models.FactoryManager;
using Models.Interactive;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.MapConstructions
{
    /// <summary>
    /// A placed construction piece (foundation, wall, ceiling, roof …): the owner of its components,
    /// with the placers where further pieces go and the custom placers for furniture and devices.
    /// </summary>
    public class ConstructionObject : GameObjectMainComponent
    {
        public List<ConstructionPartPlacer> PartPlacers = new List<ConstructionPartPlacer>();
        public List<ConstructionCustomPartPlacer> CustomPartsPlacers = new List<ConstructionCustomPartPlacer>();

        public ItemBase BaseItem { get; private set; }

        /// <summary>
        /// The placer of another piece that this one stands on; null for a piece on the ground.
        /// </summary>
        public ConstructionPartPlacer ParentPlacer { get; set; }

        public event Action OnConstructionDestroy;

        private void Awake()
        {
            foreach (var placer in PartPlacers)
            {
                placer.MainObject = this;
            }

            foreach (var placer in CustomPartsPlacers)
            {
                placer.MainObject = this;
            }
        }

        /// <summary>
        /// The piece standing on the first taken placer of the given type, or null.
        /// </summary>
        public ConstructionObject GetObjectInPlacerType(string placerType)
        {
            var placer = PartPlacers.Find(partPlacer => partPlacer.PlacedObject != null && partPlacer.CanPlaceHere(placerType));
            return placer == null ? null : placer.PlacedObject;
        }

        public ConstructionCustomObject PlaceCustomObject(ItemBase item, ConstructionCustomPartPlacer placer)
        {
            var customObject = SpawnCustomObject(item, placer);
            customObject.Initialize(item);
            return customObject;
        }

        public void RestoreCustomObject(ConstructionObjectSaveModel saveModel)
        {
            var item = ItemBasePool.GetItem(saveModel.TemplateName);
            if (item != ItemBase.ItemBaseNull && saveModel.PlacerIndex >= 0 && saveModel.PlacerIndex < CustomPartsPlacers.Count)
            {
                SpawnCustomObject(item, CustomPartsPlacers[saveModel.PlacerIndex]).SetModel(saveModel);
            }
        }

        /// <summary>
        /// Takes the piece away: its custom objects go with it, its placer is free again, and the
        /// pieces on it stay where they are as pieces of their own.
        /// </summary>
        public new void ManualDestroy()
        {
            base.ManualDestroy();
            foreach (var placer in CustomPartsPlacers)
            {
                if (placer.PlacedObject != null)
                {
                    placer.PlacedObject.ManualDestroy();
                }
            }

            foreach (var placer in PartPlacers)
            {
                if (placer.PlacedObject != null)
                {
                    placer.PlacedObject.ParentPlacer = null;
                }
            }

            if (ParentPlacer != null)
            {
                ParentPlacer.SetPlacedObject(null);
            }

            // Listeners hear of it once the piece is off its placer, so a chain of pieces they
            // walk again (a lift's shaft) no longer has it.
            if (OnConstructionDestroy != null)
            {
                OnConstructionDestroy();
            }

            Destroy(gameObject);
        }

        protected override void OnInitialize(TemplateBase template)
        {
            BaseItem = (ItemBase)template;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            BaseItem = ItemBasePool.GetItem(saveModel.TemplateName);
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            var saveModel = new ConstructionObjectSaveModel
            {
                TemplateName = BaseItem.Names[0],
                Position = transform.position,
                Rotation = transform.eulerAngles,
                PlacerIndex = ParentPlacer == null ? -1 : ParentPlacer.MainObject.PartPlacers.IndexOf(ParentPlacer)
            };
            foreach (var placer in PartPlacers)
            {
                if (placer.PlacedObject != null)
                {
                    saveModel.Children.Add((ConstructionObjectSaveModel)placer.PlacedObject.GetModel());
                }
            }

            foreach (var placer in CustomPartsPlacers)
            {
                if (placer.PlacedObject != null)
                {
                    saveModel.CustomObjects.Add((ConstructionObjectSaveModel)placer.PlacedObject.GetModel());
                }
            }

            return saveModel;
        }

        private ConstructionCustomObject SpawnCustomObject(ItemBase item, ConstructionCustomPartPlacer placer)
        {
            var customObject = AssetResourcesManager.InstantiateFromReference(item.PrefabsProperties.Prefab, gameObject, false)
                .GetComponent<ConstructionCustomObject>();
            customObject.transform.position = placer.transform.position;
            customObject.transform.rotation = placer.transform.rotation;
            customObject.Parent = this;
            customObject.ParentPlacer = placer;
            placer.SetPlacedObject(customObject);
            return customObject;
        }
    }
}
