using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Craft
{
    /// <summary>
    /// The craft part of the HUD: its marker shows while the player stands at a workbench.
    /// </summary>
    public class UiCraftViewHud : UiBaseWidget
    {
        public GameObject WorkbenchMarker;

        public void EnableWorkbenchMarker(bool isEnabled)
        {
            WorkbenchMarker.SetActive(isEnabled);
        }
    }
}
