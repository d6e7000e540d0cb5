using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// An action button whose fill sprite shows how long it has been held.
    /// </summary>
    public class UiActionButton : MonoBehaviour
    {
        public UISprite FillSprite;
    }
}
