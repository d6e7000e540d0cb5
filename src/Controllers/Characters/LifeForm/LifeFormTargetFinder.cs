/*
 * Scans the shared ImTarget.ActiveTargets list for living targets of the enabled kinds within
 * MaxRange, other than ThisTarget. It keeps the nearest one in slot 0 of TargetsBuffer and a few
 * others after it. ManualUpdate limits the scan to once per second of accumulated time, while
 * ForceUpdateNearTargets scans at once and restarts that second. Between scans, callers read
 * HasNearTarget, FindedTargetsCount and TargetsBuffer. Range changes must go through SetMaxRange
 * so the squared range stays in step.
 */
using System.Collections.Generic;
using Controllers.Target;
using UnityEngine;

namespace Controllers.Characters.LifeForm
{
    public class LifeFormTargetFinder : MonoBehaviour
    {
        public bool FindAnimals;
        public bool FindPredatorAnimals;
        public bool FindHumanoids;
        public bool FindEnemyHumanoids;
        public bool FindPlayer;
        public ImTarget ThisTarget;
        public float MaxRange;
        public bool HasNearTarget { get; private set; }
        public int FindedTargetsCount { get; private set; }
        /// <summary>
        /// Only slots 0 to 2 are ever written, and entries past FindedTargetsCount keep whatever an
        /// earlier scan left there.
        /// </summary>
        public readonly ImTarget[] TargetsBuffer = new ImTarget[4];
        private float _maxRangeSqr;
        private float _updateTimer;
        private Transform _cachedTransform;
        
        private void Awake()
        {
            SetMaxRange(MaxRange);
            _cachedTransform = transform;
        }
        
        public void ManualUpdate(float deltaTime)
        {
            _updateTimer -= deltaTime;
            // The timer starts at zero, so the first call scans immediately.
            if (_updateTimer <= 0)
            {
                _updateTimer = 1;
                UpdateNearTargets();
            }
        }

        public void ForceUpdateNearTargets()
        {
            _updateTimer = 1;
            UpdateNearTargets();
        }

        public  void SetMaxRange(float range)
        {
            MaxRange = range;
            // Distances are compared squared to avoid square roots, so a range of 10 gives 100.
            _maxRangeSqr = Mathf.Pow(MaxRange, 2);
        }
        
        private void UpdateNearTargets()
        {
            FindedTargetsCount = 0;
            List<ImTarget> activeTargets = ImTarget.ActiveTargets;
            // Starting one above the squared range means the first in-range candidate always
            // becomes the nearest; with range 10 this start value is 101.
            float nearDistance = _maxRangeSqr + 1;
            Vector3 pos = _cachedTransform.position;
            for (int i = 0, count = activeTargets.Count; i < count; i++)
            {
                ImTarget t = activeTargets[i];
                if (t != ThisTarget && IsTarget(t) && t.IsAlive())
                {
                    float candidateDist = (pos - t.CachedTransform.position).sqrMagnitude;
                    if (candidateDist > _maxRangeSqr)
                    {
                        continue;
                    }
                    // A nearer candidate overwrites slot 0 and adds to the count only the first
                    // time. Candidates farther than the nearest so far fill slots 1 and 2 while
                    // the count is under 3.
                    if (candidateDist < nearDistance)
                    {
                        nearDistance = candidateDist;
                        TargetsBuffer[0] = t;
                        if (FindedTargetsCount == 0)
                        {
                            FindedTargetsCount += 1;
                        }
                    }
                    else if (FindedTargetsCount < 3)
                    {
                        TargetsBuffer[FindedTargetsCount] = t;
                        FindedTargetsCount += 1;
                    }
                }
            }
            HasNearTarget = FindedTargetsCount > 0;
        }
        
        private bool IsTarget(ImTarget target)
        {
            return (FindAnimals && target.Animal) ||
                   (FindPredatorAnimals && target.PredatorAnimal) ||
                   (FindHumanoids && target.Humanoid) ||
                   (FindEnemyHumanoids && target.EnemyHumanoid) ||
                   (FindPlayer && target.Player);
        }
    }
}
