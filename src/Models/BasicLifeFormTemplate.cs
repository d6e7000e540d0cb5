using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// A creature template from the creature data file. LifeFormName is the creature's key: it
    /// names its pool and its saved placers. LifeFormNameLocalized is a localisation key and
    /// LifeFormPrefab a prefab reference.
    /// </summary>
    public class BasicLifeFormTemplate : TemplateBase
    {
        public string LifeFormName { get; private set; }
        public string LifeFormNameLocalized { get; private set; }
        public string LifeFormPrefab { get; private set; }
        public float HealthPoints { get; private set; }
        public float WalkSpeed { get; private set; }
        public float RunSpeed { get; private set; }
        public float AttackPoints { get; private set; }
        public float AttackDistance { get; private set; }
        /// <summary>
        /// AttackDistance squared, for comparing with squared distances.
        /// </summary>
        public float AttackDistanceSqr { get; private set; }
        public List<DeadRewardItem> DeadReward { get; private set; }

        public BasicLifeFormTemplate(JSONObject json)
        {
            LifeFormName = json.GetStringField("name");
            LifeFormNameLocalized = json.GetStringField("localized_name");
            LifeFormPrefab = json.GetStringField("prefab");
            HealthPoints = json.GetFloatField("health_points");
            WalkSpeed = json.GetFloatField("walk_speed");
            RunSpeed = json.GetFloatField("run_speed");
            AttackPoints = json.GetFloatField("attack_points");
            AttackDistance = json.GetFloatField("attack_distance");
            AttackDistanceSqr = AttackDistance * AttackDistance;

            DeadReward = new List<DeadRewardItem>();
            var rewards = json["dead_reward"];
            if (rewards != null)
            {
                foreach (var reward in rewards.list)
                {
                    DeadReward.Add(new DeadRewardItem(reward));
                }
            }
        }
    }
}
