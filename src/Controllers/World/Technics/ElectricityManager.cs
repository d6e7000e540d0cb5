using System.Collections.Generic;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.MapConstructions;
using UnityEngine;

namespace Controllers.World.Technics
{
    /// <summary>
    /// The level's electricity: the registry of the power units and fuel tanks of the player's
    /// buildings, through Instance, and the relinking of the tanks to their units after a load. A
    /// building (the pieces standing on one piece on the ground) shares its electricity: its
    /// switches have power while one of its power units gives some.
    /// </summary>
    public class ElectricityManager : MonoBehaviour
    {
        public static ElectricityManager Instance { get; private set; }

        private readonly List<PowerControlUnitInteractive> _powerControlUnits = new List<PowerControlUnitInteractive>();
        private readonly List<FuelTankInteractive> _fuelTanks = new List<FuelTankInteractive>();

        public void Initialize()
        {
            Instance = this;
        }

        public void AddPowerControlUnit(PowerControlUnitInteractive powerControlUnit)
        {
            _powerControlUnits.Add(powerControlUnit);
        }

        public void RemovePowerControlUnit(PowerControlUnitInteractive powerControlUnit)
        {
            _powerControlUnits.Remove(powerControlUnit);
        }

        public void AddFuelTank(FuelTankInteractive fuelTank)
        {
            _fuelTanks.Add(fuelTank);
        }

        public void RemoveFuelTank(FuelTankInteractive fuelTank)
        {
            _fuelTanks.Remove(fuelTank);
        }

        /// <summary>
        /// The unit with the given id, or null for an unknown id (as "none").
        /// </summary>
        public PowerControlUnitInteractive GetPcuById(string id)
        {
            return _powerControlUnits.Find(powerControlUnit => powerControlUnit.Id == id);
        }

        /// <summary>
        /// Runs once the constructions are restored, when every unit a tank names exists.
        /// </summary>
        public void RestoreLinks()
        {
            foreach (var fuelTank in _fuelTanks.ToArray())
            {
                fuelTank.RestoreLink();
            }
        }

        /// <summary>
        /// Whether a power unit of the building gives power.
        /// </summary>
        public bool HasPower(ConstructionObject building)
        {
            return building != null && _powerControlUnits.Exists(powerControlUnit => powerControlUnit.HasPower && GetBuilding(powerControlUnit) == building);
        }

        /// <summary>
        /// The piece on the ground under the construction piece or custom object the device is on;
        /// null for a device that stands in no building.
        /// </summary>
        public static ConstructionObject GetBuilding(Component device)
        {
            var customObject = device.GetComponent<ConstructionCustomObject>();
            var piece = customObject != null ? customObject.Parent : device.GetComponent<ConstructionObject>();
            while (piece != null && piece.ParentPlacer != null)
            {
                piece = piece.ParentPlacer.MainObject;
            }

            return piece;
        }

        /// <summary>
        /// The devices of the given type on the pieces of a building and on their custom objects.
        /// </summary>
        public static List<T> GetBuildingDevices<T>(ConstructionObject building) where T : Component
        {
            var devices = new List<T>();
            if (building != null)
            {
                AddPieceDevices(building, devices);
            }

            return devices;
        }

        private static void AddPieceDevices<T>(ConstructionObject piece, List<T> devices) where T : Component
        {
            devices.AddRange(piece.GetComponents<T>());
            foreach (var placer in piece.CustomPartsPlacers)
            {
                if (placer.PlacedObject != null)
                {
                    devices.AddRange(placer.PlacedObject.GetComponents<T>());
                }
            }

            foreach (var placer in piece.PartPlacers)
            {
                if (placer.PlacedObject != null)
                {
                    AddPieceDevices(placer.PlacedObject, devices);
                }
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
