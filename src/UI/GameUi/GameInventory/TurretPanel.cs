using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.Mechanics.Turret;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The turret's panel, shown as the "TurretPanel" custom panel with the turret as "controller"
    /// and its ammo slot as "inventory": a toggle for each kind of target (animals, predators,
    /// humans, enemies, in the order the turret numbers them) whose "Check" mark shows while the
    /// turret shoots that kind, the ammo slot, and an upgrade button, shown while the item in the
    /// slot can upgrade the turret.
    /// </summary>
    public class TurretPanel : UiBasePanelView, IModelViewSubscriber
    {
        [SerializeField]
        private GameObject[] _targetKindToggles;
        [SerializeField]
        private ItemHolderSlotViewController _ammoSlotView;
        [SerializeField]
        private GameObject _upgradeButton;

        private TurretController _turret;
        private Inventory _ammoInventory;

        protected override void OnInitialize()
        {
            _turret = ShowParams["controller"] as TurretController;
            _ammoInventory = ShowParams["inventory"] as Inventory;
            _ammoSlotView.Initialize();
            _ammoSlotView.SetInventorySlot(_ammoInventory, 0);
            _ammoInventory.OnChange += Refresh;

            for (int index = 0; index < _targetKindToggles.Length; index++)
            {
                int targetKind = index;
                UIEventListener.Get(_targetKindToggles[index]).onClick += go => OnTargetKindClicked(targetKind);
            }

            _upgradeButton.SetActive(false);
            UIEventListener.Get(_upgradeButton).onClick += go => _turret.Upgrade();
            _turret.ModelViewEventLink.Subscribe(this);
            Refresh();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "upgrade_state_changed")
            {
                _upgradeButton.SetActive((bool)body);
            }
        }

        private void OnTargetKindClicked(int targetKind)
        {
            _turret.OnTargetSettingsChangedAction(targetKind);
            Refresh();
        }

        private void Refresh()
        {
            var finder = _turret.TargetFinder;
            var enabledKinds = new[] { finder.FindAnimals, finder.FindPredatorAnimals, finder.FindHumanoids, finder.FindEnemyHumanoids };
            for (int index = 0; index < _targetKindToggles.Length; index++)
            {
                _targetKindToggles[index].transform.Find("Check").gameObject.SetActive(enabledKinds[index]);
            }

            _ammoSlotView.UpdateView();
        }

        private void OnDestroy()
        {
            if (_turret != null)
            {
                _turret.ModelViewEventLink.Unsubscribe(this);
                _ammoInventory.OnChange -= Refresh;
            }
        }
    }
}
