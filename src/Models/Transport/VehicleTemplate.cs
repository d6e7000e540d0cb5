using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Transport
{
    /// <summary>
    /// A vehicle's settings from Data/vehicles.json: its kind, the prefabs of its scene view and its
    /// map marker, and the settings of its parts (a car's tank, engine, body and trunk, a boat's
    /// engine).
    /// </summary>
    public class VehicleTemplate : TemplateBase
    {
        public string Name { get; private set; }

        public VehicleType VehicleType { get; private set; }

        public string PrefabName { get; private set; }

        public string MapPrefabName { get; private set; }

        /// <summary>
        /// Gasoline cells a running engine burns in a second.
        /// </summary>
        public float FuelPerSecond { get; private set; }

        /// <summary>
        /// Gasoline cells in the tank of a new vehicle.
        /// </summary>
        public int StartFuel { get; private set; }

        public Color BodyColor { get; private set; }

        /// <summary>
        /// The body condition of a new vehicle, 0..100.
        /// </summary>
        public float BodyCondition { get; private set; }

        /// <summary>
        /// The colour each paint item gives the body, by item name.
        /// </summary>
        public Dictionary<string, Color> Paints { get; private set; }

        /// <summary>
        /// The item that repairs the body, and the condition points one item gives back.
        /// </summary>
        public string RepairPartName { get; private set; }

        public float ConditionPerRepairPart { get; private set; }

        public StorageObjectTemplate TrunkStorage { get; private set; }

        /// <summary>
        /// A boat's speed at full throttle, in units a second.
        /// </summary>
        public float MaxSpeed { get; private set; }

        public VehicleTemplate(JSONObject json)
        {
            Name = json.GetStringField("name");
            VehicleType = (VehicleType)Enum.Parse(typeof(VehicleType), json.GetStringField("type"));
            PrefabName = json.GetStringField("prefab_name");
            MapPrefabName = json.GetStringField("map_prefab_name");
            FuelPerSecond = json.GetFloatField("fuel_per_second");
            StartFuel = json.GetIntField("start_fuel");
            BodyColor = json.HasField("body_color") ? ToColor(json["body_color"]) : Color.white;
            BodyCondition = json.GetFloatField("body_condition");
            RepairPartName = json.GetStringField("repair_part");
            ConditionPerRepairPart = json.GetFloatField("condition_per_repair_part");
            MaxSpeed = json.GetFloatField("max_speed");

            Paints = new Dictionary<string, Color>();
            var paints = json["paints"];
            if (paints != null)
            {
                for (int index = 0; index < paints.keys.Count; index++)
                {
                    Paints[paints.keys[index]] = ToColor(paints.list[index]);
                }
            }

            if (json.HasField("trunk"))
            {
                TrunkStorage = new StorageObjectTemplate(json["trunk"]);
            }
        }

        private static Color ToColor(JSONObject json)
        {
            return new Color((float)json.list[0].n, (float)json.list[1].n, (float)json.list[2].n,
                json.list.Count > 3 ? (float)json.list[3].n : 1f);
        }
    }
}
