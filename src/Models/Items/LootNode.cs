using System.Collections.Generic;
using Models.FactoryManager;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Items
{
    /// <summary>
    /// One roll of a loot table: with its chance (0 to 1) it gives each of its items, an amount
    /// from the item's min to max, both included.
    /// </summary>
    public class LootNode
    {
        private readonly float _chance;
        private readonly JSONObject _items;

        public LootNode(JSONObject json)
        {
            _chance = json.GetFloatField("chance");
            _items = json["items"];
        }

        public Dictionary<ItemBase, int> Roll()
        {
            var loot = new Dictionary<ItemBase, int>();
            if (Random.value > _chance)
            {
                return loot;
            }

            for (int index = 0; index < _items.keys.Count; index++)
            {
                var amounts = _items.list[index];
                int amount = Random.Range((int)amounts.list[0].n, (int)amounts.list[1].n + 1);
                if (amount > 0)
                {
                    loot[ItemBasePool.GetItem(_items.keys[index])] = amount;
                }
            }

            return loot;
        }
    }
}
