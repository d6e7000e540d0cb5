/*
 * Tracks a craft's progress. ManualUpdate adds scaled time, and progress and the skip price are
 * read against the batch's total time. The state goes to and from a save model, which keeps the
 * item by its first name.
 */
using Controllers.Characters.PlayerControllers;
using Models.FactoryManager;
using Models.Items;
using Models.SaveModels.Player;
using UnityEngine;

namespace Models.CraftModels
{
    /// <summary>
    /// A craft in progress: the item's craft time for each item made, sped up by SpeedCoeff.
    /// Skipping the rest costs one game money a started minute.
    /// </summary>
    public class CurrentCraft
    {
        private const float SkipSecondsPerMoney = 60f;

        private float _elapsedTime;

        public ItemBase Item { get; private set; }
        public int ItemAmount { get; private set; }
        public float SpeedCoeff { get; set; }

        public CurrentCraft(CraftableItem craftableItem, float speedCoeff)
        {
            Item = craftableItem.Item;
            ItemAmount = craftableItem.Amount;
            SpeedCoeff = speedCoeff;
        }

        public CurrentCraft(CurrentCraftSaveModel saveModel)
        {
            Item = ItemBasePool.GetItem(saveModel.ItemName);
            ItemAmount = saveModel.ItemAmount;
            SpeedCoeff = saveModel.SpeedCoeff;
            _elapsedTime = saveModel.ElapsedTime;
        }

        /// <summary>
        /// Total seconds for the batch: CraftTime 30 and ItemAmount 4 give 120.
        /// </summary>
        private float TotalTime
        {
            get { return Item.CraftProperties.CraftTime * ItemAmount; }
        }

        public void ManualUpdate(float deltaTime)
        {
            // With SpeedCoeff 2, each real second counts as two.
            _elapsedTime += deltaTime * SpeedCoeff;
        }

        public float GetTotalProgress()
        {
            // A zero total counts as done. Progress isn't clamped, so it can pass 1 when updates
            // overshoot.
            return TotalTime <= 0f ? 1f : _elapsedTime / TotalTime;
        }

        public int GetSkipPrice()
        {
            // The time left is rounded up to whole minutes: 61 seconds left cost 2, and nothing
            // left costs 0.
            return Mathf.CeilToInt(Mathf.Max(0f, TotalTime - _elapsedTime) / SkipSecondsPerMoney);
        }

        public void SkipTimeFull()
        {
            _elapsedTime = TotalTime;
        }

        public CurrentCraftSaveModel GetSaveModel()
        {
            return new CurrentCraftSaveModel { ItemName = Item.Names[0], ItemAmount = ItemAmount, ElapsedTime = _elapsedTime, SpeedCoeff = SpeedCoeff };
        }
    }
}
