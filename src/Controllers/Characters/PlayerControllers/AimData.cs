/*
 * Holds the current auto-aim target and, on each Update, measures the angle and offset from the
 * camera pivot. It drops the target when the target dies, goes too far away, or leaves the cancel
 * angle after once being inside it.
 */
using Controllers.Target;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class AimData
    {
        public ImTarget Target;
        public float AngleToTarget;
        public Vector3 FromPlayerToTargetVector;
        private bool _wasInAim;

        public void Update(PlayerViewController player, PlayerAutoAimController aimController)
        {
            if (Target != null)
            {
                if (Target.IsAlive())
                {
                    FromPlayerToTargetVector = Target.CachedTransform.position - player.PlayerMovementController.CameraPivot.position;
                    AngleToTarget = Vector3.Angle(player.PlayerMovementController.CameraPivot.forward, FromPlayerToTargetVector);
                    if (AngleToTarget < aimController.CancelAimAngle)
                    {
                        _wasInAim = true;
                    }
                    // && binds before ||. Leaving the angle cancels only after the target was once
                    // in aim, while going past the squared auto-aim distance cancels at any time.
                    if (_wasInAim && AngleToTarget > aimController.CancelAimAngle || FromPlayerToTargetVector.sqrMagnitude > aimController.AutoAimSqrDistance)
                    {
                        Reset();
                    }
                }
                else
                {
                    Reset();
                }
            }
        }

        /// <summary>
        /// Also clears the in-aim flag, so a new target must enter the angle again.
        /// </summary>
        public void Reset()
        {
            _wasInAim = false;
            Target = null;
            AngleToTarget = 0;
            FromPlayerToTargetVector = Vector3.zero;
        }
    }
}
