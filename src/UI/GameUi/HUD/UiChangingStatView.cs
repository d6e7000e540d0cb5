using Models.PlayerStats;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// A bar that follows one of the player's live stats: its fill is the stat's share of its
    /// maximum, read each frame.
    /// </summary>
    public class UiChangingStatView : MonoBehaviour
    {
        public UISprite FillSprite;

        private PlayerStat _stat;

        public void Init(PlayerStat stat)
        {
            _stat = stat;
            Refresh();
        }

        private void Update()
        {
            if (_stat != null)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            FillSprite.fillAmount = _stat.CurrentValue / _stat.MaxValue;
        }
    }
}
