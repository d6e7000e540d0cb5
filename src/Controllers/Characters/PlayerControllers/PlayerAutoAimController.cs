/*
 * Picks an enemy for aim assist and keeps it current while auto-aim is on. ManualUpdate searches
 * once every _searchTimeout seconds. SearchNewTarget narrows ImTarget.ActiveTargets by distance,
 * then by view angle, then takes the nearest. CompareWithCurrentTarget then decides whether that
 * candidate replaces the held target, and a raycast drops the held target when the first thing in
 * its direction is not a life-form collider. Between searches CurrentTargetAimData is refreshed
 * every frame, so Initialize must run before any update or toggle.
 */
using System.Collections.Generic;
using Controllers.Characters.LifeForm;
using Controllers.Target;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
	public class PlayerAutoAimController : MonoBehaviour 
	{
		/// <summary>
		/// Compared with squared distances, so the default 2500 means a 50-unit radius around the
		/// player camera.
		/// </summary>
		public float AutoAimSqrDistance = 2500f;
		
		/// <summary>
		/// Cone half-angle in degrees, measured from the camera pivot's forward axis, inside which
		/// a target can be picked or kept.
		/// </summary>
		public int SnapAngle = 15;

		public int CancelAimAngle = 10;

		public AimData CurrentTargetAimData
		{
			get;
			set;
		}
		
		public bool AutoAimMode
		{
			get
			{
				return _autoAimMode;
			}
			// Turning auto-aim off clears the held target; this dereferences CurrentTargetAimData,
			// which exists only after Initialize.
			private set
			{
				_autoAimMode = value;
				if (!_autoAimMode)
				{
					CurrentTargetAimData.Reset();
				}
			}
		}

		private bool _autoAimMode;

		/// <summary>
		/// Scratch lists reused by each search and emptied at its end.
		/// </summary>
		private readonly List<ImTarget> _filteredByDistanceTargets = new List<ImTarget>();

		private readonly List<ImTarget> _filteredByAngleTargets = new List<ImTarget>();

		[SerializeField]
		private float _searchTimeout = 1f;

		private float _timer;

		private PlayerViewController _player;

		private bool _initialized;

//*****************************************************************************************************************//

		public void Initialize(PlayerViewController player)
		{
			CurrentTargetAimData = new AimData();
			_player = player;
			// Starting at the full timeout delays the first search by _searchTimeout seconds.
			_timer = _searchTimeout;
			_initialized = true;
		}
		
		public void ManualUpdate(float deltaTime)
		{
			if (_initialized && AutoAimMode)
			{
				if (_timer >= 0f)
				{
					_timer -= deltaTime;
					if (_timer <= 0f)
					{
						ImTarget target = null;
						// With no active targets, the held target is left untouched and only the
						// timer restarts.
						if (ImTarget.ActiveTargets.Count > 0)
						{
							SearchNewTarget(ref target);
							CompareWithCurrentTarget(ref target);
							if (CurrentTargetAimData.Target != null && !CheckTargetVisability(CurrentTargetAimData.FromPlayerToTargetVector))
							{
								CurrentTargetAimData.Reset();
							}
						}
						_timer = _searchTimeout;
					}
				}
				// Runs every frame, not only on search ticks, so the aim data follows a moving
				// target between searches.
				CurrentTargetAimData.Update(_player, this);
			}
		}

//*****************************************************************************************************************//

		private void SearchNewTarget(ref ImTarget newTarget)
		{
			float nearestSqrDistance = -1f;
			for (int i = 0, count = ImTarget.ActiveTargets.Count; i < count; i++)
			{
				ImTarget imTarget = ImTarget.ActiveTargets[i];
				if (imTarget.IsAlive() && !imTarget.Player)
				{
					float sqrMagnitude = (imTarget.CachedTransform.position - _player.PlayerCameraFxController.PlayerCamera.transform.position).sqrMagnitude;
					// Every target in range is kept, so a nearer one outside the cone cannot hide
					// a farther one inside it.
					if (sqrMagnitude < AutoAimSqrDistance)
					{
						_filteredByDistanceTargets.Add(imTarget);
					}
				}
			}
			// Example: one target 10 units away at 30 degrees and one 40 units away at 5 degrees
			// both pass the 50-unit range, but only the second passes the 15-degree cone, so it is
			// chosen though it is farther.
			if (_filteredByDistanceTargets.Count > 0)
			{
				for (int i = 0, count = _filteredByDistanceTargets.Count; i < count; i++)
				{
					ImTarget imTarget = _filteredByDistanceTargets[i];
					float angleBetweenPlayerEyesDirectionAndTarget = GetAngleBetweenPlayerEyesDirectionAndTarget(imTarget);
					if (angleBetweenPlayerEyesDirectionAndTarget <= SnapAngle)
					{
						_filteredByAngleTargets.Add(imTarget);
					}
				}
				if (_filteredByAngleTargets.Count > 0)
				{
					nearestSqrDistance = -1f;
					for (int i = 0, count = _filteredByAngleTargets.Count; i < count; i++)
					{
						ImTarget imTarget = _filteredByAngleTargets[i];
						float sqrMagnitude = (imTarget.CachedTransform.position - _player.PlayerCameraFxController.PlayerCamera.transform.position).sqrMagnitude;
						// A negative value marks that nothing has been taken yet; if no target
						// passes both filters, newTarget keeps the null the caller passed in.
						if (nearestSqrDistance < 0f || sqrMagnitude < nearestSqrDistance)
						{
							nearestSqrDistance = sqrMagnitude;
							newTarget = imTarget;
						}
					}
				}
			}
			_filteredByDistanceTargets.Clear();
			_filteredByAngleTargets.Clear();
		}

		private void CompareWithCurrentTarget(ref ImTarget newTarget)
		{
			if (CurrentTargetAimData.Target != null)
			{
				if (newTarget != null)
				{
					float angleToTarget = CurrentTargetAimData.AngleToTarget;
					float angleBetweenPlayerEyesDirectionAndTarget = GetAngleBetweenPlayerEyesDirectionAndTarget(newTarget);
					// While the held target is still inside the cone, a candidate replaces it only
					// if it sits closer to the view centre; once the held target drifts outside,
					// any candidate replaces it. The candidate may be the held target itself.
					if (angleToTarget <= SnapAngle)
					{
						if (angleToTarget > angleBetweenPlayerEyesDirectionAndTarget)
						{
							CurrentTargetAimData.Target = newTarget;
						}
					}
					else
					{
						CurrentTargetAimData.Target = newTarget;
					}
					// Refreshes aim data, so the visibility check that follows uses the vector to a
					// newly chosen target.
					CurrentTargetAimData.Update(_player, this);
				}
				else
				{
					// With no candidate, the held target is dropped only once it leaves the cone.
					float angleBetweenPlayerEyesDirectionAndTarget = GetAngleBetweenPlayerEyesDirectionAndTarget(CurrentTargetAimData.Target);
					if (angleBetweenPlayerEyesDirectionAndTarget > SnapAngle)
					{
						CurrentTargetAimData.Reset();
					}
				}
			}
			else
			{
				// With no held target, the candidate is taken as is, which may be null when
				// nothing qualified.
				CurrentTargetAimData.Target = newTarget;
				CurrentTargetAimData.Update(_player, this);
			}
		}

		public float GetAngleBetweenPlayerEyesDirectionAndTarget(ImTarget target)
		{
			Vector3 vector = target.CachedTransform.position - _player.PlayerMovementController.CameraPivot.position;
			// Vector3.Angle gives 0 to 180 degrees with no sign, so left and right offsets count
			// alike.
			return Vector3.Angle(_player.PlayerMovementController.CameraPivot.forward, vector);
		}

		private bool CheckTargetVisability(Vector3 toTargetDirection)
		{
			RaycastHit raycastHit;
			// The ray has no length limit and only the first collider hit matters. The check
			// passes when that collider's object carries LifeFormHitableCollider, without
			// comparing it to the target, and fails when nothing is hit.
			return Physics.Raycast(new Ray(_player.PlayerMovementController.CameraPivot.position, toTargetDirection), out raycastHit) && raycastHit.collider.gameObject.GetComponent<LifeFormHitableCollider>() != null;
		}

		public void EnableAutoAim()
		{
			AutoAimMode = true;
		}

		public void DisableAutoAim()
		{
			AutoAimMode = false;
		}
	}
}
