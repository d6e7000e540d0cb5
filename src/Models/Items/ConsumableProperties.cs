/*
 * Holds the item's consumable group from its "consumable" entry; with null data Initialized stays
 * false and HungerEffect stays zero.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ConsumableProperties
    {
        public bool Initialized { get; private set; }
        public float HungerEffect { get; private set; }

        public ConsumableProperties(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            Initialized = true;
            HungerEffect = json.GetFloatField("hunger_effect");
        }
    }
}
