/*
 * Handles one location. It identifies itself by LocationId in save data, initializes its zone
 * trigger for both new and restored setups, and tracks whether it is activated. Activate and
 * Deactivate flip that flag, forward the call to every independent component on the object, and
 * publish a ZoneStateUpdate event. The event carries the on or off state together with a
 * LocationModifier, an immutable pair of the location's modifier type and addition mode.
 */
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Models;
using Models.Interactive;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;

namespace Controllers.World.Locations
{
    public struct LocationModifier
    {
        public readonly LocationModifierType ModifierType;
        public readonly bool AdditionMode;
        
        public LocationModifier(LocationModifierType modifierType, bool additionMode)
        {
            ModifierType = modifierType;
            AdditionMode = additionMode;
        }
    }
    
    public class LocationMainComponent: GameObjectMainComponent
    {
        public string LocationId;
        public ZoneTrigger Trigger;
        [Space]
        public LocationModifierType ModifierType;
        public bool AdditionMode;

        public bool IsActivated { get; private set; }

        /// <summary>
        /// Position of the trigger's transform, not of this object.
        /// </summary>
        public Vector3 LocationPosition => Trigger.CachedTransform.position;
        
        protected override void OnInitialize(TemplateBase template)
        {
            InitializeLocationComponents();
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            InitializeLocationComponents();
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            var saveModel = new BaseComponentsSaveModel();
            // Only LocationId is saved here; LocationsManager matches save models back to
            // locations by this TemplateName.
            saveModel.TemplateName = LocationId;
            return saveModel;
        }

        public void Activate()
        {
            IsActivated = true;
            // Every independent component must be a LocationIndependentComponent, otherwise this
            // cast throws InvalidCastException.
            foreach (var component in _independentComponents)
            {
                ((LocationIndependentComponent) component).Activate();
            }
            EventBus.Instance.Publish(Topic.ZoneStateUpdate,
                new ZoneStateUpdateMessage(true, new LocationModifier(ModifierType, AdditionMode)));
        }

        public void Deactivate()
        {
            IsActivated = false;
            foreach (var component in _independentComponents)
            {
                ((LocationIndependentComponent) component).Deactivate();
            }
            EventBus.Instance.Publish(Topic.ZoneStateUpdate,
                new ZoneStateUpdateMessage(false, new LocationModifier(ModifierType, AdditionMode)));
        }
        
        private void InitializeLocationComponents()
        {
            // New and restored locations both start deactivated.
            Trigger.Initialize(this);
            IsActivated = false;
        }
    }
}
