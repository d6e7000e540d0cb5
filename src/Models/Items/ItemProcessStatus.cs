using System;
using Models.FactoryManager;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;

namespace Models.Items
{
    /// <summary>
    /// The state of a process that burns fuel items one after another: whether it runs, the fuel
    /// item burning and for how long, and the times and skip prices its owner sets.
    /// </summary>
    public class ItemProcessStatus
    {
        public bool OnProgress { get; set; }

        public ItemBase ItemFuel { get; set; }

        public float CurrentFuelBurnTime { get; set; }

        public float FullFuelBurnTime { get; set; }

        public float FullResourceConversionTime { get; set; }

        public int SkipPrice { get; set; }

        public int FullSkipPrice { get; set; }

        public ItemProcessStatus()
        {
            ItemFuel = ItemBase.ItemBaseNull;
        }

        public ItemProcessStatus(ConversionSaveModelComponent saveModel)
        {
            OnProgress = saveModel.OnProgress;
            ItemFuel = ItemBasePool.GetItem(saveModel.ItemFuel);
            CurrentFuelBurnTime = saveModel.CurrentFuelBurnTime;
        }

        /// <summary>
        /// The save time is taken now, so a load can count the time since.
        /// </summary>
        public ConversionSaveModelComponent GetSaveModel()
        {
            return new ConversionSaveModelComponent
            {
                OnProgress = OnProgress,
                ItemFuel = ItemFuel == ItemBase.ItemBaseNull ? string.Empty : ItemFuel.Names[0],
                CurrentFuelBurnTime = CurrentFuelBurnTime,
                SaveTime = DateTime.Now.ToString("o")
            };
        }
    }
}
