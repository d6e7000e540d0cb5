using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;

namespace UI.GameUi.Craft.Base
{
    /// <summary>
    /// The craft panel's entry for one craftable item; choosing it selects the item for crafting.
    /// </summary>
    public class UiCraftableItemView : UiBaseWidget
    {
        public CraftableItem Item { get; private set; }

        public void SetItem(CraftableItem item)
        {
            Item = item;
        }

        public void Select()
        {
            GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController.SetCraftableItem(Item);
        }
    }
}
