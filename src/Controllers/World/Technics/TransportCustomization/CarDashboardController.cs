namespace Controllers.World.Technics.TransportCustomization
{
    using UnityEngine;

    /// <summary>
    /// The car's dashboard flags: the engine lamp while the engine runs and the fuel lamp while the
    /// tank is almost empty. It is updated only while the player drives.
    /// </summary>
    public class CarDashboardController : MonoBehaviour
    {
        /// <summary>
        /// The fuel lamp lights below this fill of the tank.
        /// </summary>
        private const float LOW_FUEL_FILL = 0.1f;

        public GameObject EngineFlag;
        public GameObject LowFuelFlag;

        private SceneCarViewController _carViewController;

        public void Initialize(SceneCarViewController carViewController)
        {
            _carViewController = carViewController;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (EngineFlag != null)
            {
                EngineFlag.SetActive(_carViewController.GetGlobalModel().EngineController.IsWorking);
            }

            if (LowFuelFlag != null)
            {
                LowFuelFlag.SetActive(_carViewController.GetApproxGasLevelCondition() < LOW_FUEL_FILL);
            }
        }
    }
}
