/*
 * Keeps a flag for trigger contact: entering or staying sets it, and leaving clears it. CanExit
 * answers the exit query and returns true.
 */
using UnityEngine;

namespace Controllers.World.Technics
{
    public class CarExitPointChecker : MonoBehaviour
    {
        private bool _otherColliderInside;

        public bool CanExit()
        {
            return true;
        }

        private void OnTriggerStay(Collider other)
        {
            _otherColliderInside = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            _otherColliderInside = true;
        }

        private void OnTriggerExit(Collider other)
        {
            // Any one collider leaving clears the flag; if others remain, the next OnTriggerStay
            // sets it again.
            _otherColliderInside = false;
        }
    }
}
