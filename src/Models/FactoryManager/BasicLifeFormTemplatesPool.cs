using System;
using System.Collections.Generic;
using Controllers.World.Spawn;
using UnityEngine;

namespace Models.FactoryManager
{
    /// <summary>
    /// The creature templates by kind, read on first use from Data/creatures: an object with one
    /// template a kind, under the kind's name.
    /// </summary>
    public static class BasicLifeFormTemplatesPool
    {
        private static Dictionary<BasicLifeFormType, BasicLifeFormTemplate> _templates;
        private static Dictionary<string, BasicLifeFormType> _typesByName;

        /// <summary>
        /// The template of the kind; throws when the data has none for it.
        /// </summary>
        public static BasicLifeFormTemplate GetTemplate(BasicLifeFormType type)
        {
            Load();
            BasicLifeFormTemplate template;
            if (!_templates.TryGetValue(type, out template))
            {
                throw new KeyNotFoundException("No creature template for " + type);
            }

            return template;
        }

        /// <summary>
        /// The kind whose template has the given LifeFormName, the name saves keep; throws for an
        /// unknown name.
        /// </summary>
        public static BasicLifeFormType GetAnimalTypeByString(string lifeFormName)
        {
            Load();
            BasicLifeFormType type;
            if (lifeFormName == null || !_typesByName.TryGetValue(lifeFormName, out type))
            {
                throw new KeyNotFoundException("No creature template named " + lifeFormName);
            }

            return type;
        }

        private static void Load()
        {
            if (_templates != null)
            {
                return;
            }

            var templates = new Dictionary<BasicLifeFormType, BasicLifeFormTemplate>();
            var typesByName = new Dictionary<string, BasicLifeFormType>();
            var data = new JSONObject(Resources.Load<TextAsset>("Data/creatures").text);
            for (int index = 0; index < data.keys.Count; index++)
            {
                var type = (BasicLifeFormType)Enum.Parse(typeof(BasicLifeFormType), data.keys[index]);
                var template = new BasicLifeFormTemplate(data.list[index]);
                templates[type] = template;
                typesByName[template.LifeFormName] = type;
            }

            _typesByName = typesByName;
            _templates = templates;
        }
    }
}
