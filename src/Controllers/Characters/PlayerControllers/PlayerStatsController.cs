/*
 * Holds the player's lasting counters and owns the live-stat and equipment-stat controllers built
 * in the constructor. Incoming damage goes through equipment resistance before it reaches live
 * stats. RestoreFromSaveModel fills the counters from a save and derives in-game days. It then
 * restores live stats, refreshes energy for the time spent offline and initializes equipment stats
 * last.
 */
using System;
using Controllers.World;
using Models.CharacterModelData;
using Models.PlayerStats;
using Models.SaveModels.Player;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
	public class PlayerStatsController
	{
		public PlayerStatsController(Map.GlobalPlayerController globalPlayerController)
		{
			_globalPlayer = globalPlayerController;
			LiveStats = new PlayerLiveStatsController(globalPlayerController);
			EquipmentStats = new PlayerEquipmentStatsController();
			BlueprintsData = new CharacterBlueprintsData();
		}
		
		public PlayerLiveStatsController LiveStats { get; private set; }
		
		public PlayerEquipmentStatsController EquipmentStats { get; private set; }
		
		public CharacterBlueprintsData BlueprintsData { get; protected set; }
		
		public DateTime StartGameTime { get; set; }
		
		public TimeSpan TimeDiffSinceLastLogin { get; set; }
		
		public int TotalSecondsPlayed { get; set; }

		public int LastAirDropDay { get; set; }

		public int TotalInGameDays { get; set; }
		
		public bool IsUnderWater { get; set; }
		
		public bool IsInsideVehicle { get; set; }


		public void ManualUpdate(float deltaTime)
		{
			// A dead player skips per-frame stat updates, so stats stay frozen until the respawn
			// path resets them.
			if(LiveStats.IsDead)
				return;
			
			LiveStats.ManualUpdate(deltaTime, IsUnderWater);
		}
		
		public void MakeDamage(float damage)
		{
			// Equipment reduces the raw damage first, and only the remainder is applied to live
			// stats.
			LiveStats.MakeDamage(EquipmentStats.ResistDamage(damage));
		}

		public void RestoreFromSaveModel(PlayerSaveModel saveModel)
		{
			// Wall-clock time since logout; it is kept for later reads and passed to
			// RefreshPlayerEnergy below.
			TimeSpan diff = DateTime.Now.Subtract(saveModel.LogoutTs);
			TimeDiffSinceLastLogin = diff;
			StartGameTime = DateTime.Now;
			
			TotalSecondsPlayed = saveModel.TotalSecondsPlayed;
			LastAirDropDay = saveModel.LastAirDropDay;
			// Whole cycles completed. For example, 2500 seconds played with a 1200-second cycle
			// floors 2.08 to 2 days.
			TotalInGameDays = Mathf.FloorToInt(saveModel.TotalSecondsPlayed / GameTimeController.Instance.GetFullCycleTime());
			IsInsideVehicle = saveModel.IsInsideVehicle;
			
			LiveStats.UpdateStatsFromSaveModel(saveModel.PlayerStats);
			LiveStats.RefreshPlayerEnergy(diff, saveModel.OnBed);
			
			EquipmentStats.Initialize(_globalPlayer);
		}
		
		public bool IsPlayerActive()
		{
			return !LiveStats.IsDead;
		}

		public bool IsStatsNormal()
		{
			return LiveStats.Health.CurrentState == PlayerStatState.Normal;
		}
		
		private Map.GlobalPlayerController _globalPlayer;
	}
}
