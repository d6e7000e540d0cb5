/*
 * Runs a safehouse terminal that teleports the player between safehouses in exchange for fuel.
 * Initialize or SetModel builds the fuel slot restricted to FuelItemName, and GetModel and
 * SetModel carry that slot through saves. Use opens the terminal panel with this component as its
 * model and remembers the player. TryTeleportPlayer works with the player captured by the most
 * recent Use, so Use must come first.
 */
namespace Controllers.World.Technics.SafeHouse
{
    using Characters.PlayerControllers;
    using InventoryData;
    using Models;
    using Models.Interactive.Electricity;
    using Models.Interactive.Interfaces;
    using Models.Items;
    using Models.SaveModels.NewSaveSystem;
    using Models.SaveModels.NewSaveSystem.StaticEnviroment;
    using UI.GameUi.GameDialogs;
    using UnityEngine;

    /// <summary>
    /// Контроллер сейфхауса. Нужен реализации общего механизма сохранения. Каждый сейфхаус индетифицируется
    /// по SafeHouseId.
    /// </summary>
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class SafeHouseTerminalController: GameObjectIndependentComponent, IBaseInteractive, IWorldHint
    {
        /// <summary>
        /// Other terminals are found by this id through the player's world interaction controller,
        /// and a terminal never teleports to its own id.
        /// </summary>
        public int SafeHouseId;

        /// <summary>
        /// Number of fuel items taken from FuelSlot for each teleport.
        /// </summary>
        public int TeleportPrice = 5;

        public string FuelItemName = "gasoline_cell";

        /// <summary>
        /// Where a player arriving from another terminal is placed.
        /// </summary>
        public Transform TeleportPoint;

        public ItemHolderSlot FuelSlot;

        public GameObject TeleportEffectPrefab;

        private PlayerViewController _player;

        public override ComponentOfSaveModel GetModel()
        {
            var _componentModel = new SafehouseTerminalSaveModelComponent();
            _componentModel.FuelSlotSaveModel = FuelSlot.GetModel();
            return _componentModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModelComponents)
        {
            var _componentSaveModel = saveModelComponents.GetComponentByType(SafehouseTerminalSaveModelComponent.StringName);

            var _currentSaveModel = _componentSaveModel as SafehouseTerminalSaveModelComponent;
            // If the saved components hold no terminal entry, the cast yields null and FuelSlot is
            // left unchanged.
            if (_currentSaveModel != null)
            {
                FuelSlot = new ItemHolderSlot(_currentSaveModel.FuelSlotSaveModel);
                // The rebuilt slot gets the fuel-only restriction set again here, as in
                // Initialize.
                FuelSlot.AllowedItemNames = new[] { FuelItemName };
            }
        }

        public override void Initialize(TemplateBase template)
        {
            FuelSlot = new ItemHolderSlot();
            FuelSlot.AllowedItemNames = new[] { FuelItemName };
        }

        /// <summary>
        /// Открывает интерфейс терминала.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            _player = pvc;
            if (_player != null)
            {
                _player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(
                    new System.Collections.Generic.Dictionary<string, object> {
                        { "custom_panel", "SafehouseTerminalPanel" },
                        { "custom_view_data", Controllers.MainManagers.ModelsManager.ModelsData.CustomPanelViews["safehouse_terminal_panel"] },
                        { "model", this }
                    });
            }

            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-terminal");
        }

        /// <summary>
        /// Пытается телепортировать игрока в указанный сейфхаус.
        /// </summary>
        public bool TryTeleportPlayer(int targetSafeHouseId)
        {
            if (SafeHouseId != targetSafeHouseId)
            {
                SafeHouseTerminalController _targetTerminal = _player.WorldInteractionController.
                    GetSafeHouseTerminalById(targetSafeHouseId);
                // Example: with TeleportPrice 5, a slot holding 7 fuel items passes and keeps 2
                // after removal, while one holding 4 fails and nothing is spent. A missing target
                // terminal also returns false.
                if (_targetTerminal != null && FuelSlot.HasItemAmount(FuelItemName) >= TeleportPrice)
                {
                    // Fuel is spent and the inventory closed before any effect starts, and
                    // movement stays locked until the unfill effect's callback unlocks it.
                    FuelSlot.RemoveItems(TeleportPrice, false);

                    _player.PlayerUiController.GameScreenView.ClosePlayerInventoryIfShowing();

                    GameManager.Instance.SoundManager.PlayGameFxForced("teleport_sound");
                    _player.PlayerMovementController.LockState = PlayerLockState.LockMovement;

                    GameObject _teleportEffectGo =
                        Instantiate(TeleportEffectPrefab, _player.CachedTransform.position, Quaternion.Euler(Vector3.up));

                    // The player and the spawned effect move to the target TeleportPoint only once
                    // the fill effect calls back. After that the effect's Animator, if it has one,
                    // gets its Finish flag.
                    _player.PlayerCameraFxController.ScreenEffects.ShowTeleportEffectFill(5f, 3f, () => {
                        _player.CachedTransform.position = _targetTerminal.TeleportPoint.position;
                        _teleportEffectGo.transform.position = _targetTerminal.TeleportPoint.position;

                        _player.PlayerCameraFxController.ScreenEffects.ShowTeleportEffectUnFill(5, 0, () => {
                            _player.PlayerMovementController.LockState = PlayerLockState.NotLocked;
                        });

                        var animator = _teleportEffectGo.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.SetBool("Finish", true);
                        }
                    });

                    return true;
                }
            }

            return false;
        }
    }
}
