/*
 * Holds how an item is crafted: by hand or at a workbench, what unlocks it, where it sorts within
 * its category, which resources one item takes and how long it takes. Null data gives a group with
 * Initialized false, every flag false, every number zero and an empty recipe.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class CraftProperties
    {
        public bool Initialized { get; private set; }
        public bool Handcraftable { get; private set; }
        public bool NeedWorkbench { get; private set; }
        public bool UnlockedByDefault { get; private set; }
        public int PlayerLevelRequirement { get; private set; }
        public int SkillPointsToUnlock { get; private set; }
        public string CraftCategory { get; private set; }
        public int CraftCategoryOrder { get; private set; }

        /// <summary>
        /// Resource name to the amount that one item takes.
        /// </summary>
        public Dictionary<string, int> Recipe { get; private set; }

        /// <summary>
        /// Seconds to craft one item.
        /// </summary>
        public float CraftTime { get; private set; }

        public CraftProperties(JSONObject json)
        {
            // The recipe is made before the null check so that an item that cannot be crafted
            // still has an empty dictionary rather than null, and callers can walk it without
            // checking.
            Recipe = new Dictionary<string, int>();
            if (json == null)
            {
                return;
            }

            Initialized = true;
            Handcraftable = json.GetBoolField("handcraftable");
            NeedWorkbench = json.GetBoolField("need_workbench");
            UnlockedByDefault = json.GetBoolField("unlocked_by_default");
            PlayerLevelRequirement = json.GetIntField("player_level_requirement");
            SkillPointsToUnlock = json.GetIntField("skill_points_to_unlock");
            CraftCategory = json.GetStringField("category");
            CraftCategoryOrder = json.GetIntField("category_order");
            // Replaces the empty dictionary made above with the one converted from the "recipe"
            // object.
            Recipe = json["recipe"].ConvertToDictStringInt();
            CraftTime = json.GetFloatField("craft_time");
        }
    }
}
