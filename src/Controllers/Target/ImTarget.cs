using System.Collections.Generic;
using Controllers.World.Base;
using UnityEngine;

namespace Controllers.Target
{
    /// <summary>
    /// Marks a thing that can be aimed at and hit: enabled targets are in ActiveTargets. The kind
    /// flags are set on the prefab; the hit goes to the IHitable on this object or above it.
    /// </summary>
    public class ImTarget : MonoBehaviour
    {
        public static readonly List<ImTarget> ActiveTargets = new List<ImTarget>();

        public bool Player;
        public bool Animal;
        public bool PredatorAnimal;
        public bool Humanoid;
        public bool EnemyHumanoid;

        public Transform CachedTransform { get; private set; }

        public IHitable Hitable { get; private set; }

        public bool IsAlive()
        {
            return Hitable != null && Hitable.IsAlive();
        }

        private void Awake()
        {
            CachedTransform = transform;
            Hitable = GetComponentInParent<IHitable>();
        }

        private void OnEnable()
        {
            ActiveTargets.Add(this);
        }

        private void OnDisable()
        {
            ActiveTargets.Remove(this);
        }
    }
}
