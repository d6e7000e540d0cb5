namespace Controllers.MainManagers
{
    /// <summary>
    /// The testing switches, read from the settings file.
    /// </summary>
    public class GameTestingDataManager
    {
        public bool LoadFromTestSave { get; private set; }

        public GameTestingDataManager(bool loadFromTestSave)
        {
            LoadFromTestSave = loadFromTestSave;
        }
    }
}
