using Controllers.World.Base;
using Models.SaveModels;

namespace Models.FactoryManager
{
    public static class ItemHolderFactory
    {
        /// <summary>
        /// A holder of the named item; condition is the share of its condition points, 1 for new.
        /// </summary>
        public static ItemHolder GetItem(string name, int amount, float condition = 1f)
        {
            return new ItemHolder(ItemBasePool.GetItem(name), amount, condition);
        }

        public static ItemHolder GetItem(ItemHolderSaveModel saveModel)
        {
            return GetItem(saveModel.ItemName, saveModel.Amount, saveModel.Condition);
        }
    }
}
