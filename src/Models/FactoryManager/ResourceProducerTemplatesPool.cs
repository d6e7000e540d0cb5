using System;
using System.Collections.Generic;
using UnityEngine;

namespace Models.FactoryManager
{
    /// <summary>
    /// The resource producer templates, read on first use from Data/resource_producers: an object
    /// with one template a kind, under the kind's name.
    /// </summary>
    public static class ResourceProducerTemplatesPool
    {
        private static Dictionary<string, ResourceProducerTemplate> _templates;
        private static Dictionary<ResourceProducerType, string> _namesByType;

        /// <summary>
        /// The template with the given name, or null when there is none.
        /// </summary>
        public static ResourceProducerTemplate GetTemplate(string name)
        {
            Load();
            ResourceProducerTemplate template;
            return name != null && _templates.TryGetValue(name, out template) ? template : null;
        }

        /// <summary>
        /// The template name of the kind, the name placers save and pool their producer under.
        /// </summary>
        public static string GetNameString(ResourceProducerType type)
        {
            Load();
            string name;
            if (!_namesByType.TryGetValue(type, out name))
            {
                throw new KeyNotFoundException("No resource producer template for " + type);
            }

            return name;
        }

        private static void Load()
        {
            if (_templates != null)
            {
                return;
            }

            var templates = new Dictionary<string, ResourceProducerTemplate>();
            var namesByType = new Dictionary<ResourceProducerType, string>();
            var data = new JSONObject(Resources.Load<TextAsset>("Data/resource_producers").text);
            for (int index = 0; index < data.keys.Count; index++)
            {
                var type = (ResourceProducerType)Enum.Parse(typeof(ResourceProducerType), data.keys[index]);
                var template = new ResourceProducerTemplate(data.list[index]);
                templates[template.Name] = template;
                namesByType[type] = template.Name;
            }

            _namesByType = namesByType;
            _templates = templates;
        }
    }
}
