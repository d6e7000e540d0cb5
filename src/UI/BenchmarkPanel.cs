using UI.UiBaseControllers;

namespace UI
{
    /// <summary>
    /// The benchmark's results dialog: the current frame rate, and the minimum, maximum and average
    /// of the idle and the fly-through stages. The fly-through's widget shows once that stage starts.
    /// </summary>
    public class BenchmarkPanel : UiBasePanelView
    {
        public UILabel CurrentFps;

        public UILabel IdleMinFps;
        public UILabel IdleMaxFps;
        public UILabel IdleAverageFps;

        public UIWidget DynamicStageWidget;
        public UILabel DynamicMinFps;
        public UILabel DynamicMaxFps;
        public UILabel DynamicAverageFps;
    }
}
