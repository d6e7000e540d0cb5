/*
 * A pre-placed refinery that makes gasoline_cell items over time and puts them into a one-slot
 * result inventory. The time per cell is "hours_to_spawn_gas" from the "oil_refinery" reference
 * entry, converted to seconds. Update adds each frame's time to a timer, and once the timer
 * reaches that period, whole cells are added and the remainder is kept. The save stores the
 * inventory and a LastSpawnTime equal to now minus the timer, and loading adds the real time
 * elapsed since then, so production continues while the game is not running. Use opens the panel,
 * and Update keeps its status current.
 */
using System;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools.WorkWithFiles;
using UI.GameUi.GameInventory;
using UnityEngine;
using Models.FactoryManager;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Controllers.World
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class OilRefineryConstroller : GameObjectIndependentComponent, IBaseInteractive
    {
        private Inventory _resultInventory;
        /// <summary>
        /// Seconds needed for one cell.
        /// </summary>
        private float _secondsToSpawnGas;
        private OilRefineryPanel _panel;
        private float _progressTimer;
        /// <summary>
        /// Keeps Update idle until either Initialize or SetModel has loaded the template and the
        /// inventory.
        /// </summary>
        private bool _initialized;

        public override void Initialize(TemplateBase template)
        {
            SetTemplate();
            InitDefaultData();
            _initialized = true;
        }

        public override ComponentOfSaveModel GetModel()
        {
            OilRefinerySaveModelComponent component = new OilRefinerySaveModelComponent();
            component.ResultInventorySaveModel = _resultInventory.GetInventoryBaseSaveModel();
            // Turns the partial progress into a time: a 600-second timer saves a LastSpawnTime ten
            // minutes before now, so those seconds are counted again on load.
            component.LastSpawnTime = DateTime.Now.Subtract(TimeSpan.FromSeconds(_progressTimer));
            return component;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            SetTemplate();
            ComponentOfSaveModel component = saveModel.GetComponentByType(OilRefinerySaveModelComponent.StringName);
            OilRefinerySaveModelComponent oilRefinerySaveModelComponent = component as OilRefinerySaveModelComponent;
            if (oilRefinerySaveModelComponent != null)
            {
                _resultInventory = new Inventory(oilRefinerySaveModelComponent.ResultInventorySaveModel);
                // Sets the same allowed-names list as InitDefaultData, so loaded and new
                // refineries end up with the same restriction.
                _resultInventory.AllowedItemNames = new string[0];

                // The timer is still zero on a fresh component, so the whole elapsed time is
                // added: saved 3 hours ago with a one-hour period gives 10800 seconds, or 3 cells
                // at once.
                double secondsPassed = DateTime.Now.Subtract(oilRefinerySaveModelComponent.LastSpawnTime).TotalSeconds;
                UpdateProgress((float) secondsPassed);
            }
            else
            {
                InitDefaultData();
            }
            _initialized = true;
        }

        private void InitDefaultData()
        {
            _progressTimer = 0;
            _resultInventory = new Inventory(1);
            _resultInventory.AllowedItemNames = new string[0];
        }

        private void SetTemplate()
        {
            JSONObject template = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.PrePlacedBuildings))["oil_refinery"];
            // Hours become seconds: 2 gives 7200.
            _secondsToSpawnGas = MyJsonHelper.GetFloatField(template, "hours_to_spawn_gas") * 3600;
        }

        private void Update()
        {
            if (!_initialized)
                return;

            UpdateProgress(Time.deltaTime);

            if (_panel != null) {
                // Passes the seconds left and the fraction done; UpdateProgress keeps the timer
                // below the period, so the fraction stays under 1.
                _panel.UpdateStatus(_secondsToSpawnGas - _progressTimer, _progressTimer / _secondsToSpawnGas);
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController playerData = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel interactionPanel = playerData.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel = interactionPanel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>
            {
                {"custom_panel", "OilRefineryPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["oil_refinely_panel"]}
            }) as OilRefineryPanel;
            // The panel gets the live result inventory, so cells added later appear in it.
            _panel.SetData(_resultInventory);
            _panel.UpdateStatus(_secondsToSpawnGas - _progressTimer, _progressTimer / _secondsToSpawnGas);
            return true;
        }

        private void UpdateProgress(float seconds)
        {
            _progressTimer += seconds;
            if (_progressTimer >= _secondsToSpawnGas)
            {
                // Truncation gives the number of whole cells: with a 3600-second period and a
                // timer of 8000, 2 cells are added and 800 seconds carry over.
                int gasAmount = (int)(_progressTimer / _secondsToSpawnGas);
                _progressTimer -= gasAmount * _secondsToSpawnGas;
                // All cells from one step are added as a single item holder.
                InventoryController.Add(_resultInventory, ItemHolderFactory.GetItem("gasoline_cell", gasAmount));
            }
        }
    }
}
