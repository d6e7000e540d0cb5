/*
 * Holds a loot container's table: the slot cap and the nodes that LootNode.Roll turns into items.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    /// <summary>
    /// What a loot container holds: each node is rolled on its own.
    /// </summary>
    public class LootItemsProperties
    {
        public bool Initialized { get; private set; }
        public int MaxSlotAmount { get; private set; }
        public List<LootNode> Nodes { get; private set; }

        public LootItemsProperties(JSONObject json)
        {
            // The list is made before the null check, so a container without loot data still has
            // an empty list.
            Nodes = new List<LootNode>();
            if (json == null)
            {
                return;
            }

            Initialized = true;
            MaxSlotAmount = json.GetIntField("max_slot_amount");
            // A present loot group must contain a "nodes" list; each of its entries becomes one
            // LootNode.
            foreach (var node in json["nodes"].list)
            {
                Nodes.Add(new LootNode(node));
            }
        }
    }
}
