using Tools.WorkWithFiles;

namespace Models.Items
{
    public class PrefabsProperties
    {
        public bool Initialized { get; private set; }

        /// <summary>
        /// The object of the item in the world.
        /// </summary>
        public string Prefab { get; private set; }

        /// <summary>
        /// The placement preview of a construction piece.
        /// </summary>
        public string TemplatePrefab { get; private set; }

        public PrefabsProperties(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            Initialized = true;
            Prefab = json.GetStringField("prefab");
            TemplatePrefab = json.GetStringField("template_prefab");
        }
    }
}
