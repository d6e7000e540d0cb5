namespace Controllers.World.Technics.TransportCustomization
{
    using System;

    /// <summary>
    /// A car's engine: its parts (oil, belts, spark plugs) and whether it runs. A running engine
    /// burns fuel from the gas tank each tick and stops when the tank is empty.
    /// </summary>
    public class GasEngineController
    {
        private readonly GasTankController _gasTank;
        private readonly float _fuelPerSecond;

        /// <summary>
        /// Raised each time the engine starts or stops.
        /// </summary>
        public Action OnStateChangedAction;

        public bool IsWorking { get; private set; }

        public TechPartController OilPlacer { get; private set; }

        public TechPartController BeltPlacer { get; private set; }

        public TechPartController SparkPlugsPlacer { get; private set; }

        public GasEngineController(GasTankController gasTank, float fuelPerSecond)
        {
            _gasTank = gasTank;
            _fuelPerSecond = fuelPerSecond;
            OilPlacer = new TechPartController("vehicle-part-oil");
            BeltPlacer = new TechPartController("vehicle-part-belts");
            SparkPlugsPlacer = new TechPartController("vehicle-part-spark_plugs");
        }

        /// <summary>
        /// Starts the engine if the tank holds fuel; a running engine is left as it is.
        /// </summary>
        public void TurnOn()
        {
            if (IsWorking || _gasTank.HasFuel() == false)
            {
                return;
            }

            SetWorking(true);
        }

        public void TurnOff()
        {
            if (IsWorking == false)
            {
                return;
            }

            SetWorking(false);
        }

        public void ManualUpdate(float deltaTime)
        {
            if (IsWorking == false)
            {
                return;
            }

            _gasTank.BurnFuel(_fuelPerSecond * deltaTime);
            if (_gasTank.HasFuel() == false)
            {
                TurnOff();
            }
        }

        private void SetWorking(bool isWorking)
        {
            IsWorking = isWorking;
            if (OnStateChangedAction != null)
            {
                OnStateChangedAction();
            }
        }
    }
}
