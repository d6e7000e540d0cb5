using System.Collections.Generic;
using Controllers.MainManagers.ModelsManager;
using Models.Items;

namespace Models.FactoryManager
{
    /// <summary>
    /// The item templates by each of their names; one shared template a name.
    /// </summary>
    public static class ItemBasePool
    {
        private static readonly Dictionary<string, ItemBase> _items = new Dictionary<string, ItemBase>();
        private static List<ItemBase> _indexedList;

        /// <summary>
        /// The template with the given name, or ItemBase.ItemBaseNull when there is none.
        /// </summary>
        public static ItemBase GetItem(string name)
        {
            if (_indexedList != ModelsData.AllItemsList)
            {
                _indexedList = ModelsData.AllItemsList;
                _items.Clear();
                foreach (var item in _indexedList)
                {
                    foreach (var itemName in item.Names)
                    {
                        _items[itemName] = item;
                    }
                }
            }

            ItemBase found;
            return name != null && _items.TryGetValue(name, out found) ? found : ItemBase.ItemBaseNull;
        }
    }
}
