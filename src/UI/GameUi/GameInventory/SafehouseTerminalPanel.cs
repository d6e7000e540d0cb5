using Controllers.World.Technics.SafeHouse;
using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The safe-house terminal's panel, shown as the "SafehouseTerminalPanel" custom panel with the
    /// terminal as "model": choosing another terminal asks the terminal to teleport the player.
    /// </summary>
    public class SafehouseTerminalPanel : UiBasePanelView
    {
        private SafeHouseTerminalController _terminal;

        protected override void OnInitialize()
        {
            _terminal = ShowParams["model"] as SafeHouseTerminalController;
        }

        /// <summary>
        /// The terminal refuses a teleport to itself, to an unknown terminal or without enough
        /// fuel; a refused teleport leaves the panel open.
        /// </summary>
        public bool OnTeleportButtonClicked(int targetSafeHouseId)
        {
            return _terminal.TryTeleportPlayer(targetSafeHouseId);
        }
    }
}
