/*
 * Handles the player's contact with the scene: picking up ground items, using or drinking from
 * what is under the screen centre, and carrying movable objects. It also handles entering and
 * leaving cars and boats, and tracks whether building is allowed where the player stands. The
 * constructor caches the level's player view and scans the scene once for no-construction
 * colliders, carry points, fuel zones and safe-house terminals. ManualUpdate runs each frame from
 * the view controller and refreshes the nearby item, the zone check, the centre hint and the timed
 * use button. A short press of the use button calls UseButtonClicked; holding it past the
 * threshold takes the long-tap path.
 */
using System.Collections.Generic;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.GasStations;
using Controllers.World.Technics;
using Controllers.World.Technics.SafeHouse;
using Controllers.World.Water;
using Controllers.World.Boats;
using Models.Interactive;
using Models.Interactive.Interfaces;
using UI.GameUi.HUD;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
	public class PlayerWorldInteractionController
	{
		/// <summary>
		/// Set only while empty by UpdateNearWorldItem, and cleared by distance, by
		/// ResetNearWorldItem or after it is grabbed.
		/// </summary>
		public WorldItem NearWorldItem;
		
		public SceneCarViewController CarViewController { get; set; }

		public SceneBoatViewController SceneBoatViewController { get; set; }
        
		public GameObject CarryObjectPoint;
		public GameObject InHandWorldObjectPoint;
		
		public Vector3 UsePoint { get; set; }

		public bool CanBuild { get; private set; }
		
		
		/// <summary>
		/// Keyed by SafeHouseId; if two terminals share an id, the last one found wins.
		/// </summary>
		private Dictionary<int, SafeHouseTerminalController> _safeHouseTerminals;

		/// <summary>
		/// Filled once in the constructor; FindObjectsOfType returns only active objects present at
		/// that moment.
		/// </summary>
		List<Collider>	_noConstructionZoneColliders 	= new List<Collider>();
		private IMoveable _currentMoveableObj;

		private bool _useButtonPressed;
		private float _useButtonPressTime;

		/// <summary>
		/// Hold time in seconds for a long tap, also used as the denominator of the button fill.
		/// </summary>
		private const float UseButtonPressTreshold = 1;
		/// <summary>
		/// Reach in world units shared by use, hint and long-tap raycasts.
		/// </summary>
		private const float USE_OBJECT_DISTANCE = 5;
		
		/// <summary>
		/// Countdown timers that start at 1, so the first zone check and hint raycast happen after
		/// about a second.
		/// </summary>
		private float _constructionZoneCheckTimer = 1;
		private float _interactiveObjHintRaycastTimer = 1;
		
		private PlayerViewController _player;

		public PlayerWorldInteractionController()
		{
			_player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;

			FindAllNoConstructionZones();
			FindObjectCarryPoint();
			InitializeFuelZones();
			InitializeSafeHouseTerminals();
		}
		
		private void InitializeSafeHouseTerminals()
		{
			_safeHouseTerminals = new Dictionary<int, SafeHouseTerminalController>();

			var terminals = Object.FindObjectsOfType<SafeHouseTerminalController>();

			for (int i = 0; i < terminals.Length; i++)
			{
				// Indexer assignment overwrites a duplicate id instead of throwing as Add would.
				_safeHouseTerminals[terminals[i].SafeHouseId] = terminals[i];
			}
		}

		public SafeHouseTerminalController GetSafeHouseTerminalById(int id)
		{
			return _safeHouseTerminals.ContainsKey(id) ? _safeHouseTerminals[id] : null;
		}

		private void InitializeFuelZones()
		{
			var controllers = Object.FindObjectsOfType<FuelCarZoneController>();
			foreach (var c in controllers)
			{
				c.Initialize(_player);
			}
		}

		/// <summary>
		/// Ищет все зоны в которых нельзя строить (например: попадающие в площади камней, деревьев и т.д.)
		/// </summary>
		private void FindAllNoConstructionZones()
		{
			NoConstructionZoneController[] noConstructionZones = Object.FindObjectsOfType<NoConstructionZoneController>();
			foreach (NoConstructionZoneController noConstructionZone in noConstructionZones)
			{
                Collider collider = noConstructionZone.GetComponent<Collider>();
				if (collider != null)
                {
                    _noConstructionZoneColliders.Add(collider);
                }
			}
		}

		/// <summary>
		/// If several markers have the same part, the last one visited wins; with none, the point
		/// stays null.
		/// </summary>
		private void FindObjectCarryPoint()
		{
			PlayerPartMarker[] playerObjectMarkers = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();
			foreach (PlayerPartMarker marker in playerObjectMarkers)
			{
				if (marker.PlayerPart == PlayerPart.Base)
				{
					CarryObjectPoint = marker.gameObject;
				}
				
				if (marker.PlayerPart == PlayerPart.InHandWorldItemPoint)
				{
					InHandWorldObjectPoint = marker.gameObject;
				}
			}
		}
		
		/// <summary>
		/// Temporarily disables the character controller so the ray ignores the player's own
		/// collider. It then restores the previous enabled state, which matters in vehicles where
		/// the controller is already off.
		/// </summary>
		public bool RaycastIgnorePlayer(Ray ray, out RaycastHit hitInfo, float dist)
		{
			bool playerCollideEnabled = _player.PlayerMovementController.CharacterController.enabled;

			_player.PlayerMovementController.CharacterController.enabled = false;
			bool res = Physics.Raycast(ray, out hitInfo, dist);
			_player.PlayerMovementController.CharacterController.enabled = playerCollideEnabled;

			return res;
		}

		/// <summary>
		/// Releasing a held item or world item takes priority, and such a press does nothing else.
		/// Otherwise a ray is cast from the viewport centre.
		/// </summary>
		public void UseButtonClicked()
		{
			if(_player.PlayerEquipmentController.StopGrabItem())
				return;

			if(_player.PlayerEquipmentController.StopGrabWorldItem())
				return;

			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f));
            RaycastHit hit;
            if (RaycastIgnorePlayer(ray, out hit, USE_OBJECT_DISTANCE) && hit.collider != null)
            {
				GameObject hitObject = hit.collider.gameObject;
                UsePoint = hit.point;

                // Using an object wins over picking it up.
                if (TryUseObject(hitObject))
                    return;

				TryToPickUpObject(hitObject);
			}
		}

		/// <summary>
		/// Keeps the first reported item; a new one is accepted only after the current one is
		/// cleared, and items without a holder are ignored.
		/// </summary>
		public void UpdateNearWorldItem(float sqrDistance, WorldItem worldItem)
		{
			if(NearWorldItem == null && worldItem.ItemHolder != null)
				NearWorldItem = worldItem;
		}

		public void ResetNearWorldItem(WorldItem worldItem)
		{
			if (NearWorldItem != null && NearWorldItem == worldItem)
			{
				NearWorldItem = null;
				
				UpdatePickUpWorldItemButton();
			}
		}

		public bool PlaceMoveableItemToTheGround()
		{
			if(_currentMoveableObj != null)
			{
				_currentMoveableObj.Place();
				_currentMoveableObj = null;
				return true;
			}
			return false;
		}


		public void UpdateCurrentNearestWorldItem()
		{
			// 30 is a squared distance, about 5.5 world units.
			if (NearWorldItem != null && NearWorldItem.SqrDistToPlayer > 30.0f)
			{
				NearWorldItem = null;
			}

			UpdatePickUpWorldItemButton();
		}

		private IBaseInteractive GetInteractiveObject(GameObject mainGameObject)
		{
			return mainGameObject.GetComponent<IBaseInteractive>();
		}

		private WaterVolumeController GetWaterController(GameObject mainGameObject)
		{
			return mainGameObject.GetComponent<WaterVolumeController>();
		}

		/// <summary>
		/// Checks run in order: locked usable, then interactive, then water. An interactive object
		/// whose Use returns false still counts as handled and shows a three-second notification.
		/// </summary>
		private bool TryUseObject(GameObject obj)
		{
			LockedUsableObject lockedUsableObject = obj.GetComponent<LockedUsableObject>();
			if (lockedUsableObject != null)
			{
				lockedUsableObject.OnPlayerUseObject();
				return true;
			}
			
			IBaseInteractive interactiveObject = GetInteractiveObject(obj);
			if (interactiveObject != null)
			{
				if (!interactiveObject.Use(_player))
				{
					_player.PlayerUiController.ShowNotification(Localization.Get("ui-dont_have_skills_to_use"), 3);
				}
				
				return true;
			}
			
			//dring water
			WaterVolumeController waterController = GetWaterController(obj);
			if (waterController != null)
			{
                PlayerLiveStatsController statsController = _player.GlobalPlayer.PlayerStatsController.LiveStats;
                // Fresh water fills thirst to its maximum. Other water passes −10% of the maximum
                // to UpdateStat, e.g. −10 when the maximum is 100.
                if (waterController.FreshWater)
                {
                    statsController.Thirst.CurrentValue = statsController.Thirst.MaxValue;
                }
				else
				{
					statsController.Thirst.UpdateStat(statsController.Thirst.MaxValue * -0.1f);
				}

                SoundManager.Instance.PlayGameFx("drink_water");
                return true;
			}

			return false;
		}

		private bool TryToPickUpObject(GameObject obj)
		{
			WorldItem worldItem = obj.GetComponent<WorldItem>();
			if (worldItem != null)
			{
				GrabWorldItem(worldItem);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Throttled to once per second. The text is cleared first so the hint vanishes when
		/// nothing is hit. With no main camera the timer stays negative and the check retries next
		/// frame.
		/// </summary>
		public void UpdateInteractiveObjectTextHint(float deltaTime)
		{
			if (_interactiveObjHintRaycastTimer < 0 && Camera.main != null)
			{
				_player.PlayerUiController.SetCenterInfoText(string.Empty);
				Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f));
				RaycastHit hit;
				if (RaycastIgnorePlayer(ray, out hit, USE_OBJECT_DISTANCE) && hit.collider != null)
				{
					GameObject hitObject = hit.collider.gameObject;
					ShowObjectHintByCenterScreenText(hitObject);
				}

				_interactiveObjHintRaycastTimer = 1;
			}
			else
			{
				_interactiveObjHintRaycastTimer -= deltaTime;
			}
		}

		private void ShowObjectHintByCenterScreenText(GameObject targetGo)
		{
			IWorldHint worldHint = targetGo.GetComponent<IWorldHint>();
			if (worldHint != null)
			{
				_player.PlayerUiController.SetCenterInfoText(worldHint.GetHint());
			}
		}

		/// <summary>
		/// Runs every 3 seconds after the first check. Collider bounds are axis-aligned boxes, so
		/// the test is coarse, and the first box containing the player disables building.
		/// </summary>
		public void UpdateNoConstructionZone(float timeDelta)
		{
			_constructionZoneCheckTimer -= timeDelta;
			
			if (_constructionZoneCheckTimer <= 0)
			{
				_constructionZoneCheckTimer = 3.0f;
				foreach (Collider c in _noConstructionZoneColliders)
				{
					if (c.bounds.Contains(_player.CachedTransform.position))
					{
						CanBuild = false;
                        EnableNoConstructionUiMarker(true);
                        return;
					}
				}

				CanBuild = true;
                EnableNoConstructionUiMarker(false);
            }
           
		}

        private void EnableNoConstructionUiMarker(bool isEnabled)
        {
            if (_player != null && _player.PlayerUiController != null)
            {
                _player.PlayerUiController.EnableNoConstructionMarker(isEnabled);
            }
        }

        private void UpdatePickUpWorldItemButton()
        {
			if (_player != null && _player.PlayerUiController != null)
			{
				// Null is passed when there is no nearby item or it has no holder.
				_player.PlayerUiController.UpdateGetItemButton(NearWorldItem == null || NearWorldItem.ItemHolder == null ? null : NearWorldItem.ItemHolder.Item);
			}
		}



		/// <summary>
		/// Parents the player to the seat with a zeroed local pose. Disabling the character
		/// controller keeps it from fighting the parent's motion.
		/// </summary>
		public void EnterCar(SceneCarViewController carViewController)
		{
			CarViewController = carViewController;

			_player.CachedTransform.parent = CarViewController.PlayerPlaceInCar.transform;
			_player.CachedTransform.localPosition = Vector3.zero;
			_player.CachedTransform.localRotation = Quaternion.identity;
			_player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
			_player.PlayerCameraFxController.MainCameraShaking.IsShaking = false;
			_player.PlayerMovementController.CharacterController.enabled = false;
			_player.PlayerMovementController.ResetJumpVelocity();
			_player.PlayerEquipmentController.SetCarHands();
			
			_player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = true;
		}

		public void ExitCar()
		{
			Vector3 exitPosition = CarViewController.ExitPoint.transform.position;

			// Raises the exit above the terrain when it lies less than 0.5 above the ground. For
			// example, exit y 10 over terrain 9.8 gives 9.8 > 9.5, so y becomes 12.3.
			float terrainHeight = Terrain.activeTerrain.SampleHeight(exitPosition);
			if (terrainHeight > exitPosition.y - 0.5f)
				exitPosition.y = terrainHeight + 0.5f + 2.0f;

			// Unparent first so the world position set next is not relative to the car.
			_player.CachedTransform.parent = null;

			_player.CachedTransform.position = exitPosition;
			_player.CachedTransform.localRotation = Quaternion.identity;
			_player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
			
			_player.PlayerMovementController.CharacterController.enabled = true;

			// The engine is turned off before the car reference is cleared.
			var engineController = CarViewController.GetGlobalModel().EngineController;
			engineController.TurnOff();
			
			CarViewController = null;

			_player.PlayerEquipmentController.BackToPreviousItem();
			
			_player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = false;
		}

		public void EnterBoat(SceneBoatViewController sceneBoatViewController)
		{
			SceneBoatViewController = sceneBoatViewController;

			_player.CachedTransform.parent = SceneBoatViewController.PlayerPlaceInBoat.transform;
			_player.CachedTransform.localPosition = Vector3.zero;
			_player.CachedTransform.localRotation = Quaternion.identity;
			_player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
			_player.PlayerMovementController.CharacterController.enabled = false;
			_player.PlayerMovementController.ResetJumpVelocity();
			_player.PlayerEquipmentController.SetBoatHands();

			_player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = true;
		}

		/// <summary>
		/// Uses the boat's exit point directly, with no terrain height adjustment.
		/// </summary>
		public void ExitBoat()
		{
			_player.CachedTransform.parent = null;
			_player.CachedTransform.position = SceneBoatViewController.ExitPoint.transform.position;
			_player.CachedTransform.localRotation = Quaternion.identity;
			_player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;

			_player.PlayerMovementController.CharacterController.enabled = true;

			SceneBoatViewController.TurnOffEngine();
			SceneBoatViewController = null;

			_player.PlayerEquipmentController.BackToPreviousItem();
			
			_player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = false;
		}

		/// <summary>
		/// A car is checked before a boat; with neither set, nothing happens.
		/// </summary>
		public void ExitFromCurrentVehicle()
		{
			if (CarViewController != null)
				ExitCar();

			else if (SceneBoatViewController != null)
				ExitBoat();
		}

		public bool IsPlayerInsideTransport()
		{
			return _player.GlobalPlayer.PlayerStatsController.IsInsideVehicle;
		}
		
		
		public void GetItemFromGroundButtonClicked()
		{
			if (NearWorldItem != null)
			{
				GrabWorldItem(NearWorldItem);
			}
		}
		

		public void ManualUpdate(float deltaTime)
		{
			UpdateCurrentNearestWorldItem();
			UpdateNoConstructionZone(deltaTime);
			UpdateInteractiveObjectTextHint(deltaTime);
			UpdateUseButton(deltaTime);
		}

		/// <summary>
		/// While the button is pressed, time accumulates. Passing the threshold fires the long tap
		/// and clears both fields so the release does not also click. A release with time above
		/// zero is a short click, e.g. held 0.4 seconds.
		/// </summary>
		private void UpdateUseButton(float deltaTime)
		{
			if(_useButtonPressed)
			{
				_useButtonPressTime += deltaTime;
				if(_useButtonPressTime > UseButtonPressTreshold)
				{
					OnLongTap();
					_useButtonPressTime = 0;
					_useButtonPressed = false;
				}
				UpdateUseButtonFillAmount();
				return;
			}

			if(_useButtonPressTime > 0)
			{
				UseButtonClicked();
				_useButtonPressTime = 0;
				UpdateUseButtonFillAmount();
			}
		}

		private void UpdateUseButtonFillAmount()
		{
			// Fill ratio, e.g. 0.4 seconds held over a 1-second threshold gives 0.4.
			_player.PlayerUiController.GameScreenView.ActionButtons.UseButton.FillSprite.fillAmount = _useButtonPressTime / UseButtonPressTreshold;
		}

		private void OnLongTap()
		{
			// A long tap while carrying something places it instead of raycasting.
			if (_currentMoveableObj!=null)
			{
				_currentMoveableObj.Place();
				_currentMoveableObj = null;
				return;
			}
			
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f));
			RaycastHit hit;
			if (RaycastIgnorePlayer(ray, out hit, USE_OBJECT_DISTANCE) && hit.collider != null)
			{
				GameObject hitObject = hit.collider.gameObject;
				_player.PlayerUiController.SetCenterInfoText(string.Empty);
				var longTapObj = hitObject.GetComponent<ILongTapInteractive>();
				if (longTapObj!=null)
				{
					longTapObj.ByLongTapUse();
				}
				else
				{
					TryToGrabMoveableObject(hitObject);
				}
			}
		}

		private void TryToGrabMoveableObject(GameObject targetGo)
		{
			IMoveable moveable = targetGo.GetComponent<IMoveable>();

			// The object is tracked and shown in hand only if Grab succeeds.
			if (moveable != null)
			{
				if(moveable.Grab(_player))
				{
					_currentMoveableObj = moveable;
					_player.PlayerEquipmentController.GrabItem(targetGo);
				}
			}
		}

		public void ChangeUseButtonState(bool isPressed)
		{
			_useButtonPressed = isPressed;
		}

        /// <summary>
        /// Going underwater forces the player out of a car, but not out of a boat.
        /// </summary>
        public void UnderwaterOn()
        {
            if(CarViewController != null)
		        ExitCar();
        }

		/// <summary>
		/// The amount is saved before AddItem and written back after it, so the added-item text
		/// shows how many were picked up. The collected world object then returns to the pool by
		/// item type. When the inventory is full, the item stays on the ground.
		/// </summary>
		private void GrabWorldItem(WorldItem worldItem)
		{
			ItemHolder itemHolder = worldItem.ItemHolder;
			
			int pickedUpItems = itemHolder.Amount;
			
			if (_player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(itemHolder))
			{
				worldItem.OnItemCollected();
                itemHolder.Amount = pickedUpItems;
                _player.PlayerUiController.ShowItemAddedText(itemHolder);
				var levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
				levelManager.ObjectPoolController.Push(worldItem.ItemType, worldItem);

				if (NearWorldItem == worldItem)
				{
					NearWorldItem = null;
				}
			}
			else
			{
				_player.PlayerUiController.ShowLogText(Localization.Get("ui-full_inventory"));
			}
		}
	}
}
