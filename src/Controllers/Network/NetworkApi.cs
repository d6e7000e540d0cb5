using UnityEngine;

namespace Controllers.Network
{
    /// <summary>
    /// The game's client of its user data. There is no game server: the data is kept on this
    /// machine in PlayerPrefs. A save job may change the user on another thread and set HasUpdate;
    /// the data is then written on the main thread.
    /// </summary>
    public class NetworkApi
    {
        private const string LocalUserDataKey = "LocalUserData";
        private const string LocalUserDataLegacyKey = "LocalUserDataLegacy";

        private string _preparedUserData;

        public User User { get; private set; }

        public bool HasUpdate { get; set; }

        public string LocalUserData
        {
            get { return PlayerPrefs.GetString(LocalUserDataKey); }
            set { PlayerPrefs.SetString(LocalUserDataKey, value); }
        }

        public string LocalUserDataLegacy
        {
            get { return PlayerPrefs.GetString(LocalUserDataLegacyKey); }
            set { PlayerPrefs.SetString(LocalUserDataLegacyKey, value); }
        }

        public void Initialize()
        {
            User = new User(LocalUserData);
        }

        /// <summary>
        /// Prepares the user's data for writing; it touches no engine state, so a worker thread
        /// may call it.
        /// </summary>
        public void EncryptData()
        {
            _preparedUserData = User.GetSerializedJson().ToString();
        }

        public void ManualUpdate()
        {
            if (HasUpdate)
            {
                HasUpdate = false;
                LocalUserData = _preparedUserData;
            }
        }
    }
}
