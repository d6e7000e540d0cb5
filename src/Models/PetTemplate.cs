using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// A pet's settings from Data/pets.json: its prefab, speeds, how fast it tires and gets hungry
    /// (per second, on the 0..100 scales), and what it bites with.
    /// </summary>
    public class PetTemplate : TemplateBase
    {
        public string Name { get; private set; }
        public string LocalizedName { get; private set; }
        public string PrefabName { get; private set; }
        public float WalkSpeed { get; private set; }
        public float RunSpeed { get; private set; }
        public float EnergyPerSecond { get; private set; }
        public float HungerPerSecond { get; private set; }
        /// <summary>
        /// The item whose damage a bite deals.
        /// </summary>
        public string AmmoName { get; private set; }
        /// <summary>
        /// Seconds between bites.
        /// </summary>
        public float AttackAnimationTime { get; private set; }

        public PetTemplate(JSONObject json)
        {
            Name = json.GetStringField("name");
            LocalizedName = json.GetStringField("localized_name");
            PrefabName = json.GetStringField("prefab");
            WalkSpeed = json.GetFloatField("walk_speed");
            RunSpeed = json.GetFloatField("run_speed");
            EnergyPerSecond = json.GetFloatField("energy_per_second");
            HungerPerSecond = json.GetFloatField("hunger_per_second");
            AmmoName = json.GetStringField("ammo");
            AttackAnimationTime = json.GetFloatField("attack_animation_time");
        }
    }
}
