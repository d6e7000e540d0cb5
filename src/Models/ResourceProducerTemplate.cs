using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// A resource producer template from the producer data file. Name is the producer's key: it
    /// names its pool and its saved placers. DefaultPrefab lists the prefabs one of which is
    /// placed; Products are the items it gives in all, by item name, one of each per hit.
    /// </summary>
    public class ResourceProducerTemplate : TemplateBase
    {
        public string Name { get; private set; }
        public List<string> DefaultPrefab { get; private set; }
        public Dictionary<string, int> Products { get; private set; }

        public ResourceProducerTemplate(JSONObject json)
        {
            Name = json.GetStringField("name");
            DefaultPrefab = json.GetListStringField("default_prefab");
            Products = json.GetField("products").ConvertToDictStringInt();
        }
    }
}
