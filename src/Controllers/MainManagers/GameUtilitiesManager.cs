using System;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class GameUtilitiesManager : MonoBehaviour
    {
        public GameTestingDataManager GameTestingDataManager { get; private set; }

        /// <summary>
        /// Seeds the game's random numbers from the clock and gives the first one.
        /// </summary>
        public static int GenerateRandomInt()
        {
            UnityEngine.Random.InitState(Environment.TickCount);
            return UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        }

        public void Initialize()
        {
            var settings = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
            GameTestingDataManager = new GameTestingDataManager(settings.LoadFromTestSave);
        }
    }
}
