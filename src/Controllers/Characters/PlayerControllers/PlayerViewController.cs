/*
 * Unity view of the player that wires movement, equipment, auto-aim, input, world interaction,
 * camera effects, UI and a local nav-mesh builder during Initialize. ManualUpdate returns early
 * until Initialized is set, so Initialize must run first. Messages from the global player model
 * arrive through the model-view event link and are dispatched to update, destroy, death and
 * respawn handling. Hits come in through IHitable and are routed to PlayerStatsController. Water
 * and vehicle flags are kept in step between this view and the stats model.
 */
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.Map;
using Controllers.PlayerControls;
using Controllers.Target;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Controllers.World.Water;
using Models.Interactive;
using UI.GameUi.HUD;
using UnityEngine;
using ThirdParty.NavMeshComponents;

namespace Controllers.Characters.PlayerControllers
{
	public class PlayerViewController : MonoBehaviour, IModelViewSubscriber, IHitable
	{
		public GlobalPlayerController GlobalPlayer { get; private set; }
		
		public Transform CachedTransform { get; private set; }

		public ImTarget ThisTarget { get; private set; }

		public PlayerCameraFxController PlayerCameraFxController { get; private set; }

		public PlayerUiController PlayerUiController { get; private set; }

		public InputController InputController { get; protected set; }

		public PlayerMovementController PlayerMovementController { get; private set; }
		
		public PlayerWorldInteractionController WorldInteractionController { get; protected set; }

		public PlayerEquipmentController PlayerEquipmentController { get; private set; }

		public PlayerAutoAimController PlayerAutoAimController { get; private set; }
		
		public LocalNavMeshBuilder LocalNavMeshBuilder { get; private set; }
		
		public WaterVolumeController CurrentWaterVolumeController { get; private set; }
		
		public bool Initialized { get; private set; }
		
		public BasePlayerAction CurrentPlayerAction { get; set; }

		
		/// <summary>
		/// Order matters: SetGlobalPlayerController needs CachedTransform, and equipment is reset
		/// to empty hands only after the UI exists. Initialized is set last so frame updates stay
		/// no-ops until every part is built.
		/// </summary>
		public void Initialize()
		{
			CachedTransform = transform;
			ThisTarget = GetComponentInChildren<ImTarget>();
			SetGlobalPlayerController();

			PlayerMovementController = gameObject.GetComponent<PlayerMovementController>();
			PlayerMovementController.Initialize();

			PlayerCameraFxController = new PlayerCameraFxController();
			
			WorldInteractionController = new PlayerWorldInteractionController();
			
			InputController = new InputController();
            
			
			PlayerEquipmentController = gameObject.GetComponent<PlayerEquipmentController>();
			PlayerEquipmentController.Initialize();
			
			PlayerAutoAimController = gameObject.GetComponent<PlayerAutoAimController>();
			PlayerAutoAimController.Initialize(this);

			// The builder is a separate instantiated object that follows this transform;
			// ManualDestroy tears it down.
			LocalNavMeshBuilder = AssetResourcesManager.InstantiateFromReference("local_nav_mesh_builder").GetComponent<LocalNavMeshBuilder>();
			LocalNavMeshBuilder.Initialize();
			LocalNavMeshBuilder.FollowToAgent(CachedTransform);
			
			PlayerUiController = gameObject.AddComponent<PlayerUiController>();
			PlayerUiController.Initialize();
			PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();

			PlayerEquipmentController.SetEmptyHands();

			Initialized = true;
		}
		
		
		/// <summary>
		/// Copies the model's stored position and rotation onto the transform, then subscribes so
		/// the model's messages reach OnNewMessage.
		/// </summary>
		private void SetGlobalPlayerController()
		{
			GlobalPlayer = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
			CachedTransform.localPosition = GlobalPlayer.LocalPosition;
			CachedTransform.eulerAngles = GlobalPlayer.LocalRotation;

			GlobalPlayer.ModelViewEventLink.Subscribe(this);
		}

		/// <summary>
		/// Passing null leaves water mode. Entering or leaving a volume always starts out not
		/// underwater.
		/// </summary>
		public void SetWaterVolume(WaterVolumeController controller)
		{
			CurrentWaterVolumeController = controller;
			PlayerMovementController.InWaterMode = controller != null;
			SetUnderwaterMode(false);
		}

		public void SetUnderwaterMode(bool underWater)
		{
			// This stats flag is what PlayerStatsController.ManualUpdate passes on to live stats
			// each frame.
			GlobalPlayer.PlayerStatsController.IsUnderWater = underWater;
			PlayerMovementController.UnderWaterMode = underWater;

			if (underWater)
			{
				WorldInteractionController.UnderwaterOn();
				PlayerEquipmentController.UnderwaterOn();
				SoundManager.Instance.PlayGameFx("underwater_sounds", 0.1f, 1f, true);
			}
			else
			{
				SoundManager.Instance.StopGameFx("underwater_sounds", 0);
			}

			if (CurrentWaterVolumeController != null)
			{
				// The surface mesh is hidden while the camera is underwater and shown again on
				// leaving.
				CurrentWaterVolumeController.EnableWaterMesh(!underWater);
			}
		}

		/// <summary>
		/// For "on_manual_update" the body must be a boxed float, or the cast throws; unknown types
		/// are ignored.
		/// </summary>
		public void OnNewMessage(string type, object body = null)
		{
			if(type == "on_manual_update")
				ManualUpdate((float)body);
			else if(type == "on_manual_destroy")
				ManualDestroy();
			else if (type == "on_player_death")
				OnDeath();
			else if (type == "on_player_respawn")
				OnRespawn();
		}

		public void OnDamaged()
		{
			SoundManager.Instance.PlayGameFx("player_hurt");
			PlayerUiController.ShowDamageEffect();
		}

		/// <summary>
		/// The backpack is spawned and the game saved before leaving any vehicle and switching to
		/// the death HUD. Movement then stays fully locked until respawn unlocks it.
		/// </summary>
		public void OnDeath()
		{
			MainGameLogicManager mainGameLogic = GameManager.Instance.DataManager.MainGameLogic;
			mainGameLogic.LevelManager.PlayerBagSpawnController.SpawnNewPlayerBackpack();
			mainGameLogic.SaveLoadManager.SaveGame(false);

			if (GlobalPlayer.PlayerStatsController.IsInsideVehicle)
				WorldInteractionController.ExitFromCurrentVehicle();

			if(PlayerMovementController.UnderWaterMode)
				SoundManager.Instance.StopGameFx("underwater_sounds", 0);
			
			PlayerUiController.GameScreenView.SetScreenMode("HUD_Death");
			PlayerMovementController.LockState = PlayerLockState.FullLock;
			PlayerCameraFxController.ShowDeathAnimation();
		}
		
		/// <summary>
		/// Resets stats to defaults, restores the simple HUD and unlocks movement, which also stops
		/// any attack. It then moves the player to the scene's default spawn point.
		/// </summary>
		public void OnRespawn()
		{
			GlobalPlayer.PlayerStatsController.LiveStats.SetDefaultValues();
			PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
			PlayerCameraFxController.ResetCameraRotation();
			LockMovement(false);
			PlaceOnDefaultPosition();
		}


		/// <summary>
		/// Update order: interaction, current action, movement, input and auto-aim. The resulting
		/// transform is then pushed to the global model before the nav-mesh builder updates.
		/// </summary>
		protected void ManualUpdate(float deltaTime)
		{
            if (!Initialized) return;

			WorldInteractionController.ManualUpdate(deltaTime);
			UpdatePlayerActions(deltaTime);
			PlayerMovementController.ManualUpdate(deltaTime);
			InputController.ManualUpdate(deltaTime);
			PlayerAutoAimController.ManualUpdate(deltaTime);
			GlobalPlayer.UpdateLocalPosition(CachedTransform.position, CachedTransform.localEulerAngles);
			LocalNavMeshBuilder.ManualUpdate(deltaTime);
		}

		private void UpdatePlayerActions(float deltaTime)
		{
			if(CurrentPlayerAction != null)
				CurrentPlayerAction.ManualUpdate(deltaTime);
		}

		public void LockMovement(bool enableLock)
		{
			PlayerMovementController.LockState = enableLock ? PlayerLockState.FullLock : PlayerLockState.NotLocked;
            PlayerEquipmentController.AttackStopped();
        }

		public void UseItem(ItemHolder itemHolder)
		{
			PlayerEquipmentController.OnQuickSlotClicked(itemHolder);
		}

		#region IHitable implementations

		/// <summary>
		/// Hits on a dead player are ignored. Hurt feedback plays only if the player survives the
		/// hit; a killing blow is left to the death message.
		/// </summary>
		public void MakeDamage(float damage)
		{
            if (GlobalPlayer.PlayerStatsController.LiveStats.IsDead)
                return;

			GlobalPlayer.PlayerStatsController.MakeDamage(damage);
			if (!GlobalPlayer.PlayerStatsController.LiveStats.IsDead)
				OnDamaged();
		}

		#endregion


		
		public void SetWorkbench(WorkbenchController workbenchController)
		{
			GlobalPlayer.CraftController.SetWorkbench(workbenchController);
			PlayerUiController.EnableWorkbenchMarker(true);
		}

		public void UnsetWorkbench(WorkbenchController workbenchController)
		{
			GlobalPlayer.CraftController.UnsetWorkbench(workbenchController);
			PlayerUiController.EnableWorkbenchMarker(false);
		}

		public void PlaceOnDefaultPosition()
		{
			CachedTransform.position = GameManager.Instance.DataManager.MainGameLogic.LevelManager.GetDefaultSpawnPositionOnCurrentScene();
		}
		

		public void ManualDestroy()
		{
			// Unsubscribe first so no further model messages reach the view being destroyed.
			GlobalPlayer.ModelViewEventLink.Unsubscribe(this);

			if (LocalNavMeshBuilder != null)
			{
				LocalNavMeshBuilder.ManualDestroy();
			}
			
			Destroy(gameObject);
		}

        # region IHitable implementation

        public void Hit(HitMessage message)
        {
            // Damage is the item's damage points times the hit coefficient, e.g. 20 × 1.5 = 30,
            // before equipment resistance.
            MakeDamage(message.Item.BaseProperties.DamagePoints * message.DamageCoeff);
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public float GetMaxHp()
        {
            return GlobalPlayer.PlayerStatsController.LiveStats.Health.MaxValue;
        }

        public float GetCurrentHp()
        {
            return GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue;
        }

        public bool NeedShowDamage()
        {
            return false;
        }

        public void SetMaxHp(float newHp)
        {

        }

        public void SetCurrentHp(float hp)
        {

        }

        public bool IsAlive()
        {
            // Judged from current health above zero rather than from the IsDead flag.
            return GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue > 0;
        }

        #endregion
    }
}
