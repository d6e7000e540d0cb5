/*
 * Runs a wood fireplace with a one-slot fuel inventory that accepts only wood. An
 * ItemProcessStatus holds whether the fire burns, the log in use and how long that log has burned.
 * While burning, Update adds frame time; when a log's 20 seconds run out, the next log is taken
 * from the inventory, and the fire stops when none is left. Starting and stopping toggle the
 * smoke, light and log visuals and publish "on_progress_changed" on the model-view link. On load,
 * the seconds since the save are replayed in one-second steps.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Models.Interactive
{
    public class FireplaceInteractive : GameObjectIndependentComponent, IBaseInteractive, IInventoryThing, IStartable
    {
        /// <summary>
        /// The fuel inventory has a single slot; SetInventoryList also trims loaded inventories to
        /// this size.
        /// </summary>
        private const int FUEL_INV_SLOTS_AMOUNT = 1;

        public ModelViewEventLink ModelViewEventLink { get; private set; }

        public ParticleSystem SmokeParticles;
        public GameObject WoodlogsGameObject, LightGameObject;

        public Inventory FuelInventory;

        private GameManager _gameManager;

        private bool _initialized;

        /// <summary>
        /// Shared with the panel through GetWorkStatus and returned as the save component by
        /// GetModel.
        /// </summary>
        private ItemProcessStatus _processStatus;

        # region ComponentAbstractClasses

        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel conversionSaveComponent =
                saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);

            if (conversionSaveComponent != null)
            {
                ConversionSaveModelComponent temp =
                    (ConversionSaveModelComponent) conversionSaveComponent;

                // The status is rebuilt from saved state; InitMainData then restores the visuals
                // before the offline time is replayed.
                _processStatus = new ItemProcessStatus(temp);

                InitMainData();

                // SaveTime is parsed from a string and compared with local DateTime.Now in
                // AddWorkTimeDelta.
                AddWorkTimeDelta(DateTime.Parse(temp.SaveTime));
            }
        }

        public override void Initialize(TemplateBase item)
        {
            FuelInventory = new Inventory(FUEL_INV_SLOTS_AMOUNT);
            _processStatus = new ItemProcessStatus();

            InitMainData();
        }

        private void InitMainData()
        {
            _gameManager = GameManager.Instance;

            // Created before the progress check because StopAction publishes on it.
            ModelViewEventLink = new ModelViewEventLink();

            // These timings are set on every setup, so they replace any values loaded with the
            // status.
            _processStatus.FullFuelBurnTime = 20f;
            _processStatus.FullResourceConversionTime = 30f;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;
            FuelInventory.AllowedItemNames = new[] { "wood" };
            
            // A loaded fire that is running and has a log shows its visuals; a status not in
            // progress goes through StopAction, which hides the visuals and publishes the stopped
            // state.
            if (_processStatus.OnProgress)
            {
                if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
                {
                    ActivateBurnEffect();
                }
            }
            else StopAction();
            
            _initialized = true;
        }

        #endregion ComponentAbstractClasses

        #region InventoryThingInterface

        public List<Inventory> GetInventoryList()
        {
            List<Inventory> inventories = new List<Inventory>();
            inventories.Add(FuelInventory);
            return inventories;
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            // Only the first inventory is used, reshaped to one slot; a null list keeps the
            // current inventory.
            if (inventoryList != null) 
                FuelInventory = InventoryController.OptimizeInventory(inventoryList[0], FUEL_INV_SLOTS_AMOUNT);
        }

        #endregion InventoryThingInterface

        /// <summary>
        /// Driven by Unity's per-frame Update; _initialized keeps frames before Initialize or
        /// SetModel from touching the unset status.
        /// </summary>
        private void Update()
        {
            if (!_initialized) return;

            if (_processStatus.OnProgress)
            {
                UpdateWorkingTime(Time.deltaTime);
            }
        }

        private void UpdateWorkingTime(float deltaTime)
        {
            _processStatus.CurrentFuelBurnTime += deltaTime;
            
            // Overshoot is dropped: 19.9 seconds burned plus a 0.2 second frame reaches 20.1,
            // which resets to 0 so the next log starts from zero.
            if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime)
            {
                _processStatus.CurrentFuelBurnTime = 0f;
                // Cleared first because GetSomeFuel returns early while a log is set.
                _processStatus.ItemFuel = ItemBase.ItemBaseNull;
                
                GetSomeFuel();

                if (_processStatus.ItemFuel == ItemBase.ItemBaseNull) StopAction();
            }
        }
        
        private void GetSomeFuel()
        {
            // A log already burning is never replaced.
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull) return;

            bool tookResource = InventoryController.RemoveAmountResourceByName(FuelInventory, "wood");
            if (tookResource)
            {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0f;
            }
        }
        
        private void ActivateBurnEffect()
        {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            WoodlogsGameObject.SetActive(true);
        }
        
        private void AddWorkTimeDelta(DateTime saveTime)
        {
            if (!_processStatus.OnProgress) return;
            
            var timeFromExitPc = (float) (DateTime.Now.Subtract(saveTime)).TotalSeconds;
            // The bound compares i with fractional seconds, so a partial second counts as a whole
            // step: 45.3 seconds gives 46 steps. The loop ends early once the fire stops.
            for (int i = 0; _processStatus.OnProgress && i < timeFromExitPc; i++)
            {
                UpdateWorkingTime(1f);
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView
                .PlayerInventoryInteractionPanel;

            FireplacePanel panelF = 
                panel.ShowWithParams(new Dictionary<string, object>()
                {
                    {"custom_panel", "FireplacePanel"},
                    {"startable_object", this},
                    {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["fireplace_panel"]}
                }) as FireplacePanel;
            
            // Shows the fuel inventory in the panel with no second inventory.
            panelF.SetInventories(FuelInventory, null);

            return true;
        }
        
        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink()
        {
            return ModelViewEventLink;
        }

        /// <summary>
        /// Does nothing if already burning; with no wood in the inventory the fire stays off and
        /// nothing is published.
        /// </summary>
        public void StartAction()
        {
            if (_processStatus.OnProgress) return;
            
            GetSomeFuel(); 
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                _processStatus.OnProgress = true;
                ActivateBurnEffect();

                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        public void StopAction()
        {
            _processStatus.OnProgress = false;
            
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            WoodlogsGameObject.SetActive(false); 
            
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }
        
        public void SkipIteration()
        {
        }
    }
}
