using Models.Items;
using Models.SaveModels;

namespace Controllers.World.Base
{
    /// <summary>
    /// An amount of one item, as a slot or a world item holds it. ItemHolderNull stands for an empty
    /// slot.
    /// </summary>
    public class ItemHolder
    {
        public static readonly ItemHolder ItemHolderNull = new ItemHolder(ItemBase.ItemBaseNull, 0, 0f);

        public ItemBase Item { get; private set; }

        public int Amount { get; set; }

        /// <summary>
        /// The share of the item's condition points left, 1 for new.
        /// </summary>
        public float Condition { get; private set; }

        public ItemHolder(ItemBase item, int amount, float condition)
        {
            Item = item;
            Amount = amount;
            Condition = condition;
        }

        public ItemHolderSaveModel GetModel()
        {
            return new ItemHolderSaveModel { ItemName = Item.Names[0], Amount = Amount, Condition = Condition };
        }
    }
}
