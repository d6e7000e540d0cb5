/*
 * Holds one upgrade level of a fire weapon; FireWeaponsProperties gives it its number from its
 * position in the "upgrades" list, since the number is not read from the data.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class UpgradeLevelData
    {
        public int Level { get; private set; }

        /// <summary>
        /// Seconds between shots.
        /// </summary>
        public float AttackTime { get; private set; }

        public float ShootRange { get; private set; }

        public UpgradeLevelData(int level, JSONObject json)
        {
            Level = level;
            AttackTime = json.GetFloatField("attack_time");
            ShootRange = json.GetFloatField("shoot_range");
        }
    }
}
