/*
 * Runs an automated turret that patrols, picks visible targets reported by LifeFormTargetFinder,
 * aims with tweens and fires ammo taken from a one-slot inventory. A new turret starts through
 * Initialize and a saved one through SetModel. Both end in InitMainData, which wires dependencies,
 * creates the laser, applies the current upgrade level's stats, hooks ammo changes, picks the
 * starting state and joins a space cluster. On each OnManualUpdate, once initialized and
 * activated, UpdateBehaviour runs the NoAmmo/Patrol/Attack state machine, and UpdateTurretState
 * applies each state's lamps, laser and animator flags. The same slot also takes upgrade items,
 * which CheckForUpdate reports and Upgrade consumes.
 */
using System.Collections.Generic;
using Controllers.Characters.LifeForm;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelsManager;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.Target;
using Controllers.World.Base;
using Controllers.World.SpacePartitioning;
using DG.Tweening;
using graphics.Effects;
using Models;
using Models.GameSettings;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.Mechanics.Turret
{
    public class TurretController : GameObjectIndependentComponent, IBaseInteractive, IClusterObject
    {
        // Transforms
        public Transform TowerTransform;
        /// <summary>
        /// Pitched by LookAt. It is also the origin of every visibility ray and the centre of the
        /// random patrol points.
        /// </summary>
        public Transform GunTransform;
        /// <summary>
        /// Start of the laser line, refreshed every frame while the laser is shown.
        /// </summary>
        public Transform LaserStartPoint;

        // Audio
        public AudioSource FireAudioSource;

        // Renderer
        public Renderer StatusLampRenderer;
        /// <summary>
        /// Played on every shot that AttackTarget fires.
        /// </summary>
        public ParticleSystem Fire;

        // AmmoInventory
        public Inventory AmmoInventory { get; private set; }

        // Detector
        public LifeFormTargetFinder TargetFinder;

        // Target atack system
        private Animator _animator;
        /// <summary>
        /// Switched off while a visibility ray is cast and switched back on right after.
        /// </summary>
        private Collider _mainCollider;
        /// <summary>
        /// Built by PrepareLine. It is switched on only by AttackTarget.
        /// </summary>
        private LineRenderer _laserBeam;
        /// <summary>
        /// The turret's own item template, source of the weapon properties and the Upgrades list.
        /// </summary>
        private ItemBase _item;
        /// <summary>
        /// Resolved from the weapon's Ammo name. Ammo counts and shot removal are checked against
        /// it.
        /// </summary>
        private ItemBase _ammoItem;
        /// <summary>
        /// Current upgrade entry. It sets the shot interval (AttackTime) and the finder range
        /// (ShootRange).
        /// </summary>
        private UpgradeLevelData _currentUpgradeLevelData;

        // Space cluster system
        private GameSpaceCluster _ownerCluster;

        //States
        private TurretState _currentState = TurretState.NoAmmo;

        /// <summary>
        /// Shared countdown. In Patrol it runs until the next random look, in Attack until the next
        /// shot. UpdateTurretState zeroes it, so a new state acts on its next update.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Throttles target searches in Patrol to one every 0.5 s.
        /// </summary>
        private float _targetCheckTimer;
        private ImTarget _currentTarget;

        public enum TurretState
        {
            NoAmmo,
            Patrol,
            Attack
        }

        private ObjectPoolController _poolController;
        private SettingsManager _settingsManager;
        private GameSpaceManager _spaceManager;

        /// <summary>
        /// Set last in InitMainData. Updates do nothing until it is set.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Copied from the cluster's IsActive on joining and changed by ActivateObject and
        /// DeactivateObject.
        /// </summary>
        private bool _activated;

        /// <summary>
        /// The ammo inventory has one slot, index 0, which also holds upgrade items.
        /// </summary>
        private const int AMMO_INV_SLOTS_AMOUNT = 1;

        public ModelViewEventLink ModelViewEventLink { get; private set; }

        #region Save and Load

        /// <summary>
        /// Saves the four target filters, the ammo inventory and the upgrade level.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            var saveModel = new TurretSaveModelComponent();

            saveModel.KillAnimalProperty = TargetFinder.FindAnimals;
            saveModel.KillPredatorAnimalProperty = TargetFinder.FindPredatorAnimals;
            saveModel.KillHumanoidProperty = TargetFinder.FindHumanoids;
            saveModel.KillEnemyHumanoidProperty = TargetFinder.FindEnemyHumanoids;

            saveModel.AmmoInventorySaveModel = AmmoInventory.GetInventoryBaseSaveModel();
            // SetModel indexes Upgrades with this value, so a level's Level must equal its
            // position in that list.
            saveModel.CurrentUpgradeLevel = _currentUpgradeLevelData.Level;

            return saveModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // Without a turret component in the save, nothing is restored and the turret stays
            // uninitialized.
            var cmpModel = saveModel.GetComponentByType(TurretSaveModelComponent.StringName);

            if (cmpModel != null)
            {
                var turretComponentModel = (TurretSaveModelComponent)cmpModel;

                // The item is looked up again by the saved template name.
                _item = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);

                TargetFinder.FindAnimals = turretComponentModel.KillAnimalProperty;
                TargetFinder.FindPredatorAnimals = turretComponentModel.KillPredatorAnimalProperty;
                TargetFinder.FindHumanoids = turretComponentModel.KillHumanoidProperty;
                TargetFinder.FindEnemyHumanoids = turretComponentModel.KillEnemyHumanoidProperty;

                AmmoInventory = InventoryController.OptimizeInventory(new Inventory(turretComponentModel.AmmoInventorySaveModel), AMMO_INV_SLOTS_AMOUNT);

                _currentUpgradeLevelData = _item.Weapon.FireWeaponsProperties.Upgrades[turretComponentModel.CurrentUpgradeLevel];

                InitMainData();
            }
        }

        #endregion

        public override void Initialize(TemplateBase item)
        {
            // A new turret starts with an empty ammo slot at upgrade index 0.
            _item = item as ItemBase;

            AmmoInventory = new Inventory(AMMO_INV_SLOTS_AMOUNT);
            _currentUpgradeLevelData = _item.Weapon.FireWeaponsProperties.Upgrades[0];

            InitMainData();
        }

        private void InitMainData()
        {
            // Prepare data
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
            _spaceManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager;

            _ammoItem = FactoryManager.ItemBasePool.GetItem(_item.Weapon.FireWeaponsProperties.Ammo);
            _animator = GetComponent<Animator>();
            _mainCollider = GetComponent<Collider>();

            // These run before UpdateTurretState because it uses _laserBeam and _animator.
            PrepareLine();
            UpdateTurretStats();

            AmmoInventory.OnChange += OnAmmoInventoryChanged;

            // The starting state depends on the ammo: any ammo means Patrol, none means NoAmmo.
            _currentState = AmmoInventory.GetAmountResource(_ammoItem) <= 0 ? TurretState.NoAmmo : TurretState.Patrol;
            UpdateTurretState();

            ModelViewEventLink = new ModelViewEventLink();

            // Joining a cluster also sets _activated from the cluster's state.
            UpdateOwnerCluster();

            _initialized = true;
        }


        /// <summary>
        /// Leaves the cluster so it no longer refers to a destroyed turret.
        /// </summary>
        public override void OnManualDestroy()
        {
            RemoveFromOwnerCluster();
        }

        public void ActivateObject()
        {
            _activated = true;
        }

        public void DeactivateObject()
        {
            _activated = false;
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            if (!_initialized || !_activated)
            {
                return;
            }

            UpdateBehaviour(deltaTime);

            // While shown, the laser follows the target every frame. It is hidden as soon as the
            // turret stops attacking or loses its target.
            if (_laserBeam != null && _laserBeam.enabled)
            {
                if ((_currentState != TurretState.Attack) || (_currentTarget == null))
                {
                    _laserBeam.enabled = false;
                }
                else
                {
                    _laserBeam.SetPosition(0, LaserStartPoint.position);
                    _laserBeam.SetPosition(1, _currentTarget.CachedTransform.position);
                }
            }
        }

        /// <summary>
        /// The tower position also decides cluster membership.
        /// </summary>
        public Vector3 GetPosition()
        {
            return TowerTransform.position;
        }

        private void OnDestroy()
        {
            if (AmmoInventory.OnChange != null)
            {
                AmmoInventory.OnChange -= OnAmmoInventoryChanged;
            }
        }

        /// <summary>
        /// The pvc argument is ignored. The panel always opens for the level's player, with this
        /// turret's ammo inventory and controller.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel playerInventoryInteractionPanel = playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            var data = new Dictionary<string, object>();
            data.Add("custom_panel", "TurretPanel");
            data.Add("inventory", AmmoInventory);
            data.Add("custom_view_data", ModelsData.CustomPanelViews["turret_panel"]);
            data.Add("controller", this);


            playerInventoryInteractionPanel.ShowWithParams(data);

            // Publishes the current upgrade availability as the panel opens.
            CheckForUpdate();

            return true;
        }

        #region Attack logic

        private void AttackTarget()
        {
            RaycastHit hitInfo;
            // A shot needs at least one ammo unit and a clear ray from the gun to the target's
            // transform.
            if (AmmoInventory.GetAmountResource(_ammoItem) > 0 && IsSeeTarget(_currentTarget.CachedTransform, _currentTarget.CachedTransform.position - GunTransform.position, out hitInfo))
            {
                _laserBeam.enabled = true;
                _animator.SetBool("Fire", true);
                Fire.Play();
                SoundManager.Instance.PlayWorldObjectSound(_item.Weapon.FireWeaponsProperties.ShotSound, FireAudioSource, false);

                // The damage is credited to the level player's target.
                _currentTarget.Hitable.Hit(HitMessage.Create(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.ThisTarget, _ammoItem));

                // Meat targets get the blood impact effect and all others the plain one.
                ShowHitVfx(hitInfo, _currentTarget.Hitable.GetMaterialType() == MaterialType.Meat);
                // Each shot removes exactly one unit, found by the ammo item's first name.
                InventoryController.RemoveAmountResourceByName(AmmoInventory, _ammoItem.Names[0], 1);
            }
        }

        private void UpdateBehaviour(float deltaTime)
        {
            if (_currentState == TurretState.Patrol)
            {
                // timer
                _timer -= deltaTime;
                _targetCheckTimer -= deltaTime;

                // The finder is updated every frame. Only the search for a visible target is
                // throttled.
                TargetFinder.ManualUpdate(deltaTime);

                if (_targetCheckTimer <= 0)
                {
                    _targetCheckTimer = 0.5f;

                    // On success FindNewTarget has already switched to Attack, so the patrol look
                    // below is skipped.
                    if (TargetFinder.HasNearTarget && FindNewTarget())
                    {
                        return;
                    }
                }


                // Every 3 to 5 s the gun eases over 3 s toward a new random point.
                if (_timer <= 0)
                {
                    _timer = Random.Range(3f, 5f);
                    LookAt(GetRandomPointInPatrolZone(), 3f);
                }
            } else
            {
                if (_currentState == TurretState.Attack)
                {
                    // A lost or dead target forces a finder refresh. If nothing visible remains,
                    // FindNewTarget has already switched back to Patrol.
                    if (_currentTarget == null || !_currentTarget.IsAlive())
                    {
                        TargetFinder.ForceUpdateNearTargets();

                        if (!FindNewTarget())
                        {
                            return;
                        }
                    }

                    _timer -= deltaTime;

                    if (_timer <= 0)
                    {
                        // At most one shot per AttackTime. With AttackTime 0.5 a shot is tried
                        // every 0.5 s.
                        _timer = _currentUpgradeLevelData.AttackTime;

                        // LookAt restarts the aim tween and reports whether the yaw is already
                        // close. The turret fires only when it is, otherwise the fire effects are
                        // cleared.
                        if (LookAt(_currentTarget.CachedTransform.position))
                        {
                            AttackTarget();
                        }
                        else
                        {
                            _animator.SetBool("Fire", false);
                            _laserBeam.enabled = false;
                        }
                    }
                }
            }
        }

        private Vector3 GetRandomPointInPatrolZone()
        {
            // Point 3 units from the gun, mirrored into the upper half. Example: (0,-0.6,0.8)*3 =
            // (0,-1.8,2.4) becomes (0,1.8,2.4), then is offset by the gun position.
            Vector3 randPoint = Random.onUnitSphere * 3;
            randPoint.y = Mathf.Abs(randPoint.y);
            randPoint += GunTransform.position;

            return randPoint;
        }

        private bool LookAt(Vector3 point, float time = 1f)
        {
            // Kills running tweens so a new aim replaces the old one.
            GunTransform.DOKill();
            TowerTransform.DOKill();

            // The point becomes a direction from the gun.
            point -= GunTransform.position;

            // X Rotation
            GunTransform.DOLocalRotate(new Vector3(GunTransform.localEulerAngles.x, Vector3.Angle(Vector3.up, point) - 90, GunTransform.localEulerAngles.z), time);

            // Y Rotation
            point.y = 0;

            // Yaw is the rotation about world up from +X to the flattened direction, and it is
            // applied to the tower's local Z. A target straight along +Z gives 270.
            var towerRotation = Quaternion.FromToRotation(Vector3.right, point).eulerAngles.y;

            TowerTransform.DOLocalRotate(new Vector3(TowerTransform.localEulerAngles.x, TowerTransform.localEulerAngles.y, towerRotation), time);

            // Counts as aimed when the current yaw is within 15 degrees of the target; angles near
            // 0/360 are compared across the seam.
            return Mathf.Abs(Mathf.DeltaAngle(TowerTransform.localRotation.eulerAngles.z, towerRotation)) < 15;
        }

        // Проверка на то, что нет преград между башней и целью через коллизионный луч
        private bool IsSeeTarget(Transform target, Vector3 dirToTarget, out RaycastHit hitInfo)
        {
            // Without this the ray could stop on the turret's own collider.
            _mainCollider.enabled = false;
            // Only the first thing hit counts. The target is visible only if that hit is its own
            // transform.
            var hit = Physics.Raycast(new Ray(GunTransform.position, dirToTarget), out hitInfo) && hitInfo.transform == target;
            _mainCollider.enabled = true;
            return hit;
        }

        private bool FindNewTarget()
        {
            // Cleared first, so a failed search leaves no stale target.
            _currentTarget = null;

            // Takes the first buffered target, in finder order, that has a clear line of sight.
            for (int i = 0; i < TargetFinder.FindedTargetsCount; i++)
            {
                var target = TargetFinder.TargetsBuffer[i];

                RaycastHit hitInfo;

                if (IsSeeTarget(target.CachedTransform, target.CachedTransform.position - GunTransform.position, out hitInfo))
                {
                    _currentTarget = target;
                    _currentState = TurretState.Attack;
                    UpdateTurretState();
                    return true;
                }
            }

            // UpdateTurretState is called only on a real change. Otherwise every 0.5 s search
            // would zero _timer and trigger a new patrol look.
            if (_currentState != TurretState.Patrol)
            {
                _currentState = TurretState.Patrol;
                UpdateTurretState();
            }

            return false;
        }

        #endregion

        public void Upgrade()
        {
            var itemHolder = AmmoInventory.GetItemHolderAtSlotIndex(0);

            // Takes only an item made for this turret that is exactly one level above. At level 1
            // a level 2 item upgrades, while a level 3 item is ignored.
            if (itemHolder != ItemHolder.ItemHolderNull && itemHolder.Item.UpgradeProperties.Initialized && _item.Equals(itemHolder.Item.UpgradeProperties.ItemToUpgrade) &&
                itemHolder.Item.UpgradeProperties.UpgradeLevel - _currentUpgradeLevelData.Level == 1)
            {
                _currentUpgradeLevelData = _item.Weapon.FireWeaponsProperties.Upgrades[itemHolder.Item.UpgradeProperties.UpgradeLevel];
                UpdateTurretStats();

                // Consumes the upgrade item from slot 0.
                InventoryController.Remove(AmmoInventory, 0, true);
            }
        }

        public void OnTargetSettingsChangedAction(int position)
        {
            // Positions 0 to 3 toggle one filter each. Any other value toggles nothing but still
            // triggers the retarget below.
            switch (position)
            {
                case 0:
                    TargetFinder.FindAnimals = ! TargetFinder.FindAnimals;
                    break;
                case 1:
                    TargetFinder.FindPredatorAnimals = !TargetFinder.FindPredatorAnimals;
                    break;
                case 2:
                    TargetFinder.FindHumanoids = !TargetFinder.FindHumanoids;
                    break;
                case 3:
                    TargetFinder.FindEnemyHumanoids = !TargetFinder.FindEnemyHumanoids;
                    break;
            }

            // When armed, the turret drops its target and searches again right away with the new
            // filters.
            if (_currentState != TurretState.NoAmmo)
            {
                _currentTarget = null;
                TargetFinder.ForceUpdateNearTargets();
                FindNewTarget();
            }
        }

        private void OnAmmoInventoryChanged()
        {
            CheckForUpdate();

            // Switches state only when ammo crosses between zero and non-zero.
            if (_currentState == TurretState.NoAmmo && AmmoInventory.GetAmountResource(_ammoItem) > 0)
            {
                _currentState = TurretState.Patrol;
                UpdateTurretState();
            } else if (_currentState != TurretState.NoAmmo && AmmoInventory.GetAmountResource(_ammoItem) == 0)
            {
                _currentState = TurretState.NoAmmo;
                UpdateTurretState();
            }
        }

        private void PrepareLine()
        {
            // Thin red line on a child object, kept hidden until a shot.
            var line = AssetResourcesManager.CreateEmptyGameObject("TurretLaser", transform);
            _laserBeam = line.AddComponent<LineRenderer>();
            _laserBeam.material = new Material(Shader.Find("Particles/Additive"));
            _laserBeam.startColor = Color.red;
            _laserBeam.endColor = Color.red;
            _laserBeam.startWidth = 0.025f;
            _laserBeam.endWidth = 0.025f;
            _laserBeam.enabled = false;
        }

        private void UpdateTurretState()
        {
            // Makes the new state act on its next update.
            _timer = 0;

            if (_currentState == TurretState.NoAmmo)
            {
                _laserBeam.enabled = false;
                _animator.SetBool("Fire", false);

                // Materials 1 and 2 are the lamps: yellow/green for NoAmmo, green/green for
                // Patrol, green/red for Attack.
                StatusLampRenderer.materials[1].color = Color.yellow;
                StatusLampRenderer.materials[2].color = Color.green;
            }
            else if (_currentState == TurretState.Patrol)
            {
                _laserBeam.enabled = false;
                _animator.SetBool("Fire", false);

                StatusLampRenderer.materials[1].color = Color.green;
                StatusLampRenderer.materials[2].color = Color.green;
            }
            else if (_currentState == TurretState.Attack)
            {
                // Attack leaves the laser and animator alone. AttackTarget switches them on when
                // it fires.
                StatusLampRenderer.materials[1].color = Color.green;
                StatusLampRenderer.materials[2].color = Color.red;
            }
        }

        // Проверяет, может ли предмет в слоте улучшить турель, и сообщает об этом
        private void CheckForUpdate()
        {
            var itemHolder = AmmoInventory.GetItemHolderAtSlotIndex(0);

            // Same test as Upgrade, so the published flag says whether Upgrade would succeed now.
            var isNeedUpdate = itemHolder != ItemHolder.ItemHolderNull && itemHolder.Item.UpgradeProperties.Initialized &&
                                _item.Equals(itemHolder.Item.UpgradeProperties.ItemToUpgrade) &&
                                itemHolder.Item.UpgradeProperties.UpgradeLevel - _currentUpgradeLevelData.Level == 1;

            ModelViewEventLink.Publish("upgrade_state_changed", isNeedUpdate);
        }

        private void UpdateTurretStats()
        {
            // Animation speed is the inverse of the shot interval. An AttackTime of 0.5 plays at
            // 2x.
            _animator.speed = 1f / _currentUpgradeLevelData.AttackTime;
            TargetFinder.SetMaxRange(_currentUpgradeLevelData.ShootRange);
        }

        private void UpdateOwnerCluster()
        {
            // The turret changes cluster only when it has none or its tower is outside the current
            // one.
            if (_ownerCluster == null || !_ownerCluster.IsPointInside(GetPosition()))
            {
                if (_ownerCluster != null)
                {
                    _ownerCluster.RemoveClusterObject(this);
                }

                _ownerCluster = _spaceManager.FastClusterSearch(GetPosition());
                _ownerCluster.AddClusterObject(this);

                // Activation follows the new cluster's state at the moment of joining.
                _activated = _ownerCluster.IsActive;
            }
        }

        private void RemoveFromOwnerCluster()
        {
            if (_ownerCluster != null)
            {
                _ownerCluster.RemoveClusterObject(this);
            }
        }

        private void ShowHitVfx(RaycastHit hit, bool isMeat = false)
        {
            // Hit particles are skipped when the graphics preset turns them off.
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
            {
                return;
            }

            var particle = GetVfx(isMeat ? "BulletBloodHitVfx" : "BulletHitVfx");

            particle.transform.position = hit.point;
            // The effect faces along the surface normal at the hit point.
            particle.transform.forward = hit.normal;

            particle.Play();
        }

        private PoolableParticleController GetVfx(string prefab)
        {
            // Reuses a pooled effect under the prefab name and creates one only when the pool has
            // none.
            var inPoolObj = _poolController.Pop(prefab);
            if (inPoolObj == null)
            {
                return CreateVfx(prefab);
            }

            return inPoolObj.GetCachedTransform().GetComponent<PoolableParticleController>();
        }

        private PoolableParticleController CreateVfx(string prefabName)
        {
            var go = AssetResourcesManager.InstantiateFromReference(prefabName, null, false);

            var poolableComponent = go.GetComponent<PoolableParticleController>();
            // Given the same prefab name that GetVfx uses as its pool key.
            poolableComponent.Initialize(prefabName, null);

            return poolableComponent;
        }
    }
}
