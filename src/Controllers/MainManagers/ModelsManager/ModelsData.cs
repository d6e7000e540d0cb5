/*
 * Fills static template collections from five JSON text assets, parsed with JSONObject. Nothing is
 * loaded until Initialize runs, so the properties are null before that call. GameResourcesManager
 * calls Initialize after it loads the references and settings. Items and vehicles are kept as
 * lists in file order. Pets, custom panel views and achievements are kept as dictionaries.
 */
using System.Collections.Generic;
using Models;
using Models.Achievements;
using Models.Interactive;
using Models.Items;
using Models.Transport;
using UI.GameUi.GameInventory;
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

        /// <summary>
        /// The view data of the custom panels by the key their callers name.
        /// </summary>
        public static Dictionary<string, PlayerCustomPanelDataModel> CustomPanelViews { get; private set; }

        public static List<VehicleTemplate> Vehicles { get; private set; }

        public static Dictionary<string, PetTemplate> Pets { get; private set; }

        /// <summary>
        /// The achievement templates by their key.
        /// </summary>
        public static Dictionary<string, AchievementTemplate> Achievements { get; private set; }

        public static void Initialize()
        {
            // Each call builds new collections, so a second call reloads everything and replaces
            // the earlier objects.
            AllItemsList = new List<ItemBase>();
            // The items file is a JSON array; each element becomes one ItemBase.
            foreach (var item in new JSONObject(Resources.Load<TextAsset>("Data/items").text).list)
            {
                AllItemsList.Add(new ItemBase(item));
            }

            EmptyTemplate = new EmptyTemplate();

            Vehicles = new List<VehicleTemplate>();
            foreach (var vehicle in new JSONObject(Resources.Load<TextAsset>("Data/vehicles").text).list)
            {
                Vehicles.Add(new VehicleTemplate(vehicle));
            }

            Pets = new Dictionary<string, PetTemplate>();
            foreach (var pet in new JSONObject(Resources.Load<TextAsset>("Data/pets").text).list)
            {
                var template = new PetTemplate(pet);
                // Pets are keyed by the template's own Name, and Dictionary.Add throws on a
                // duplicate name.
                Pets.Add(template.Name, template);
            }

            CustomPanelViews = new Dictionary<string, PlayerCustomPanelDataModel>();
            var customPanelViews = new JSONObject(Resources.Load<TextAsset>("Data/custom_panel_views").text);
            // The file is a JSON object: keys[index] is the name that goes with the value in
            // list[index].
            for (int index = 0; index < customPanelViews.keys.Count; index++)
            {
                CustomPanelViews.Add(customPanelViews.keys[index], new PlayerCustomPanelDataModel(customPanelViews.list[index]));
            }

            Achievements = new Dictionary<string, AchievementTemplate>();
            var achievements = new JSONObject(Resources.Load<TextAsset>("Data/achievements").text);
            for (int index = 0; index < achievements.keys.Count; index++)
            {
                // Keyed the same way as the panel views; Add throws on a repeated key.
                Achievements.Add(achievements.keys[index], new AchievementTemplate(achievements.list[index]));
            }
        }
    }
}
