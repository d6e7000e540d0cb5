/*
 * Base for behaviours that sit on a location object beside its LocationMainComponent. Both sealed
 * entry points fetch the main component and run OnInitialize; Initialize then calls
 * SetDefaultState for a new game, and SetModel calls RestoreState with the save model. Activate
 * and Deactivate forward to OnActivate and OnDeactivate, which subclasses override.
 */
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;
using Models;
using UnityEngine;

namespace Controllers.World.Locations
{
    [RequireComponent(typeof(LocationMainComponent))]
    public abstract class LocationIndependentComponent: GameObjectIndependentComponent
    {
        protected LocationMainComponent _mainComponent;
        
        public sealed override void Initialize(TemplateBase template)
        {
            _mainComponent = GetComponent<LocationMainComponent>();
            OnInitialize();
            SetDefaultState();
        }

        public sealed override void SetModel(BaseComponentsSaveModel saveModel)
        {
            _mainComponent = GetComponent<LocationMainComponent>();
            OnInitialize();
            RestoreState(saveModel);
        }
        
        public void Activate()
        {
            OnActivate();
        }

        public void Deactivate()
        {
            OnDeactivate();
        }

        protected virtual void OnInitialize() {}

        protected virtual void SetDefaultState() { }

        protected virtual void RestoreState(BaseComponentsSaveModel saveModel) { }

        protected virtual void OnActivate() { }

        protected virtual void OnDeactivate(){}
    }
}
