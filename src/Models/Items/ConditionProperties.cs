/*
 * Holds the item's condition group; with null data Initialized stays false and MaxConditionPoints
 * stays zero, so check the flag before trusting the maximum.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ConditionProperties
    {
        public bool Initialized { get; private set; }
        public float MaxConditionPoints { get; private set; }

        public ConditionProperties(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            Initialized = true;
            MaxConditionPoints = json.GetFloatField("max_condition_points");
        }
    }
}
