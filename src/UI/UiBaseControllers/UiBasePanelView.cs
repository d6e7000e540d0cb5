using System.Collections.Generic;
using UnityEngine;

namespace UI.UiBaseControllers
{
    /// <summary>
    /// A view the display manager shows by name: it gets its parameters before it initialises, and
    /// is shown and hidden through its root.
    /// </summary>
    public class UiBasePanelView : UiBaseWidget
    {
        public Dictionary<string, object> ShowParams { get; private set; }

        public bool IsShowing
        {
            get { return Root != null && Root.activeSelf; }
        }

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

        /// <summary>
        /// Lays the panel over the given widget: the panel's root takes its position and, when both
        /// are widgets, its size.
        /// </summary>
        public void SetAnchorsToWidgetAndRescaleSize(Transform widgetTransform)
        {
            Root.transform.position = widgetTransform.position;
            var widget = widgetTransform.GetComponent<UIWidget>();
            var rootWidget = Root.GetComponent<UIWidget>();
            if (widget != null && rootWidget != null)
            {
                rootWidget.width = widget.width;
                rootWidget.height = widget.height;
            }
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
