using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
    /// <summary>
    /// A notification line in the middle of the screen: shown for the given seconds, then hidden. A
    /// new notification replaces the one showing and starts its own time.
    /// </summary>
    public class NotificationWidget : MonoBehaviour
    {
        public UILabel NotificationLabel;

        public void ShowNotification(string text, int seconds)
        {
            StopAllCoroutines();
            NotificationLabel.text = text;
            NotificationLabel.gameObject.SetActive(true);
            StartCoroutine(HideCoroutine(seconds));
        }

        private IEnumerator HideCoroutine(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            NotificationLabel.gameObject.SetActive(false);
        }
    }
}
