/*
 * Craft entry for one item that copies the level and skill-point requirements and the default
 * unlock state from the item's craft properties. The amount starts at 1, and unlocking only goes
 * one way.
 */
using Models;
using Models.Items;
using UI.GameUi.Craft.Base;

namespace Controllers.Characters.PlayerControllers
{
    public class CraftableItem
    {
        public CraftableItem(ItemBase item)
        {
            Item = item;
            Amount = 1;
            LevelToUnlock = item.CraftProperties.PlayerLevelRequirement;
            SkillPointsToUnlock = item.CraftProperties.SkillPointsToUnlock;
            Unlocked = item.CraftProperties.UnlockedByDefault;
        }

        public ItemBase Item { get; private set; }
        public int Amount { get; private set; }
        public int LevelToUnlock { get; private set; }
        public int SkillPointsToUnlock { get; private set; }
        public bool Unlocked { get; private set; }

        /// <summary>
        /// No range check is made; any value is stored.
        /// </summary>
        public void SetAmount(int amount)
        {
            Amount = amount;
        }

        public void Unlock()
        {
            Unlocked = true;
        }

        /// <summary>
        /// Read live from the item rather than copied at construction.
        /// </summary>
        public string GetItemCraftCategory()
        {
            return Item.CraftProperties.CraftCategory;
        }
    }
}
