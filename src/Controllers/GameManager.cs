using Controllers.MainManagers;
using Controllers.UiManagerScripts;
using Models.Achievements;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// The program's start: the first object of the first scene. Builds the managers in the order
    /// their code asks for and drives the game logic each frame.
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
        }

        private void Update()
        {
            DataManager.MainGameLogic.ManualUpdate(Time.deltaTime);
        }
    }
}
