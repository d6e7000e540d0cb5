using Controllers.World.Base;
using Models.Items;
using UI.GameUi;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The player's side of the HUD: it shows the game screen and passes the player's news to its
    /// widgets (damage, hints, markers, picked-up items, log lines and notifications).
    /// </summary>
    public class PlayerUiController : MonoBehaviour
    {
        private const string GameScreenViewName = "GamePlayScreenView";

        public GamePlayScreenView GameScreenView { get; private set; }

        public void Initialize()
        {
            GameScreenView = (GamePlayScreenView)GameManager.Instance.DisplayManager.ShowScreenView(GameScreenViewName);
            GameScreenView.InitializeAfterPlayerVC();
            GameScreenView.SetScreenMode("HUD_Simple");
        }

        private void OnDestroy()
        {
            if (GameScreenView != null)
            {
                Destroy(GameScreenView.gameObject);
            }
        }

        public void ShowDamageEffect()
        {
            GameScreenView.UiScreenEffects.ShowDamageEffect();
        }

        public void EnableWorkbenchMarker(bool isEnabled)
        {
            GameScreenView.CraftViewHud.EnableWorkbenchMarker(isEnabled);
        }

        public void EnableNoConstructionMarker(bool isEnabled)
        {
            GameScreenView.NoConstructionGo.SetActive(isEnabled);
        }

        public void SetCenterInfoText(string text)
        {
            GameScreenView.InteractiveObjectHint.SetText(text);
        }

        /// <summary>
        /// Shows the pick-up button for the item near the player; null hides it.
        /// </summary>
        public void UpdateGetItemButton(ItemBase item)
        {
            GameScreenView.ActionButtons.UpdateGetItemButton(item);
        }

        public void ShowItemAddedText(ItemHolder itemHolder)
        {
            GameScreenView.ResourceIncomeWidget.SetItem(itemHolder);
        }

        /// <summary>
        /// A line of text in the income widget, without an icon.
        /// </summary>
        public void ShowLogText(string text)
        {
            GameScreenView.ResourceIncomeWidget.SetData(string.Empty, string.Empty, text);
        }

        public void ShowNotification(string text, int seconds)
        {
            GameScreenView.NotificationWidget.ShowNotification(text, seconds);
        }
    }
}
