/*
 * An enum of tooltip kinds; ItemHolderTooltip is its only member.
 */
namespace UI.UiHelpScripts.Tooltips
{
    public enum UiTooltipType
    {
        ItemHolderTooltip
    }
}
