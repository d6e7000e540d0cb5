using System.Collections.Generic;
using Controllers.InventoryData;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// The owner of an object's independent components: it initialises them from a template or a
    /// save model, collects their models into one save model, ticks them and destroys them.
    /// </summary>
    public class GameObjectMainComponent : MonoBehaviour
    {
        protected List<GameObjectIndependentComponent> _independentComponents;

        /// <summary>
        /// A fresh state: the owner's hook runs first, then each component gets the template.
        /// </summary>
        public void Initialize(TemplateBase template)
        {
            CollectIndependentComponents();
            OnInitialize(template);
            foreach (var component in _independentComponents)
            {
                component.Initialize(template);
            }
        }

        /// <summary>
        /// A saved state: the owner takes its own part first, then each component finds its model
        /// in the same save model. A component holding inventories gets them back before its model,
        /// which may already use them.
        /// </summary>
        public void SetModel(BaseComponentsSaveModel saveModel)
        {
            CollectIndependentComponents();
            SetBaseSaveModel(saveModel);
            foreach (var component in _independentComponents)
            {
                var inventoryThing = component as IInventoryThing;
                if (inventoryThing != null && saveModel.Inventories.Count > 0)
                {
                    inventoryThing.SetInventoryList(saveModel.Inventories.ConvertAll(inventory => new Inventory(inventory)));
                }

                component.SetModel(saveModel);
            }
        }

        /// <summary>
        /// The owner's save model with the model of every component that has state to save.
        /// </summary>
        public BaseComponentsSaveModel GetModel()
        {
            var saveModel = GetBaseSaveModel();
            foreach (var component in _independentComponents)
            {
                var componentModel = component.GetModel();
                if (componentModel != null)
                {
                    saveModel.Components.Add(componentModel);
                }

                // An object has one component with inventories at most.
                var inventoryThing = component as IInventoryThing;
                if (inventoryThing != null)
                {
                    foreach (var inventory in inventoryThing.GetInventoryList())
                    {
                        saveModel.Inventories.Add(inventory.GetInventoryBaseSaveModel());
                    }
                }
            }

            return saveModel;
        }

        public void ManualUpdate(float deltaTime)
        {
            for (int i = 0, count = _independentComponents.Count; i < count; i++)
            {
                _independentComponents[i].ManualUpdate(deltaTime);
            }
        }

        /// <summary>
        /// The components are told they are going; the object itself stays, as it belongs to the
        /// scene.
        /// </summary>
        public void ManualDestroy()
        {
            if (_independentComponents != null)
            {
                foreach (var component in _independentComponents)
                {
                    component.OnManualDestroy();
                }
            }
        }

        protected virtual void OnInitialize(TemplateBase template)
        {
        }

        protected virtual void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
        }

        protected virtual BaseComponentsSaveModel GetBaseSaveModel()
        {
            return new BaseComponentsSaveModel();
        }

        private void CollectIndependentComponents()
        {
            _independentComponents = new List<GameObjectIndependentComponent>(GetComponents<GameObjectIndependentComponent>());
        }
    }
}
