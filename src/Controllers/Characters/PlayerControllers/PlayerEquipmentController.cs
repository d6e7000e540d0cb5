/*
 * Equip is the single path by which the held thing changes: it ends a running attack, stores the
 * new holder, rebuilds the placement preview and HUD mode, and drops auto-aim the new item can't
 * use. Attacks and reloads build a player action from its type name by reflection and hand it to
 * the player view, and the attack action calls back into Attack. While a construction template
 * exists, Update re-aims it each frame and records a placer or ground hit, which PlaceFromPreview
 * reads through PlaceItem. _hands gates attacks and reloads.
 */
using System;
using Controllers.Buildings;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using Models.MapConstructions;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// What the player holds: the quick-slot item, empty hands, or the car's or boat's controls, and
    /// an object carried in the arms. Attacking runs the held weapon's action from PlayerActions (the
    /// hands' when nothing is held); at its attack moment the auto-aim target, or whatever is in front
    /// within the weapon's range, takes the hit. A fire weapon spends a round of its ammo a shot and
    /// can be auto-aimed. With a construction piece or a ground item in hand its placement preview
    /// follows the view; the construction buttons turn it and switch the grid, and the place button
    /// puts the thing there and takes it from the inventory.
    /// </summary>
    public class PlayerEquipmentController : MonoBehaviour
    {
        /// <summary>
        /// Stands in as the attack item whenever the held item has no initialized weapon, so empty
        /// hands still have an attack action, ammo and range.
        /// </summary>
        private const string HandsItem = "simple_attack_item";
        /// <summary>
        /// Ray length in Attack when the attack item's weapon isn't initialized.
        /// </summary>
        private const float HandsRange = 2f;
        /// <summary>
        /// Longest ray for finding placers and the ground under a foundation preview.
        /// </summary>
        private const float BuildDistance = 5f;
        /// <summary>
        /// Degrees per rotate press for a ground item; 24 presses make a full 360° turn.
        /// </summary>
        private const float GroundItemRotationStep = 15f;

        /// <summary>
        /// Only Item allows attacking and reloading; Car and Boat block both.
        /// </summary>
        private enum Hands
        {
            Item,
            Car,
            Boat
        }

        private PlayerViewController _player;
        /// <summary>
        /// Never null: Equip replaces a null holder with ItemHolderNull.
        /// </summary>
        private ItemHolder _currentItem = ItemHolder.ItemHolderNull;
        /// <summary>
        /// Written only by TakeVehicleControls and read by BackToPreviousItem.
        /// </summary>
        private ItemHolder _previousItem = ItemHolder.ItemHolderNull;
        private Hands _hands;
        private GameObject _grabbedObject;
        /// <summary>
        /// Kept so AttackStopped clears the player's action only while it is still this one.
        /// </summary>
        private BasePlayerAction _attackAction;
        private ConstructionTemplate _constructionTemplate;
        private GroundPlacementRuntimePlaceSelector _groundPlacementSelector;
        /// <summary>
        /// Written by Update each frame and read by PlaceItem when the place button is pressed.
        /// </summary>
        private ConstructionPartPlacer _selectedPlacer;
        private bool _templateOnGround;
        /// <summary>
        /// Switched on whenever a new ground preview is created, toggled by SwitchGridMode.
        /// </summary>
        private bool _gridMode;

        public bool AutoAimEnabled
        {
            // With empty hands this falls back to the hands item's ammo, because AttackItem does.
            get { return _hands == Hands.Item && string.IsNullOrEmpty(AttackItem.Weapon.FireWeaponsProperties.Ammo) == false; }
        }

        public ItemHolder CurrentItem
        {
            get { return _currentItem; }
        }

        private ItemBase AttackItem
        {
            // A held item without an initialized weapon attacks with the hands item.
            get { return _currentItem.Item.Weapon.Initialized ? _currentItem.Item : ItemBasePool.GetItem(HandsItem); }
        }

        public void Initialize()
        {
            // Most members reach through _player, so this must run before any of them.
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
            // Set before Equip because Equip's auto-aim check reads _hands through AutoAimEnabled.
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
            // Unlike vehicle controls, this does not save the held item in _previousItem.
            SetEmptyHands();
        }

        public void EnableCurrentController()
        {
            // Re-equipping the same holder rebuilds its preview and HUD mode.
            Equip(_currentItem);
        }

        public void AttackStarted()
        {
            // Attacks are ignored in vehicles and under a full movement lock.
            if (_hands != Hands.Item || _player.PlayerMovementController.LockState == PlayerLockState.FullLock)
            {
                return;
            }

            // A weapon with no AttackAction name uses HandAttack.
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
            // The reset action replaces whatever action the player was running.
            _player.CurrentPlayerAction = _attackAction;
        }

        public void AttackStopped()
        {
            // A reload or other action started since the attack is left running.
            if (_player.CurrentPlayerAction == _attackAction)
            {
                _player.CurrentPlayerAction = null;
            }
        }

        public void Reload()
        {
            // Read from AttackItem, so empty hands use the hands item's reload action; nothing
            // happens outside item hands or with no name.
            string reloadAction = AttackItem.Weapon.ReloadAction;
            if (_hands == Hands.Item && string.IsNullOrEmpty(reloadAction) == false)
            {
                var action = CreateAction(reloadAction);
                action.Cyclic = false;
                action.Reset();
                _player.CurrentPlayerAction = action;
            }
        }

        /// <summary>
        /// Aiming a sniper rifle looks through its scope: the HUD shows the scope view while aiming.
        /// </summary>
        public void AutoAimChanged()
        {
            // Toggles auto-aim to the opposite of its current mode.
            if (_player.PlayerAutoAimController.AutoAimMode)
            {
                _player.PlayerAutoAimController.DisableAutoAim();
            }
            else
            {
                _player.PlayerAutoAimController.EnableAutoAim();
            }

            // Checked after the toggle, so the HUD follows the new mode.
            if (AttackItem.Weapon.AttackAction == typeof(SniperAttack).Name)
            {
                _player.PlayerUiController.GameScreenView.SetScreenMode(_player.PlayerAutoAimController.AutoAimMode ? "HUD_Sniper_Aim" : "HUD_Weapon");
            }
        }

        public void GrabItem(GameObject grabbedObject)
        {
            _grabbedObject = grabbedObject;
            // worldPositionStays true keeps the object where it is while it becomes a child of the
            // carry point.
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

            // The reference is dropped before placement, and the ground placement's result is what
            // the caller gets.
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

        public void RotatePlacementPreview()
        {
            // A construction template wins over a ground preview; only one exists at a time, since
            // ShowPlacementPreview creates at most one.
            if (_constructionTemplate != null)
            {
                _constructionTemplate.DoLocalRotate();
            }
            else if (_groundPlacementSelector != null)
            {
                _groundPlacementSelector.RotateTemplate(GroundItemRotationStep);
            }
        }

        public void SwitchGridMode()
        {
            // Grid mode applies only to ground previews; the HUD button is updated to the same
            // state.
            if (_groundPlacementSelector != null)
            {
                _gridMode = !_gridMode;
                _groundPlacementSelector.SetGridMode(_gridMode);
                _player.PlayerUiController.GameScreenView.ConstructionButtons.SetGridState(_gridMode);
            }
        }

        /// <summary>
        /// Places the held piece or ground item where the preview stands and takes one from the
        /// inventory; refused in a no-build zone and where it doesn't fit.
        /// </summary>
        public void PlaceFromPreview()
        {
            var item = _currentItem.Item;
            // When building is barred here, PlaceItem is not called, so nothing is placed and
            // nothing is removed.
            if (_player.WorldInteractionController.CanBuild == false || PlaceItem(item) == false)
            {
                return;
            }

            _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResource(item, 1);
            // Once the holder's amount is zero or less after removal, the hands are emptied, which
            // also removes the preview.
            if (_currentItem.Amount <= 0)
            {
                Equip(ItemHolder.ItemHolderNull);
            }
        }

        private bool PlaceItem(ItemBase item)
        {
            var constructionsManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager;
            // Cases are tried in order: detail piece with template, custom piece, then ground
            // item.
            if (_constructionTemplate != null)
            {
                // A placer found by Update wins over the ground; only the template's y rotation is
                // carried over.
                if (_selectedPlacer != null)
                {
                    constructionsManager.ConstructionManager.PlaceConstructionObjectOnSelectedPlacer(_selectedPlacer, item, _constructionTemplate.CachedTransform.eulerAngles.y);
                    return true;
                }

                // Ground placement needs Update to have put the template on terrain this frame;
                // position and rotation come from the template object.
                return _templateOnGround && constructionsManager.ConstructionManager.PlaceConstructionObjectFromTemplate(_constructionTemplate.gameObject, item) != null;
            }

            // Custom pieces get no template, so their placer is found by a ray at the moment of
            // the press.
            if (item.Construction.ConstructionCustomProperties.Initialized)
            {
                var customPlacer = FindPlacerInView<ConstructionCustomPartPlacer>();
                if (customPlacer == null || customPlacer.CanPlaceHere(item.Construction.ConstructionCustomProperties.ConstructionTypeName) == false)
                {
                    return false;
                }

                customPlacer.MainObject.PlaceCustomObject(item, customPlacer);
                return true;
            }

            if (_groundPlacementSelector != null && _groundPlacementSelector.CanPlaceHere())
            {
                var preview = _groundPlacementSelector.transform;
                // The preview's own position and Euler angles become the placed object's.
                constructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(item, preview.position, preview.eulerAngles);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A piece's preview stands on the free placer in view that takes its type; a foundation's
        /// also on the ground in view.
        /// </summary>
        private void Update()
        {
            // Runs each frame only while a construction template exists.
            if (_constructionTemplate == null)
            {
                return;
            }

            string typeName = _currentItem.Item.Construction.ConstructionDetailProperties.ConstructionTypeName;
            _selectedPlacer = FindPlacerInView<ConstructionPartPlacer>();
            // A placer that refuses this piece type is dropped, so a foundation can still fall
            // back to the ground.
            if (_selectedPlacer != null && _selectedPlacer.CanPlaceHere(typeName) == false)
            {
                _selectedPlacer = null;
            }

            // Cleared every frame so a foundation can't be placed after the view leaves the
            // terrain.
            _templateOnGround = false;
            RaycastHit hit;
            if (_selectedPlacer != null)
            {
                _constructionTemplate.SetCurrentPlacer(_selectedPlacer);
            }
            else if (typeName == ConstructionManager.GroundConstructionType
                     && _player.WorldInteractionController.RaycastIgnorePlayer(ViewRay(), out hit, BuildDistance) && hit.collider is TerrainCollider)
            {
                _constructionTemplate.CachedTransform.position = hit.point;
                _templateOnGround = true;
            }
        }

        private T FindPlacerInView<T>() where T : Component
        {
            RaycastHit hit;
            // The mask 1 << 8 = 256 tests only placer colliders, so other geometry doesn't stop
            // the ray; a hit placer without a T component gives null.
            return Physics.Raycast(ViewRay(), out hit, BuildDistance, 1 << ConstructionManager.PlacersLayer) ? hit.collider.GetComponent<T>() : null;
        }

        private Ray ViewRay()
        {
            // Rays start at the camera pivot and follow its forward direction.
            var eyes = _player.PlayerMovementController.CameraPivot;
            return new Ray(eyes.position, eyes.forward);
        }

        /// <summary>
        /// The held item's preview, and the HUD with the construction buttons while there is one, or
        /// with the weapon controls while a weapon is held.
        /// </summary>
        private void ShowPlacementPreview()
        {
            // The old preview always goes first, so switching items never leaves two.
            RemovePlacementPreview();
            var item = _currentItem.Item;
            var screen = _player.PlayerUiController.GameScreenView;
            string templatePrefab = item.PrefabsProperties.TemplatePrefab;
            // Custom pieces count as construction pieces for the HUD but get no preview object.
            bool constructionPiece = item.Construction.ConstructionDetailProperties.Initialized || item.Construction.ConstructionCustomProperties.Initialized;
            if (item.Construction.ConstructionDetailProperties.Initialized)
            {
                _constructionTemplate = AssetResourcesManager.InstantiateFromReference(templatePrefab).GetComponent<ConstructionTemplate>();
                _constructionTemplate.ResetRotation();
            }
            else if (constructionPiece == false && string.IsNullOrEmpty(templatePrefab) == false)
            {
                _groundPlacementSelector = AssetResourcesManager.InstantiateFromReference(templatePrefab).GetComponent<GroundPlacementRuntimePlaceSelector>();
                _groundPlacementSelector.Init(_player);
                // A new ground preview always starts in grid mode.
                _gridMode = true;
            }

            if (constructionPiece)
            {
                screen.SetScreenMode("HUD_Construction");
            }
            else if (_groundPlacementSelector != null)
            {
                screen.SetScreenMode("HUD_Groundplaced");
            }
            else if (item.Weapon.Initialized)
            {
                screen.SetScreenMode("HUD_Weapon");
            }
            else if (screen.ScreenMode == "HUD_Construction" || screen.ScreenMode == "HUD_Groundplaced"
                     || screen.ScreenMode == "HUD_Weapon" || screen.ScreenMode == "HUD_Sniper_Aim")
            {
                screen.SetScreenMode("HUD_Simple");
            }
        }

        private void RemovePlacementPreview()
        {
            if (_constructionTemplate != null)
            {
                // Unity destroys objects at the end of the frame, so the fields are nulled below
                // to stop checks seeing a dying preview.
                Destroy(_constructionTemplate.gameObject);
            }

            if (_groundPlacementSelector != null)
            {
                Destroy(_groundPlacementSelector.gameObject);
            }

            _constructionTemplate = null;
            _groundPlacementSelector = null;
            _selectedPlacer = null;
        }

        /// <summary>
        /// Previews are created at the scene root, not under the player, so they must be removed
        /// here.
        /// </summary>
        private void OnDestroy()
        {
            RemovePlacementPreview();
        }

        /// <summary>
        /// The hands go to the vehicle's controls, and the HUD shows that vehicle's control panel.
        /// </summary>
        private void TakeVehicleControls(Hands hands)
        {
            // Saved before emptying the hands so BackToPreviousItem can bring it back.
            _previousItem = _currentItem;
            // Equip runs first so the vehicle HUD set below replaces whatever mode
            // ShowPlacementPreview chose.
            Equip(ItemHolder.ItemHolderNull);
            _hands = hands;
            _player.PlayerUiController.GameScreenView.SetScreenMode(hands == Hands.Car ? "HUD_Car" : "HUD_Boat");
        }

        private void Equip(ItemHolder itemHolder)
        {
            // Ends any running attack before the held item changes.
            AttackStopped();
            _currentItem = itemHolder ?? ItemHolder.ItemHolderNull;
            ShowPlacementPreview();
            // Auto-aim is turned off when the new item can't use it; it is never turned on here.
            if (AutoAimEnabled == false && _player.PlayerAutoAimController.AutoAimMode)
            {
                _player.PlayerAutoAimController.DisableAutoAim();
            }
        }

        private BasePlayerAction CreateAction(string actionName)
        {
            // The action type is looked up by name in BasePlayerAction's namespace, e.g.
            // "HandAttack" → that namespace plus ".HandAttack"; an unknown name gives null from
            // GetType, and Activator.CreateInstance then throws.
            var action = (BasePlayerAction)Activator.CreateInstance(typeof(BasePlayerAction).Assembly.GetType(typeof(BasePlayerAction).Namespace + "." + actionName));
            action.Init();
            return action;
        }

        private void Attack()
        {
            var item = AttackItem;
            string ammo = item.Weapon.FireWeaponsProperties.Ammo;
            // The round is spent before a target is sought, so a miss still uses one; with no
            // round left nothing is hit.
            if (string.IsNullOrEmpty(ammo) == false && _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(ammo, 1) == false)
            {
                return;
            }

            IHitable target = null;
            var aimData = _player.PlayerAutoAimController.CurrentTargetAimData;
            // The auto-aim target is used only with the mode on and a target present; otherwise a
            // ray from the eyes decides.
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
                    // Searches the hit collider's object and its ancestors, so a child collider
                    // hits its parent's target.
                    target = hit.collider.GetComponentInParent<IHitable>();
                }
            }

            if (target != null)
            {
                // The message carries the player as source and the attack item used.
                target.Hit(HitMessage.Create(_player.ThisTarget, item));
            }
        }
    }
}
