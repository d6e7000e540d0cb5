using Controllers.MainManagers.GameReferences;
using Controllers.MainManagers.ModelsManager;
using Models.GameSettings;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Loads the game's data from Resources/Data: the references file, the settings and the
    /// templates.
    /// </summary>
    public class GameResourcesManager : MonoBehaviour
    {
        public ReferencesManager ReferencesManager { get; private set; }

        public SettingsManager SettingsManager { get; private set; }

        public void Initialize()
        {
            ReferencesManager = new ReferencesManager(Resources.Load<TextAsset>("Data/references").text);
            SettingsManager = new SettingsManager(Resources.Load<TextAsset>("Data/settings").text);
            ModelsData.Initialize();
        }
    }
}
