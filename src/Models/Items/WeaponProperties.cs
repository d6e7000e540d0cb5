using Tools.WorkWithFiles;

namespace Models.Items
{
    /// <summary>
    /// A weapon: the player's attack and reload actions (class names in PlayerActions), its reach,
    /// and for fire weapons their ammo and upgrades.
    /// </summary>
    public class WeaponProperties
    {
        public bool Initialized { get; private set; }
        public string AttackAction { get; private set; }
        public string ReloadAction { get; private set; }
        public float Range { get; private set; }
        public FireWeaponsProperties FireWeaponsProperties { get; private set; }

        public WeaponProperties(JSONObject json)
        {
            FireWeaponsProperties = new FireWeaponsProperties(json == null ? null : json["fire"]);
            if (json == null)
            {
                return;
            }

            Initialized = true;
            AttackAction = json.GetStringField("attack_action");
            ReloadAction = json.GetStringField("reload_action");
            Range = json.GetFloatField("range");
        }
    }
}
