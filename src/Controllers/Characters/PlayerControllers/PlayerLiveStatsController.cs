/*
 * Tracks health, hunger, thirst, energy and oxygen as PlayerStat values whose maxima and
 * per-second rates come from the Data/player text asset, parsed once in the constructor.
 * ManualUpdate moves each stat by its rate times the frame time. It hurts the player through
 * MakeDamage for each of hunger, thirst and oxygen that sits at or below zero. MakeDamage
 * publishes on_player_death through the player's model-view link. Save and restore copy only
 * current values; maxima always come from the settings.
 */
using System;
using Controllers.Map;
using Models.PlayerStats;
using Models.SaveModels.Player;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The player's live stats from Data/player.json: hunger, thirst and energy fall with time,
    /// oxygen falls under water and refills above it, and an empty one of them wears health down.
    /// At no health the player is dead and the model says so to its view.
    /// </summary>
    public class PlayerLiveStatsController
    {
        private readonly GlobalPlayerController _globalPlayer;
        private readonly JSONObject _settings;

        public PlayerLiveStatsController(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
            // The parsed settings are kept and looked up by name on every update rather than
            // cached as numbers.
            _settings = new JSONObject(Resources.Load<TextAsset>("Data/player").text);
            var stats = _settings["stats"];
            Health = new PlayerStat(stats["health"].GetFloatField("max"));
            Hunger = new PlayerStat(stats["hunger"].GetFloatField("max"));
            Thirst = new PlayerStat(stats["thirst"].GetFloatField("max"));
            Energy = new PlayerStat(stats["energy"].GetFloatField("max"));
            O2Level = new PlayerStat(stats["o2_level"].GetFloatField("max"));
        }

        public PlayerStat Health { get; private set; }
        public PlayerStat Hunger { get; private set; }
        public PlayerStat Thirst { get; private set; }
        public PlayerStat Energy { get; private set; }
        public PlayerStat O2Level { get; private set; }

        public bool IsDead
        {
            get { return Health.CurrentValue <= 0f; }
        }

        public void ManualUpdate(float deltaTime, bool isUnderWater)
        {
            var stats = _settings["stats"];
            Hunger.UpdateStat(stats["hunger"].GetFloatField("per_second") * deltaTime);
            Thirst.UpdateStat(stats["thirst"].GetFloatField("per_second") * deltaTime);
            Energy.UpdateStat(stats["energy"].GetFloatField("per_second") * deltaTime);
            // The o2_level rate is used as written under water and negated above it, so the two
            // cases move oxygen by the same amount in opposite directions.
            float oxygenChange = stats["o2_level"].GetFloatField("per_second") * deltaTime;
            O2Level.UpdateStat(isUnderWater ? oxygenChange : -oxygenChange);

            // Energy is not counted here. Example: hunger and oxygen empty,
            // empty_stat_damage_per_second 5, deltaTime 0.1 gives 2 × 5 × 0.1 = 1 damage.
            int emptyStats = (Hunger.CurrentValue <= 0f ? 1 : 0) + (Thirst.CurrentValue <= 0f ? 1 : 0) + (O2Level.CurrentValue <= 0f ? 1 : 0);
            if (emptyStats > 0)
            {
                MakeDamage(emptyStats * _settings.GetFloatField("empty_stat_damage_per_second") * deltaTime);
            }
        }

        public void MakeDamage(float damage)
        {
            // With the check before and after the change, the death event goes out only on the
            // call that takes health to zero or below, and never again while dead.
            if (IsDead)
            {
                return;
            }

            Health.UpdateStat(-damage);
            if (IsDead)
            {
                _globalPlayer.ModelViewEventLink.Publish("on_player_death", null);
            }
        }

        public void SetDefaultValues()
        {
            foreach (var stat in new[] { Health, Hunger, Thirst, Energy, O2Level })
            {
                stat.CurrentValue = stat.MaxValue;
            }
        }

        /// <summary>
        /// The player rested while the game was closed: energy comes back for the time away, twice
        /// as fast in bed. A negative span (a clock set back) gives nothing.
        /// </summary>
        public void RefreshPlayerEnergy(TimeSpan offlineTime, bool onBed)
        {
            float seconds = Math.Max(0f, (float)offlineTime.TotalSeconds);
            // Example: 600 seconds away at an energy_recovery_per_offline_second of 0.1 gives 60
            // energy, or 120 in bed.
            Energy.UpdateStat(seconds * _settings.GetFloatField("energy_recovery_per_offline_second") * (onBed ? 2f : 1f));
        }

        public PlayerStatsSaveModel GetSaveModel()
        {
            return new PlayerStatsSaveModel
            {
                Health = Health.CurrentValue,
                Hunger = Hunger.CurrentValue,
                Thirst = Thirst.CurrentValue,
                Energy = Energy.CurrentValue,
                O2Level = O2Level.CurrentValue
            };
        }

        /// <summary>
        /// Values are set directly, so a saved health at or below zero makes IsDead true without
        /// publishing on_player_death.
        /// </summary>
        public void UpdateStatsFromSaveModel(PlayerStatsSaveModel saveModel)
        {
            Health.CurrentValue = saveModel.Health;
            Hunger.CurrentValue = saveModel.Hunger;
            Thirst.CurrentValue = saveModel.Thirst;
            Energy.CurrentValue = saveModel.Energy;
            O2Level.CurrentValue = saveModel.O2Level;
        }
    }
}
