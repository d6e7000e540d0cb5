using UI.UiBaseControllers;
using UnityEngine;

namespace UI.UiHelpScripts.Tooltips
{
    /// <summary>
    /// A tooltip of one type: it shows the title and description of its data and is placed at a
    /// point of the screen.
    /// </summary>
    public class UIbaseTooltip : UiBaseWidget
    {
        [SerializeField]
        private UILabel _titleLabel;
        [SerializeField]
        private UILabel _descLabel;

        public UiTooltipType TooltipType { get; private set; }

        public void SetDataContext(UiTooltipType tooltipType, object dataModel)
        {
            TooltipType = tooltipType;
            var tooltipData = dataModel as TooltipData;
            _titleLabel.text = tooltipData != null ? tooltipData.Title : string.Empty;
            _descLabel.text = tooltipData != null ? tooltipData.Desc : string.Empty;
        }

        /// <summary>
        /// Places the tooltip at the given world position.
        /// </summary>
        public void Reposition(Vector3 position)
        {
            Root.transform.position = position;
        }
    }
}
