/*
 * Drives a lamp's look from a sibling ElectricConsumerComponent. It subscribes to the consumer's
 * model-view link and turns "consumer_state_changed" messages into switching the Light object on
 * or off and tinting the lamp's glow material. The material is chosen by substrings of the
 * GameObject name. The lamp starts dark and then takes the consumer's current state. The component
 * saves no data of its own, and new and loaded lamps go through the same setup.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.UiHelpScripts;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Models.Interactive.Electricity
{
    [RequireComponent(typeof(ElectricConsumerComponent))]
    public class ElectricHomeLampInteractive: GameObjectIndependentComponent, IBaseInteractive, IModelViewSubscriber
    { 
        public Light LightObject;
        
        protected Material _lightMaterial;
        protected GameManager _gameManager;
        protected ElectricConsumerComponent _electricConsumerComponent;
        protected bool _initialized;

        public override ComponentOfSaveModel GetModel()
        {
            return new ElectricHomeLampInteractiveSaveModelComponent();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            OnObjectCreated();
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
        }

        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;

            _electricConsumerComponent = GetComponent<ElectricConsumerComponent>();
            _electricConsumerComponent.ModelViewEventLink.Subscribe(this);

            MeshRenderer meshRender = GetComponentInChildren<MeshRenderer>();
            // The name checks are not exclusive; each match overwrites the previous one, so a name
            // containing both "Interior" and "RGB" ends up with the RGB material.
            if (gameObject.name.Contains("Interior"))
            {
                _lightMaterial = GameHelper.GetMaterialByName(meshRender, "LampLightInteriorMaterial"); 
            }
            if (gameObject.name.Contains("Exterior1"))
            {
                _lightMaterial = GameHelper.GetMaterialByName(meshRender, "LampLightExteriorMaterial"); 
            }
            if (gameObject.name.Contains("RGB"))
            {
                _lightMaterial = GameHelper.GetMaterialByName(meshRender, "LampLightRGBMaterial");
            }
            if (gameObject.name.Contains("Exterior2"))
            {
                _lightMaterial = GameHelper.GetMaterialByName(meshRender, "LampLightStreetMaterial"); 
            }

            // The light is forced off before the current state is applied, so a state other than
            // Working or NotWorking leaves it dark.
            if (LightObject.gameObject.activeSelf)
            {
                LightObject.gameObject.SetActive(false);
            }
            
            OnStateChange(_electricConsumerComponent.WorkState);

            _initialized = true;
        }
        
        public void OnNewMessage(string type, object body = null)
        {
            if (type == "consumer_state_changed")
            {
                OnStateChange((DeviceWorkState) body);
            }
        }
        
        /// <summary>
        /// Virtual so subclasses can add colour handling; any state other than Working and
        /// NotWorking changes nothing.
        /// </summary>
        protected virtual void OnStateChange(DeviceWorkState workState)
        {
            if (workState == DeviceWorkState.Working)
            {
                LightOn();
            }
            else if (workState ==  DeviceWorkState.NotWorking)
            {
                LightOff();
            }
        }
        
        public void LightOn()
        {
            LightObject.gameObject.SetActive(true);
            // The glow material copies the light's colour so the two match while lit.
            _lightMaterial.color = LightObject.color;
        }

        public void LightOff()
        {
            LightObject.gameObject.SetActive(false);
            // Gray marks the unlit glow.
            _lightMaterial.color = Color.gray;
        }

        /// <summary>
        /// Ignores pvc and opens the consumer panel for the level's current player, passing the
        /// consumer component rather than this lamp.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            UI.GameUi.GameInventory.PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView
                .PlayerInventoryInteractionPanel;

            panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
            {
                {"custom_panel", "ElectricConsumerPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["ecu_panel"]},
                {"consumer", _electricConsumerComponent}
            });

            return true;
        }

        public override void OnManualDestroy()
        {
            // Guarded because the consumer is only fetched in OnObjectCreated, which may not have
            // run.
            if (_electricConsumerComponent != null)
            {
                _electricConsumerComponent.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
