namespace UI.GameUi
{
    /// <summary>
    /// One step of the tutorial: the button it points at (by object name), its text, and the side
    /// its tip is placed on.
    /// </summary>
    public class TutorialData
    {
        public string ButtonName { get; set; }

        public string TutorialDesc { get; set; }

        public bool Left { get; set; }
    }
}
