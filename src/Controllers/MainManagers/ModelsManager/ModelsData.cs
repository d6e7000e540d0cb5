using System.Collections.Generic;
using Models.Interactive;
using Models.Items;
using UnityEngine;

namespace Controllers.MainManagers.ModelsManager
{
    /// <summary>
    /// The templates parsed from the game's data files in Resources/Data.
    /// </summary>
    public static class ModelsData
    {
        public static List<ItemBase> AllItemsList { get; private set; }

        public static EmptyTemplate EmptyTemplate { get; private set; }

        public static void Initialize()
        {
            AllItemsList = new List<ItemBase>();
            foreach (var item in new JSONObject(Resources.Load<TextAsset>("Data/items").text).list)
            {
                AllItemsList.Add(new ItemBase(item));
            }

            EmptyTemplate = new EmptyTemplate();
        }
    }
}
