using UnityEngine;

namespace Models.MapConstructions
{
    /// <summary>
    /// The placement preview of a construction piece: it stands on the placer it is set to, turned
    /// by its own steps around the vertical axis.
    /// </summary>
    public class ConstructionTemplate : MonoBehaviour
    {
        public float RotationStep = 90f;

        private float _localYRotation;

        public Transform CachedTransform { get; private set; }

        private void Awake()
        {
            CachedTransform = transform;
        }

        public void SetCurrentPlacer(ConstructionPartPlacer placer)
        {
            CachedTransform.position = placer.transform.position;
            CachedTransform.rotation = Quaternion.Euler(0f, placer.transform.eulerAngles.y + _localYRotation, 0f);
        }

        public void DoLocalRotate()
        {
            _localYRotation = (_localYRotation + RotationStep) % 360f;
            CachedTransform.Rotate(0f, RotationStep, 0f);
        }

        public void ResetRotation()
        {
            _localYRotation = 0f;
            CachedTransform.rotation = Quaternion.identity;
        }
    }
}
