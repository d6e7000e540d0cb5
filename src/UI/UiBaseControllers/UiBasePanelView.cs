using System.Collections.Generic;

namespace UI.UiBaseControllers
{
    /// <summary>
    /// A view the display manager shows by name: it gets its parameters before it initialises, and
    /// is shown and hidden through its root.
    /// </summary>
    public class UiBasePanelView : UiBaseWidget
    {
        public Dictionary<string, object> ShowParams { get; private set; }

        public void Initialize(Dictionary<string, object> showParams)
        {
            ShowParams = showParams;
            Initialize();
        }

        public void Show()
        {
            Enable();
            OnShow();
        }

        public void Hide()
        {
            Disable();
            OnHide();
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
