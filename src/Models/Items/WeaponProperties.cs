namespace Models.Items
{
    public class WeaponProperties
    {
        public FireWeaponsProperties FireWeaponsProperties { get; private set; }

        public WeaponProperties(JSONObject json)
        {
            FireWeaponsProperties = new FireWeaponsProperties(json == null ? null : json["fire"]);
        }
    }
}
