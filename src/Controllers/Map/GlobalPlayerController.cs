/*
 * The player's model in the global world. Its constructor builds the inventory, stats, skills,
 * craft and serialization controllers, and all of them except skills get this player.
 * SetNewGameData sets up a fresh game from Data/new_game.json: first the place and position, then
 * the starting items, the skills, the stats and finally crafting. Each frame the base ManualUpdate
 * calls OnManualUpdate, which ticks stats and then crafting.
 */
using System;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.World.GlobalWorldScripts;
using Models.SaveModels.Player;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Map
{
    /// <summary>
    /// The player's model: stats, inventory, skills and crafting, ticked each frame.
    /// </summary>
    public class GlobalPlayerController : GlobalObjectController
    {
        public GlobalPlayerController(GlobalWorldController globalWorldController) : base(globalWorldController)
        {
            // The inventory controller is created first; the controllers after it receive this
            // player.
            InventoryController = new InventoryController(this);
            PlayerStatsController = new PlayerStatsController(this);
            PlayerSkillsController = new PlayerSkillsController();
            CraftController = new PlayerCraftController(this);
            DataSerializationController = new PlayerDataSerializationController(this);
        }

        public InventoryController InventoryController { get; private set; }

        public PlayerStatsController PlayerStatsController { get; private set; }

        public PlayerSkillsController PlayerSkillsController { get; private set; }

        public PlayerCraftController CraftController { get; private set; }

        public PlayerDataSerializationController DataSerializationController { get; private set; }

        public void UpdateLocalPosition(GlobalMapPlace place, Vector3 position, Vector3 rotation)
        {
            // The place is set together with the position, which the base two-argument overload
            // sets.
            CurrentPlaceOnGlobalMap = place;
            UpdateLocalPosition(position, rotation);
        }

        /// <summary>
        /// A new game from Data/new_game.json: the start place and position, the start items and
        /// skills, and full stats.
        /// </summary>
        public void SetNewGameData()
        {
            var newGame = new JSONObject(Resources.Load<TextAsset>("Data/new_game").text);
            var world = newGame["world"];
            var player = newGame["player"];
            // The scene name player_scene is resolved to its place on the global map.
            UpdateLocalPosition(
                _globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(world.GetStringField("player_scene")),
                world.GetVector3Field("player_position"),
                world.GetVector3Field("player_rotation"));

            var items = player["items"];
            // Items is a JSON object of item name to amount; the cast to int drops any fraction,
            // so 2.9 becomes 2.
            for (int index = 0; index < items.keys.Count; index++)
            {
                InventoryController.PlayerInventory.AddItem(items.keys[index], (int)items.list[index].n);
            }

            // The starting level and skill points go through the same restore path that a save
            // uses.
            PlayerSkillsController.RestoreFromSaveModel(new PlayerSkillsSaveModel
            {
                PlayerLevel = player["skills"].GetIntField("level"),
                FreeSkillPoints = player["skills"].GetIntField("free_skill_points")
            });

            PlayerStatsController.LiveStats.SetDefaultValues();
            // DateTime.Now records local time as the start of the game.
            PlayerStatsController.StartGameTime = DateTime.Now;
            PlayerStatsController.EquipmentStats.Initialize(this);
            // Crafting is initialized last, once the starting items are already in the inventory.
            CraftController.InitializeAfterPlayerInventory();
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            // Stats are ticked before crafting in every frame.
            PlayerStatsController.ManualUpdate(deltaTime);
            CraftController.ManualUpdate(deltaTime);
        }
    }
}
