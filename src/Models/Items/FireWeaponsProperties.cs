/*
 * Holds the fire part of a weapon: its ammo item, its shot sound and its upgrade levels in data
 * order. Null data leaves Initialized false and an empty upgrade list.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class FireWeaponsProperties
    {
        public bool Initialized { get; private set; }

        /// <summary>
        /// The name of the ammo item.
        /// </summary>
        public string Ammo { get; private set; }

        public string ShotSound { get; private set; }

        /// <summary>
        /// The upgrade levels, index 0 the base level.
        /// </summary>
        public List<UpgradeLevelData> Upgrades { get; private set; }

        public FireWeaponsProperties(JSONObject json)
        {
            // The list is made first so that Upgrades is never null, even for a weapon that does
            // not fire.
            Upgrades = new List<UpgradeLevelData>();
            if (json == null)
            {
                return;
            }

            Initialized = true;
            Ammo = json.GetStringField("ammo");
            ShotSound = json.GetStringField("shot_sound");
            var upgrades = json["upgrades"];
            if (upgrades != null)
            {
                foreach (var level in upgrades.list)
                {
                    // Each level takes the list's current count as its number, so the first entry
                    // becomes level 0 and the third becomes level 2.
                    Upgrades.Add(new UpgradeLevelData(Upgrades.Count, level));
                }
            }
        }
    }
}
