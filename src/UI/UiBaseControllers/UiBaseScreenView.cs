using System.Collections.Generic;
using UI.UiHelpScripts.Tooltips;
using UnityEngine;

namespace UI.UiBaseControllers
{
    /// <summary>
    /// A whole screen the display manager shows by name. It is in one named mode at a time and
    /// remembers the mode before it; a mode may lock the player's movement.
    /// </summary>
    public class UiBaseScreenView : UiBaseWidget
    {
        public GameObject TooltipsRoot;

        public string ScreenMode { get; protected set; }

        public string PreviousScreenMode { get; protected set; }

        /// <summary>
        /// Read by the player's movement: while true, the player does not walk or turn.
        /// </summary>
        public bool LockMovement { get; protected set; }

        public virtual void SetScreenMode(string screenModeName)
        {
            PreviousScreenMode = ScreenMode;
            ScreenMode = screenModeName;
        }

        public virtual void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
        {
            if (ScreenMode != screenModeName)
            {
                SetScreenMode(screenModeName);
            }
        }

        public void SwitchToPreviousScreenMode()
        {
            SetScreenMode(PreviousScreenMode);
        }

        public virtual UIbaseTooltip ShowTooltip(UiTooltipType tooltipType, object dataModel, Dictionary<string, object> showParams)
        {
            return null;
        }
    }
}
