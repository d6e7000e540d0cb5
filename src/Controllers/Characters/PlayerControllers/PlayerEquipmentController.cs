using System;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// What the player holds: the quick-slot item, empty hands, or the car's or boat's controls, and
    /// an object carried in the arms. Attacking runs the held weapon's action from PlayerActions (the
    /// hands' when nothing is held); at its attack moment the auto-aim target, or whatever is in front
    /// within the weapon's range, takes the hit. A fire weapon spends a round of its ammo a shot and
    /// can be auto-aimed.
    /// </summary>
    public class PlayerEquipmentController : MonoBehaviour
    {
        private const string HandsItem = "simple_attack_item";
        private const float HandsRange = 2f;

        private enum Hands
        {
            Item,
            Car,
            Boat
        }

        private PlayerViewController _player;
        private ItemHolder _currentItem = ItemHolder.ItemHolderNull;
        private ItemHolder _previousItem = ItemHolder.ItemHolderNull;
        private Hands _hands;
        private GameObject _grabbedObject;
        private BasePlayerAction _attackAction;

        public bool AutoAimEnabled
        {
            get { return _hands == Hands.Item && string.IsNullOrEmpty(AttackItem.Weapon.FireWeaponsProperties.Ammo) == false; }
        }

        private ItemBase AttackItem
        {
            get { return _currentItem.Item.Weapon.Initialized ? _currentItem.Item : ItemBasePool.GetItem(HandsItem); }
        }

        public void Initialize()
        {
            _player = GetComponent<PlayerViewController>();
        }

        /// <summary>
        /// A tap on the held item's slot puts it away; a tap on another takes that one.
        /// </summary>
        public void OnQuickSlotClicked(ItemHolder itemHolder)
        {
            Equip(itemHolder == _currentItem ? ItemHolder.ItemHolderNull : itemHolder);
        }

        public void SetEmptyHands()
        {
            _hands = Hands.Item;
            Equip(ItemHolder.ItemHolderNull);
        }

        public void SetCarHands()
        {
            TakeVehicleControls(Hands.Car);
        }

        public void SetBoatHands()
        {
            TakeVehicleControls(Hands.Boat);
        }

        public void BackToPreviousItem()
        {
            _hands = Hands.Item;
            Equip(_previousItem);
        }

        public void UnderwaterOn()
        {
            SetEmptyHands();
        }

        public void EnableCurrentController()
        {
            Equip(_currentItem);
        }

        public void AttackStarted()
        {
            if (_hands != Hands.Item || _player.PlayerMovementController.LockState == PlayerLockState.FullLock)
            {
                return;
            }

            _attackAction = CreateAction(AttackItem.Weapon.AttackAction ?? typeof(HandAttack).Name);
            var handAttack = _attackAction as HandAttack;
            if (handAttack != null)
            {
                handAttack.OnAttackTime = Attack;
            }
            else
            {
                _attackAction.OnAttackTime = Attack;
            }

            _attackAction.Reset();
            _player.CurrentPlayerAction = _attackAction;
        }

        public void AttackStopped()
        {
            if (_player.CurrentPlayerAction == _attackAction)
            {
                _player.CurrentPlayerAction = null;
            }
        }

        public void Reload()
        {
            string reloadAction = AttackItem.Weapon.ReloadAction;
            if (_hands == Hands.Item && string.IsNullOrEmpty(reloadAction) == false)
            {
                var action = CreateAction(reloadAction);
                action.Cyclic = false;
                action.Reset();
                _player.CurrentPlayerAction = action;
            }
        }

        public void AutoAimChanged()
        {
            if (_player.PlayerAutoAimController.AutoAimMode)
            {
                _player.PlayerAutoAimController.DisableAutoAim();
            }
            else
            {
                _player.PlayerAutoAimController.EnableAutoAim();
            }
        }

        public void GrabItem(GameObject grabbedObject)
        {
            _grabbedObject = grabbedObject;
            grabbedObject.transform.SetParent(_player.WorldInteractionController.CarryObjectPoint.transform, true);
        }

        /// <summary>
        /// Puts down the object carried in the arms; false when nothing is carried.
        /// </summary>
        public bool StopGrabItem()
        {
            if (_grabbedObject == null)
            {
                return false;
            }

            _grabbedObject.transform.SetParent(null, true);
            _grabbedObject = null;
            return _player.WorldInteractionController.PlaceMoveableItemToTheGround();
        }

        /// <summary>
        /// The player holds no world item in hand here, so there is none to drop.
        /// </summary>
        public bool StopGrabWorldItem()
        {
            return false;
        }

        private void TakeVehicleControls(Hands hands)
        {
            _previousItem = _currentItem;
            Equip(ItemHolder.ItemHolderNull);
            _hands = hands;
        }

        private void Equip(ItemHolder itemHolder)
        {
            AttackStopped();
            _currentItem = itemHolder ?? ItemHolder.ItemHolderNull;
            if (AutoAimEnabled == false && _player.PlayerAutoAimController.AutoAimMode)
            {
                _player.PlayerAutoAimController.DisableAutoAim();
            }
        }

        private BasePlayerAction CreateAction(string actionName)
        {
            var action = (BasePlayerAction)Activator.CreateInstance(typeof(BasePlayerAction).Assembly.GetType(typeof(BasePlayerAction).Namespace + "." + actionName));
            action.Init();
            return action;
        }

        private void Attack()
        {
            var item = AttackItem;
            string ammo = item.Weapon.FireWeaponsProperties.Ammo;
            if (string.IsNullOrEmpty(ammo) == false && _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(ammo, 1) == false)
            {
                return;
            }

            IHitable target = null;
            var aimData = _player.PlayerAutoAimController.CurrentTargetAimData;
            if (_player.PlayerAutoAimController.AutoAimMode && aimData.Target != null)
            {
                target = aimData.Target.Hitable;
            }
            else
            {
                var eyes = _player.PlayerMovementController.CameraPivot;
                RaycastHit hit;
                if (_player.WorldInteractionController.RaycastIgnorePlayer(new Ray(eyes.position, eyes.forward), out hit, item.Weapon.Initialized ? item.Weapon.Range : HandsRange))
                {
                    target = hit.collider.GetComponentInParent<IHitable>();
                }
            }

            if (target != null)
            {
                target.Hit(HitMessage.Create(_player.ThisTarget, item));
            }
        }
    }
}
