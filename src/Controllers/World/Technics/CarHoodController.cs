/*
 * Ties a car's hood to its gas engine and to the hood panel. Initialize takes the engine from the
 * car's global model, subscribes to its state-change event and plays or stops EngineSound so the
 * sound follows IsWorking. Using the hood with a player opens the inventory interaction panel in
 * its car condition mode, with the car view as the model. OnDestroy drops the engine subscription
 * again.
 */
namespace Controllers.World.Technics
{
    using Controllers.Characters.PlayerControllers;
    using Controllers.MainManagers;
    using Models.Interactive.Interfaces;
    using UI.GameUi.GameInventory;
    using UnityEngine;
    using World.Technics.TransportCustomization;
    using ModelsManager = Controllers.MainManagers.ModelsManager;

    public class CarHoodController : MonoBehaviour, IBaseInteractive, IWorldHint
    {
        public AudioSource EngineSound;
        private SceneCarViewController _carViewController;
        private GasEngineController _engine;
        private bool _isWorking;

        public void Initialize(SceneCarViewController carViewController)
        {
            _carViewController = carViewController;
            _engine = _carViewController.GetGlobalModel().EngineController;
            // Subscribing and then calling the handler once makes the sound match an engine that
            // is already running when the view is set up, not only later changes.
            _engine.OnStateChangedAction += OnEngineWorkStateChange;
            OnEngineWorkStateChange();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // With no player there is no UI to open, so the interaction reports failure.
            if (pvc == null)
            {
                return false;
            }
            PlayerInventoryInteractionPanel _panel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>
            {
                { "custom_panel", "CarConditionPanel" },
                { "model", _carViewController },
                { "custom_view_data", ModelsManager.ModelsData.CustomPanelViews["carhood_panel"] }
            });
            return true;
        }

        public string GetHint()
        {
            return Localization.Get("vehicle-part-carhood");
        }

        private void OnEngineWorkStateChange()
        {
            _isWorking = _engine.IsWorking;
            if (_isWorking)
            {
                OnEngineStart();
            }
            else
            {
                OnEngineStop();
            }
        }

        public void OnEngineStart()
        {
            EngineSound.Play();
        }

        public void ManualUpdate()
        {
            if (_isWorking)
            {
            }
        }

        public void OnEngineStop()
        {
            EngineSound.Stop();
        }

        private void OnDestroy()
        {
            if (_engine != null)
            {
                // Removing the handler keeps the engine from calling into a destroyed component;
                // the null check covers a hood destroyed before Initialize ran.
                _engine.OnStateChangedAction -= OnEngineWorkStateChange;
            }
        }
    }
}
