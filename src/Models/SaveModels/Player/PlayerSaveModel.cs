/*
 * Gathers the player's part of a save: the version, logout time, day cycle and counters, vehicle
 * and bed flags, and nested stats, current craft, inventory, learned blueprints and skills. The
 * JSON constructor and GetSerializedJson use the same keys, and each nested model serializes
 * itself. The current craft is the only optional part; every other nested model is expected both
 * in the JSON and on the object.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.Player
{
    public class PlayerSaveModel
    {
        public int SaveVersion { get; set; }
        public DateTime LogoutTs { get; set; }
        public float CurrentCycleTime { get; set; }
        public int CurrentGameDay { get; set; }
        public int TotalSecondsPlayed { get; set; }
        public int LastAirDropDay { get; set; }
        public bool IsInsideVehicle { get; set; }
        public bool OnBed { get; set; }
        public PlayerStatsSaveModel PlayerStats { get; set; }
        public CurrentCraftSaveModel CurrentCraft { get; set; }
        public InventoryBaseSaveModel PlayerInventory { get; set; }
        public ListItemBaseSaveModel LearnedBlueprints { get; set; }
        public PlayerSkillsSaveModel PlayerSkills { get; set; }

        public PlayerSaveModel()
        {
        }

        public PlayerSaveModel(JSONObject json)
        {
            SaveVersion = json.GetIntField("SaveVersion");
            LogoutTs = json.GetDateTimeField("LogoutTs");
            CurrentCycleTime = json.GetFloatField("CurrentCycleTime");
            CurrentGameDay = json.GetIntField("CurrentGameDay");
            TotalSecondsPlayed = json.GetIntField("TotalSecondsPlayed");
            LastAirDropDay = json.GetIntField("LastAirDropDay");
            IsInsideVehicle = json.GetBoolField("IsInsideVehicle");
            OnBed = json.GetBoolField("OnBed");
            PlayerStats = new PlayerStatsSaveModel(json["PlayerStats"]);
            // A craft is loaded only if its key exists. With no craft in progress the field is
            // left out on save, so it comes back as null.
            CurrentCraft = json.HasField("CurrentCraft") ? new CurrentCraftSaveModel(json["CurrentCraft"]) : null;
            PlayerInventory = new InventoryBaseSaveModel(json["PlayerInventory"]);
            LearnedBlueprints = new ListItemBaseSaveModel(json["LearnedBlueprints"]);
            PlayerSkills = new PlayerSkillsSaveModel(json["PlayerSkills"]);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SaveVersion", SaveVersion);
            json.AddField("LogoutTs", LogoutTs);
            json.AddField("CurrentCycleTime", CurrentCycleTime);
            json.AddField("CurrentGameDay", CurrentGameDay);
            json.AddField("TotalSecondsPlayed", TotalSecondsPlayed);
            json.AddField("LastAirDropDay", LastAirDropDay);
            json.AddField("IsInsideVehicle", IsInsideVehicle);
            json.AddField("OnBed", OnBed);
            // PlayerStats, PlayerInventory, LearnedBlueprints and PlayerSkills must all be set
            // before saving, because each is serialized without a null check.
            json.AddField("PlayerStats", PlayerStats.GetSerializedJson());
            // Leaving the key out, rather than writing an empty value, is what the HasField test
            // in the constructor reads as no craft.
            if (CurrentCraft != null)
            {
                json.AddField("CurrentCraft", CurrentCraft.GetSerializedJson());
            }

            json.AddField("PlayerInventory", PlayerInventory.GetSerializedJson());
            json.AddField("LearnedBlueprints", LearnedBlueprints.GetSerializedJson());
            json.AddField("PlayerSkills", PlayerSkills.GetSerializedJson());
            return json;
        }
    }
}
