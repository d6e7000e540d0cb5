/*
 * Extends the lamp with a chosen colour that is saved and restored. While the consumer works,
 * SetColor tweens the light and the glow material to a new colour over four seconds. A state
 * change applies the stored colour when on and gray when off. When no colour has been chosen yet,
 * the first entry of Colors becomes the stored colour.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using DG.Tweening;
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
    public class ElectricHomeRgbLampInteractive: ElectricHomeLampInteractive, IBaseInteractive
    {
        /// <summary>
        /// Palette; only its first entry is read here, as the default colour.
        /// </summary>
        public List<Color> Colors;
        /// <summary>
        /// Colour applied when the lamp turns on; it is kept even while unpowered so it can be
        /// shown later.
        /// </summary>
        private Color _lastColor;
        
        public override ComponentOfSaveModel GetModel()
        {
            RgbLampSaveModelComponent componentModel =
                new RgbLampSaveModelComponent();

            componentModel.LampColor = _lastColor;

            return componentModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel componentModel =
                saveModel.GetComponentByType(RgbLampSaveModelComponent.StringName);

            if (componentModel != null)
            {
                RgbLampSaveModelComponent lampModel =
                    (RgbLampSaveModelComponent) componentModel;

                // base.Initialize runs the base class setup (subscription, material by name, and
                // the current state through the overridden OnStateChange) before this class's own
                // OnObjectCreated.
                base.Initialize(FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName));

                // Here _lastColor still has its default value, so OnObjectCreated takes the Colors
                // branch; the saved colour is assigned on the next line and shown at the next
                // switch to Working.
                OnObjectCreated();

                _lastColor = lampModel.LampColor;
            }
        }

        public override void Initialize(TemplateBase template)
        {
            base.Initialize(template);
            
            OnObjectCreated();
            
            _initialized = true;
        }

        /// <summary>
        /// Declared with new and listed again with IBaseInteractive, so calls through that
        /// interface reach this version, which opens the RGB panel with both the consumer and this
        /// lamp.
        /// </summary>
        public new bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            UI.GameUi.GameInventory.PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView
                .PlayerInventoryInteractionPanel;

            panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
            {
                {"custom_panel", "RgbLampConsumerPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["rgb_lamp_consumer_panel"]},
                {"consumer", _electricConsumerComponent},
                {"rgbLamp", this}
            });

            return true;
        }

        /// <summary>
        /// Only tweens while the consumer is Working; otherwise the colour is just stored and
        /// applied by OnStateChange when the state becomes Working.
        /// </summary>
        public void SetColor(Color newColor)
        {
            if (_electricConsumerComponent != null
                && _electricConsumerComponent.WorkState == DeviceWorkState.Working)
            {
                // DOTween's DOColor animates from the current colour to newColor over 4 seconds.
                LightObject.DOColor(newColor, 4f);
                _lightMaterial.DOColor(newColor, 4f);
            }

            _lastColor = newColor;
        }
        
        private void OnObjectCreated()
        {
            MeshRenderer meshRender = GetComponentInChildren<MeshRenderer>();
            if (meshRender != null) _lightMaterial = GameHelper.GetMaterialByName(meshRender, "LampLightRGBMaterial"); 

            // Zero alpha, so the comparison below matches default(Color), the value of a colour
            // that was never set.
            const float GRAY_COLOR_ARGB = 0f;

            // A stored colour that is neither gray nor the default is reapplied; otherwise light
            // and material are set gray and Colors[0] becomes the stored colour.
            if (_lastColor != Color.gray && _lastColor != new Color(0f, 0f, 0f, GRAY_COLOR_ARGB))
            {
                SetColor(_lastColor);
            }
            else if (Colors != null && Colors.Count > 0)
            {
                LightObject.color = _lightMaterial.color = _lastColor = Color.gray;
                _lastColor = Colors[0];
            }
        }

        protected override void OnStateChange(DeviceWorkState workState)
        {
            if (workState == DeviceWorkState.Working)
            {
                // LightOn first copies the light's colour to the material; both are then set to
                // the stored colour.
                LightOn();
                
                Color color = _lastColor;
                _lightMaterial.color = color;
                LightObject.color = color;
            }
            else if (workState ==  DeviceWorkState.NotWorking)
            {
                LightOff();
                
                Color color = Color.gray;
                _lightMaterial.color = color;
                LightObject.color = color;
            }
        }
    }
}
