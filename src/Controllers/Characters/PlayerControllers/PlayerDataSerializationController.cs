/*
 * Builds the player's save model from the player's controllers and restores those controllers from
 * a world save. GetModel also advances the play-time counter. RestoreDataFromSaveModel fills
 * inventory, stats, blueprints, skills and craft in an order where later steps read what earlier
 * ones set, then places the player in the saved map place.
 */
using Controllers.Map;
using Controllers.World;
using Controllers.World.GlobalWorldScripts;
using Models.SaveModels;
using Models.SaveModels.Player;
using System;
using System.Collections.Generic;

namespace Controllers.Characters.PlayerControllers
{
	public class PlayerDataSerializationController
    {
        private readonly GlobalPlayerController _globalPlayer;

        public PlayerDataSerializationController(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
        }

        public PlayerSaveModel GetModel()
        {
            PlayerSaveModel playerSaveModel = new PlayerSaveModel();

            playerSaveModel.SaveVersion = 1;
            playerSaveModel.LogoutTs = DateTime.Now;

            playerSaveModel.CurrentCycleTime = GameTimeController.Instance.GetCurrentCycleTime();
            playerSaveModel.CurrentGameDay = GameTimeController.Instance.GetCurrentGameDay();

            PlayerStatsController playerStatsController = _globalPlayer.PlayerStatsController;

            // Adds the time since StartGameTime to the total and then moves StartGameTime to now,
            // so repeated saves never count the same stretch twice. A save 300 seconds after start
            // adds 300, and another 60 seconds later adds only 60. The cast drops any fraction of
            // a second on each save.
            int elapsedTimeSec = (int)DateTime.Now.Subtract(playerStatsController.StartGameTime).TotalSeconds;
            playerStatsController.TotalSecondsPlayed += elapsedTimeSec;

            playerSaveModel.TotalSecondsPlayed = playerStatsController.TotalSecondsPlayed;
            playerStatsController.StartGameTime = DateTime.Now;

            playerSaveModel.LastAirDropDay = playerStatsController.LastAirDropDay;

            playerSaveModel.IsInsideVehicle = playerStatsController.IsInsideVehicle;

            playerSaveModel.PlayerStats = playerStatsController.LiveStats.GetSaveModel();

            // With no craft in progress, CurrentCraft stays at its default in the save model.
            if (_globalPlayer.CraftController.CurrentCraft != null)
            {
                playerSaveModel.CurrentCraft = _globalPlayer.CraftController.CurrentCraft.GetSaveModel();
            }

            playerSaveModel.PlayerInventory = _globalPlayer.InventoryController.PlayerInventory.GetModel();

            playerSaveModel.LearnedBlueprints = new ListItemBaseSaveModel(playerStatsController.BlueprintsData.UnlockedItems);

            playerSaveModel.PlayerSkills = _globalPlayer.PlayerSkillsController.GetSaveModel();

            return playerSaveModel;
        }


        public void RestoreDataFromSaveModel(SaveModel worldSaveModel)
        {
            // An empty world save starts a fresh game and skips everything below.
            if (worldSaveModel.IsEmpty)
            {
                _globalPlayer.SetNewGameData();
                return;
            }

            //*************************************************************************//

            PlayerSaveModel playerSaveModel = worldSaveModel.PlayerSaveModel;

            // The inventory comes first, because ResumeOldCraft may fall back to a default
            // selection whose settings state is checked against it.
            _globalPlayer.InventoryController.RestoreFromModel(playerSaveModel.PlayerInventory);

            _globalPlayer.PlayerStatsController.RestoreFromSaveModel(playerSaveModel);

            List<string> learnedBlueprints = new List<string>();
            // A missing blueprint list or item list restores as no learned blueprints.
            if (playerSaveModel.LearnedBlueprints != null && playerSaveModel.LearnedBlueprints.Items != null)
            {
                foreach (ItemBaseSaveModel itemModel in playerSaveModel.LearnedBlueprints.Items)
                {
                    learnedBlueprints.Add(itemModel.ItemName);
                }
            }
            _globalPlayer.PlayerStatsController.BlueprintsData.SetLearnedBlueprints(learnedBlueprints);

            _globalPlayer.PlayerSkillsController.RestoreFromSaveModel(playerSaveModel.PlayerSkills);

            // Unlocks are applied before the saved craft resumes, and both use the same name list.
            _globalPlayer.CraftController.UpdateUnlockedItem(learnedBlueprints);
            _globalPlayer.CraftController.ResumeOldCraft(playerSaveModel.CurrentCraft);

            GlobalWorldController globalWorldController = _globalPlayer.GetWorldController();
            GlobalMapPlace playerMapPlace = globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(worldSaveModel.GlobalWorldSaveModel.PlayerScene);

            // A player saved dead is restored with default stats at the map place's respawn point,
            // keeping the saved rotation.
            if (_globalPlayer.PlayerStatsController.LiveStats.IsDead)
            {
                _globalPlayer.PlayerStatsController.LiveStats.SetDefaultValues();

                //note: spawn player at the respawn position of the map place.
                _globalPlayer.UpdateLocalPosition(playerMapPlace,
                    playerMapPlace.PlaceData.RespawnPosition,
                    worldSaveModel.GlobalWorldSaveModel.PlayerRotation);
            }
            else
            {
                _globalPlayer.UpdateLocalPosition(playerMapPlace,
                    worldSaveModel.GlobalWorldSaveModel.PlayerPosition,
                    worldSaveModel.GlobalWorldSaveModel.PlayerRotation);
            }
        }
    }
}
