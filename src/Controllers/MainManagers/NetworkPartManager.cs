/*
 * Creates the user data API and the social manager, then lets the API write any pending update
 * once per frame.
 */
using Controllers.Network;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class NetworkPartManager : MonoBehaviour
    {
        public NetworkApi NetworkApi { get; private set; }

        public SocialManager SocialManager { get; private set; }

        public void Initialize()
        {
            NetworkApi = new NetworkApi();
            NetworkApi.Initialize();
            SocialManager = new SocialManager();
        }

        /// <summary>
        /// Unity calls this every frame, and it needs Initialize to have run first because
        /// NetworkApi starts out null.
        /// </summary>
        private void Update()
        {
            NetworkApi.ManualUpdate();
        }
    }
}
