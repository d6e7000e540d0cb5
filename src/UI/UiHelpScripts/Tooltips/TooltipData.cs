namespace UI.UiHelpScripts.Tooltips
{
    /// <summary>
    /// The text a tooltip shows: a title and a description.
    /// </summary>
    public class TooltipData
    {
        public string Title { get; set; }

        public string Desc { get; set; }
    }
}
