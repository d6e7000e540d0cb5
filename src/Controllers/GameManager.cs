using System.Threading;
using Controllers.MainManagers;
using Controllers.Save;
using Controllers.UiManagerScripts;
using Models.Achievements;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// The program's start: the first object of the first scene. Builds the managers in the order
    /// their code asks for, starts the benchmark of a scene that has one, drives the game logic each
    /// frame and saves the game when the application is paused or closed.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance { get; private set; }

        public DataManager DataManager { get; private set; }

        public DisplayManager DisplayManager { get; private set; }

        public SoundManager SoundManager { get; private set; }

        private void Awake()
        {
            Instance = this;

            DataManager = AssetResourcesManager.CreateEmptyGameObject("DataManager", transform).AddComponent<DataManager>();
            DataManager.Initialize(this);

            DisplayManager = AssetResourcesManager.CreateEmptyGameObject("DisplayManager", transform).AddComponent<DisplayManager>();
            DisplayManager.Initialize();

            SoundManager = AssetResourcesManager.CreateEmptyGameObject("SoundManager", transform).AddComponent<SoundManager>();
            SoundManager.Initialize();

            DataManager.PostInitialization();

            // Achievements count what the running level publishes, from the loaded data.
            AssetResourcesManager.CreateEmptyGameObject("AchievementsController", transform).AddComponent<AchievementsController>().Init(this);
            Debug.Log("Game started");

            // The benchmark's scene runs its benchmark once the level is up.
            var benchmark = FindObjectOfType<BenchmarkManager>();
            if (benchmark != null)
            {
                benchmark.StartCoroutine(benchmark.StartBenchmark());
            }
        }

        private void Update()
        {
            DataManager.MainGameLogic.ManualUpdate(Time.deltaTime);
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                SaveBeforeLeaving();
            }
        }

        private void OnApplicationQuit()
        {
            SaveBeforeLeaving();
        }

        /// <summary>
        /// The game may end with no frame to come, so the save jobs are awaited and their data
        /// written at once.
        /// </summary>
        private void SaveBeforeLeaving()
        {
            var saveLoadManager = DataManager.MainGameLogic.SaveLoadManager;
            saveLoadManager.SaveGame();
            var saveDataJob = saveLoadManager.GetComponent<SaveDataJob>();
            while (saveDataJob.IsRunning)
            {
                Thread.Sleep(1);
            }

            DataManager.NetworkPart.NetworkApi.ManualUpdate();
        }
    }
}
