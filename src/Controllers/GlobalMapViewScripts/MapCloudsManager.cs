using UnityEngine;

namespace Controllers.GlobalMapViewScripts
{
    /// <summary>
    /// The clouds over the map: shown while the map is shown.
    /// </summary>
    public class MapCloudsManager : MonoBehaviour
    {
        public void Init()
        {
            TurnOff();
        }

        public void TurnOn()
        {
            gameObject.SetActive(true);
        }

        public void TurnOff()
        {
            gameObject.SetActive(false);
        }
    }
}
