/*
 * Presents a wall switch backed by a sibling ElectricSwitchComponent. A tap toggles the switch and
 * a long tap opens the switch panel. An indicator material on SwitchRenderer is recoloured
 * whenever the component publishes "switch_state_changed". The switch state is read from the
 * component, and this class puts no fields into its save model. Creation and loading run the same
 * setup, which subscribes and paints the indicator once for the current state.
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
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Models.Interactive.Electricity
{
    [RequireComponent(typeof(ElectricSwitchComponent))]
    public class ElectricSwitchInteractive: GameObjectIndependentComponent, IBaseInteractive,
                                             ILongTapInteractive, IModelViewSubscriber
    { 
        /// <summary>
        /// Renderer holding the material named SwitchPowerIndicator that shows the switch state.
        /// </summary>
        public MeshRenderer SwitchRenderer;
                    
        private GameManager _gameManager;
        
        private ElectricSwitchComponent _switchComponent;
        
        public override ComponentOfSaveModel GetModel()
        {
            return new ElectricSwitchInteractiveSaveModelComponent();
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

            _switchComponent = GetComponent<ElectricSwitchComponent>();
            // Subscribing before the first paint means every later state message updates the
            // indicator.
            _switchComponent.ModelViewEventLink.Subscribe(this);

            OnSwitchStateChange();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The indicator is repainted only when the component publishes switch_state_changed,
            // not directly here.
            _switchComponent.Switch();

            return true;
        }
        
        /// <summary>
        /// Opens the switch panel for the level's current player, with the switch component as its
        /// data.
        /// </summary>
        public void ByLongTapUse()
        {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView
                .PlayerInventoryInteractionPanel;

            panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
            {
                {"custom_panel", "ElectricSwitchPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["electric_switch_panel"]},
                {"switch_interactive", _switchComponent},
            });
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "switch_state_changed")
            {
                OnSwitchStateChange();
            }
        }

        private void OnSwitchStateChange()
        {
            // If the renderer has no such material, nothing is recoloured.
            Material material = GameHelper.GetMaterialByName(SwitchRenderer, "SwitchPowerIndicator");

            if (material != null)
            {
                // No power gives red, power and on gives green, power and off gives gray; any
                // other combination leaves the colour as it was.
                switch (_switchComponent.PowerState)
                {
                    case DevicePowerState.NoPower:
                    {
                        material.color = Color.red;

                        break;
                    }
                    case DevicePowerState.HasPower:
                        switch (_switchComponent.ActivityState)
                        {
                            case DeviceActivityState.OnState:
                            {
                                material.color = Color.green;

                                break;
                            }
                            case DeviceActivityState.OffState:
                            {
                                material.color = Color.gray;

                                break;
                            }
                        }
                        break;
                }
            }
        }

        public override void OnManualDestroy()
        {
            // Guarded because _switchComponent is only set in OnObjectCreated.
            if (_switchComponent != null)
            {
                _switchComponent.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
