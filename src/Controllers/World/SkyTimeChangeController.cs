/*
 * Keeps the hour of the scene's TOD_Sky in step with the game's day-night cycle. Initialize finds
 * the sky and its child camera, replacing whatever the fields held, and ManualUpdate converts the
 * smooth cycle fraction to hours each frame.
 */
using UnityEngine;

namespace Controllers.World
{
    public class SkyTimeChangeController : MonoBehaviour
    {
        public TOD_Sky SkyController;
        public GameObject SkyboxCamera;

        private WorldEnvironmentController _worldEnvironmentController;
        private float _cyclePercentSmooth;
        
        private const float HOURS_IN_ONE_DAY = 24f;
        
        public void Initialize()
        {
            _worldEnvironmentController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController;
            InitializeSkyController();
        }
        
        private void InitializeSkyController()
        {
            SkyController = FindObjectOfType<TOD_Sky>();
            if (SkyController != null)
            {
                var camera = SkyController.gameObject.GetComponentInChildren<Camera>();
                if (camera != null)
                {
                    SkyboxCamera = camera.gameObject;
                }
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            // Skipped until both the world environment controller and a sky exist; a cycle
            // fraction of 0.5 becomes hour 12.
            if (_worldEnvironmentController != null && SkyController != null)
            {
                _cyclePercentSmooth = GameTimeController.Instance.GetDayNightCycleSmoothPercent();
                SkyController.Cycle.Hour = _cyclePercentSmooth * HOURS_IN_ONE_DAY;
            }
        }
    }
}
