/*
 * Shows in-game time as hours and minutes. Each update, while active, it reads the time controller
 * singleton and redraws only when the hour or the minute differs from the cached pair.
 */
using Controllers.MainManagers.EventBus;
using Controllers.Map;
using Controllers.World;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiGameTimeWidget : UiBaseWidget
    {
        public UILabel TimeLabel;
        private Controllers.World.GameTimeController _gameTime;
        /// <summary>
        /// Both cached fields start at 0, so a game time of exactly 0:00 is not drawn on the first
        /// refresh.
        /// </summary>
        private int _hours;
        private int _minutes;
        

        protected override void OnInitialize()
        {
            _gameTime = Controllers.World.GameTimeController.Instance;
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (Initialized && Root.activeInHierarchy)
            {
                Refresh();
            }
        }

        public void Refresh()
        {
            // Nothing is drawn until the time controller exists and has a month name set.
            if (_gameTime != null && _gameTime.MonthName != null)
            {
                if (_minutes != _gameTime.Minutes || _hours != _gameTime.Hours)
                {
                    // Only minutes get a leading zero: 7h 5m shows "7 : 05" and 14h 30m shows "14
                    // : 30".
                    TimeLabel.text = (_gameTime.Hours + " : " + (_gameTime.Minutes >= 10 ? string.Empty : "0")) + _gameTime.Minutes;
                    _minutes = _gameTime.Minutes;
                    _hours = _gameTime.Hours;
                }
                    
            }
        }
    }
}
