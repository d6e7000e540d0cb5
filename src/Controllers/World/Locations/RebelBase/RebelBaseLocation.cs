/*
 * Runs an enemy camp inside a location. It groups child waypoints by type, spawns a garrison of
 * pooled or newly built enemies at free spawn points when the location activates, and on
 * deactivation returns them to the object pool while remembering how many survived. The survivor
 * count and last spawn time are saved, and a fresh random garrison replaces them only after
 * CooldownMinutes have passed. The alert speaker toggles an alert mode in which enemies target the
 * player, and waves of two or three reinforcements arrive whenever fewer than three enemies
 * remain.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.LifeForm;
using Controllers.Characters.PlayerControllers;
using Controllers.Target;
using Controllers.World.LifeFormNavigation;
using Controllers.World.Spawn;
using Models;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using ThirdParty.NavMeshComponents;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.Locations.RebelBase
{
    public class RebelBaseLocation: LocationIndependentComponent
    {
        /// <summary>
        /// Minutes after the last spawn time before a restored save gets a fresh garrison.
        /// </summary>
        public int CooldownMinutes;
        [Header("Additional Objects")]
        public RebelBaseCampfire Campfire;
        public RebelBaseAlertSpeaker AlertSpeaker;
        
        /// <summary>
        /// Waypoints keyed by their Type string, such as "SpawnPoint" and "ReinforcementPoint".
        /// </summary>
        private readonly Dictionary<string, List<NavigationWaypoint>> _navigationPoints = new Dictionary<string, List<NavigationWaypoint>>();
        private readonly List<EnemyHumanoid> _spawnedEnemies = new List<EnemyHumanoid>();
        private ObjectPoolController _poolController;
        private BasicLifeFormTemplate[] _enemyTemplates;
        
        private DateTime _lastSpawnTime;
        /// <summary>
        /// Garrison size for the next activation; it is taken from the live list on deactivation,
        /// and when saving while active.
        /// </summary>
        private int _availableUnitsCount;
        private bool _alertEnabled;

        protected override void OnInitialize()
        {
            // Resolved through GameManager.Instance, so the level manager must exist before this
            // component initializes.
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;

            // By default GetComponentsInChildren skips inactive children, so only active waypoints
            // are grouped.
            NavigationWaypoint[] wayPoints = GetComponentsInChildren<NavigationWaypoint>();
            
            for (int i = 0, count = wayPoints.Length; i < count; i++)
            {
                var wayPoint = wayPoints[i];
                if (!_navigationPoints.ContainsKey(wayPoint.Type))
                {
                    _navigationPoints[wayPoint.Type] = new List<NavigationWaypoint>();
                }
                _navigationPoints[wayPoint.Type].Add(wayPoint);
            }
            
            AlertSpeaker.Initialize(this);
            
            _enemyTemplates = new BasicLifeFormTemplate[3];
            _enemyTemplates[0] = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(BasicLifeFormType.HumanoidEnemy1);
            _enemyTemplates[1] = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(BasicLifeFormType.HumanoidEnemy2);
            _enemyTemplates[2] = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(BasicLifeFormType.HumanoidEnemy3);
        }

        protected override void SetDefaultState()
        {
            _lastSpawnTime = DateTime.Now;
            // Random.Range with ints excludes the upper bound, so a fresh garrison has 3, 4 or 5
            // units.
            _availableUnitsCount = UnityEngine.Random.Range(3, 6);
        }

        protected override void RestoreState(BaseComponentsSaveModel saveModel)
        {
            var rebelBaseModel = (RebelBaseSaveModelComponent) saveModel.GetComponentByType(RebelBaseSaveModelComponent.StringName);
            if (rebelBaseModel != null)
            {
                _lastSpawnTime = rebelBaseModel.LastSpawnTime;
                _availableUnitsCount = rebelBaseModel.AvailableUnitsCount;
                // Saved survivors are kept only while the cooldown runs. With CooldownMinutes 30,
                // a spawn 10 minutes ago restores the survivors, while one 45 minutes ago falls
                // through to a new random garrison and spawn time; a missing save component also
                // falls through.
                var delta = DateTime.Now.Subtract(_lastSpawnTime).TotalMinutes;
                if (delta < CooldownMinutes)
                {
                    return;
                }
            }
            SetDefaultState();
        }

        public override ComponentOfSaveModel GetModel()
        {
            var modelComponent = new RebelBaseSaveModelComponent();
            // While active, the live list is the real count, so enemies killed before saving are
            // not restored.
            if (_mainComponent.IsActivated)
            {
                _availableUnitsCount = _spawnedEnemies.Count;
            }
            modelComponent.AvailableUnitsCount = _availableUnitsCount;
            modelComponent.LastSpawnTime = _lastSpawnTime;
            return modelComponent;
        }

        protected override void OnActivate()
        {
            // Each unit takes a random free spawn point; when none is free, that unit is skipped
            // and _availableUnitsCount is left as it was.
            for (int i = 0; i < _availableUnitsCount; i++)
            {
                List<NavigationWaypoint> waypoints;
                if (TryGetPoints("SpawnPoint", out waypoints))
                {
                    _spawnedEnemies.Add(SpawnRandomEnemy(waypoints[UnityEngine.Random.Range(0,waypoints.Count)]));
                }
            }
            Campfire.ActivateObject();
        }

        protected override void OnDeactivate()
        {
            foreach (var enemy in _spawnedEnemies)
            {
                PushToPull(enemy);
            }
            // Survivors become the next garrison size before the list is cleared.
            _availableUnitsCount = _spawnedEnemies.Count;
            _spawnedEnemies.Clear();
            _alertEnabled = false;
            AlertSpeaker.ForceStop();
            Campfire.DeactivateObject();
        }
        
        protected override void OnManualUpdate(float deltaTime)
        {
            // Iterating backward keeps the loop valid if an update removes the current enemy from
            // the list.
            for (int i = _spawnedEnemies.Count - 1; i >= 0; i--)
            {
                _spawnedEnemies[i].ManualUpdate(deltaTime);
            }
        }

        /// <summary>
        /// Returns a new list, so callers may remove entries without changing the stored waypoints.
        /// Returns false when the type is unknown (points stays null) and when no point qualifies
        /// (points is empty); with withoutBusy set to false, busy points are included.
        /// </summary>
        public bool TryGetPoints(string type, out List<NavigationWaypoint> points, bool withoutBusy = true)
        {
            points = null;
            List<NavigationWaypoint> foundPoints;
            if (_navigationPoints.TryGetValue(type, out foundPoints))
            {
                points = new List<NavigationWaypoint>();
                if (withoutBusy)
                {
                    foreach (var wayPoint in foundPoints)
                    {
                        if (!wayPoint.IsBusy)
                        {
                            points.Add(wayPoint);
                        }
                    }
                }
                else
                {
                    points.AddRange(foundPoints);
                }
                return points.Count > 0;
            }

            return false;
        }

        public INavMeshBox GetNavMeshBox()
        {
            // The location's trigger serves as the nav mesh box for this base.
            return _mainComponent.Trigger;
        }
        
        public void OnEnemyDead(EnemyHumanoid enemy)
        {
            // The enemy is pooled even when it is not in the list.
            PushToPull(enemy);
            if (_spawnedEnemies.Contains(enemy))
            {
                _spawnedEnemies.Remove(enemy);
            }

            // During an alert, falling below three tracked enemies calls in a reinforcement wave.
            if (_alertEnabled && _spawnedEnemies.Count < 3)
            {
                SpawnNewEnemyWave();
            }
        }

        public void NotifyNearestAlliesAboutAggressor(EnemyHumanoid enemy, ImTarget aggressor, float maxDistanceSqr = 100)
        {
            // The default maxDistanceSqr of 100 reaches allies within 10 units; the caller and
            // dead allies are skipped.
            for (int i = 0, count = _spawnedEnemies.Count; i < count; i++)
            {
                var ally = _spawnedEnemies[i];
                if (ally != enemy)
                {
                    if (ally.IsAlive())
                    {
                        var distance = (enemy.GetCachedTransform().position - ally.GetCachedTransform().position)
                            .sqrMagnitude;
                        if (distance <= maxDistanceSqr)
                        {
                            ally.ReacOnAggressor(aggressor);
                        }
                    }
                }
            }
        }
        
        public bool IsAlertEnabled()
        {
            return _alertEnabled;
        }

        public void EnableAlert()
        {
            _alertEnabled = true;
            ImTarget playerTarget = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.ThisTarget;
            foreach (var enemy in _spawnedEnemies)
            {
                enemy.SetAlertTarget(playerTarget);
            }

            // Tops up a garrison that has fewer than three enemies.
            if (_spawnedEnemies.Count < 3)
            {
                SpawnNewEnemyWave();
            }
        }

        public void DisableAlert()
        {
            // Only clears the flag; targets already handed to enemies are not reset here.
            _alertEnabled = false;
        }
        
        private EnemyHumanoid GetBasicLifeFormInstance(BasicLifeFormTemplate template)
        {
            // Reuses a pooled enemy by LifeFormName. If the pool yields nothing, or an object that
            // is not an EnemyHumanoid, the prefab is instantiated, initialized with the template
            // and given the same pool-retrieval call.
            var baseLifeForm = _poolController.Pop(template.LifeFormName) as EnemyHumanoid;
            if (baseLifeForm == null)
            { 
                GameObject enemyGo = AssetResourcesManager.InstantiateFromReference(template.LifeFormPrefab, null,false);
                baseLifeForm = enemyGo.GetComponent<EnemyHumanoid>();
                baseLifeForm.Initialize(template);
                baseLifeForm.OnObjectGetFromPull();
            }
            
            // Every spawned enemy is parented under the location's main object.
            baseLifeForm.GetCachedTransform().SetParent(_mainComponent.transform);
            return baseLifeForm;
        }
        
        private void PushToPull(EnemyHumanoid enemy)
        {
            // Clears the enemy's navigation point before it enters the pool.
            enemy.SetCurrentNavigationPoint(null);
            _poolController.Push(enemy.BasicLifeFormTemplate.LifeFormName, enemy, false);
        }

        private void SpawnNewEnemyWave()
        {
            // Random.Range(2, 4) yields 2 or 3. Each enemy takes a different free reinforcement
            // point, which is removed from the copied list after use, so fewer spawn when fewer
            // points are free.
            int countToSpawn = UnityEngine.Random.Range(2, 4);
            List<NavigationWaypoint> availablePoints;
            if (TryGetPoints("ReinforcementPoint", out availablePoints))
            {
                var playerVc = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
                for (int i = 0; i < countToSpawn && availablePoints.Count > 0; i++)
                {
                    int index = UnityEngine.Random.Range(0, availablePoints.Count);
                    var enemy = SpawnRandomEnemy(availablePoints[index]);
                    availablePoints.RemoveAt(index);
                    enemy.SetAlertTarget(playerVc.ThisTarget);
                    _spawnedEnemies.Add(enemy);
                }
            }
        }

        private EnemyHumanoid SpawnRandomEnemy(NavigationWaypoint point)
        {
            // Picks one of the three templates at random, links the enemy to this location, places
            // it at the waypoint and assigns that waypoint to it.
            EnemyHumanoid enemy = GetBasicLifeFormInstance(_enemyTemplates[UnityEngine.Random.Range(0,_enemyTemplates.Length)]);
            enemy.Location = this;
            enemy.PlaceIn(point.CachedTransform.position);
            enemy.SetCurrentNavigationPoint(point);
            return enemy;
        }
    }
}
