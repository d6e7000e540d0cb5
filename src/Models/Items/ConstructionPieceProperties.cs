/*
 * Holds one of the two groups that ConstructionProperties always builds, detail or custom; with
 * null data Initialized stays false and ConstructionTypeName stays null, marking the piece as not
 * of that kind.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ConstructionPieceProperties
    {
        public bool Initialized { get; private set; }

        /// <summary>
        /// The placer type the piece goes on.
        /// </summary>
        public string ConstructionTypeName { get; private set; }

        public ConstructionPieceProperties(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            Initialized = true;
            ConstructionTypeName = json.GetStringField("type_name");
        }
    }
}
