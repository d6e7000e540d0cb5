/*
 * Keeps the learned blueprint names, which are replaced whole from a save or added one at a time,
 * skipping names already there.
 */
using System.Collections.Generic;

namespace Models.CharacterModelData
{
    /// <summary>
    /// The blueprints the player has learned, by the items' first names.
    /// </summary>
    public class CharacterBlueprintsData
    {
        public List<string> UnlockedItems { get; private set; }

        public CharacterBlueprintsData()
        {
            UnlockedItems = new List<string>();
        }

        public void SetLearnedBlueprints(List<string> itemNames)
        {
            // Copies the list, so later changes the caller makes to its own list don't reach
            // UnlockedItems.
            UnlockedItems = new List<string>(itemNames);
        }

        public void AddLearnedBlueprint(string itemName)
        {
            if (UnlockedItems.Contains(itemName) == false)
            {
                UnlockedItems.Add(itemName);
            }
        }
    }
}
