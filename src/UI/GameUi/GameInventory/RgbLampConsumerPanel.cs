using Models.Interactive.Electricity;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// A colour lamp's panel, shown as the "RgbLampConsumerPanel" custom panel with the lamp as
    /// "rgbLamp" and its consumer as "consumer": whether the lamp works, and a button in each of
    /// the lamp's colours (named after its index) that gives the lamp that colour.
    /// </summary>
    public class RgbLampConsumerPanel : ElectricConsumerPanel
    {
        [SerializeField]
        private UISprite _colorButtonTemplate;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            var lamp = ShowParams["rgbLamp"] as ElectricHomeRgbLampInteractive;
            _colorButtonTemplate.gameObject.SetActive(false);
            for (int index = 0; index < lamp.Colors.Count; index++)
            {
                var button = Instantiate(_colorButtonTemplate, _colorButtonTemplate.transform.parent);
                button.name = index.ToString();
                button.gameObject.SetActive(true);
                var color = lamp.Colors[index];
                button.color = color;
                UIEventListener.Get(button.gameObject).onClick += go => lamp.SetColor(color);
            }
        }
    }
}
