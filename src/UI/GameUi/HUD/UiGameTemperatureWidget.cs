/*
 * Shows the world temperature as a Celsius label. Each update, while the widget is initialized and
 * its root is active, it reads the temperature controller. It rebuilds the label only when the
 * reading differs from the cached integer.
 */
using Controllers.MainManagers.EventBus;
using Controllers.Map;
using Controllers.World;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiGameTemperatureWidget : UiBaseWidget
    {
        public UILabel TemperatureLabel;
        private Controllers.World.Temperature.GameTemperatureController _gameTemperatureController;

        /// <summary>
        /// Starts at 0, so initialization draws "0 °C" until the first update reads a different
        /// value.
        /// </summary>
        private int _currentTemp;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _gameTemperatureController = GameManager.DataManager.MainGameLogic.GlobalWorldController.GameTemperatureController;
            TemperatureLabel.text = string.Format("{0} °C", _currentTemp);
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (Initialized && Root.activeInHierarchy)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            // Comparing with the cached value first means the label string is only rebuilt when
            // the temperature changes.
            if (_currentTemp == _gameTemperatureController.GetCurrentTemperature())
            {
                return;
            }
            _currentTemp = _gameTemperatureController.GetCurrentTemperature();
            TemperatureLabel.text = string.Format("{0} °C", _currentTemp);
        }
    }
}
