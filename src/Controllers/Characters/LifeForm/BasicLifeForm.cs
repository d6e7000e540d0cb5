/*
 * Shared base for pooled creatures. Initialize collects components, builds stats from the
 * template, disables the optional loot inventory and sets the navigation agent to stopped at speed
 * 1, then calls the OnInitialize hook. An outside caller drives every frame through ManualUpdate,
 * which does nothing while the creature is parked in the pool and otherwise runs target finding,
 * the subclass hook and navigation, in that order. Pool callbacks flip _collectedToPool and switch
 * the target and agent on or off, so Initialize must run before any pool or update call. Damage
 * comes in through Hit, and LifeFormStats clamps it. A kill by the player publishes a bus message,
 * and SetDeadReward fills the loot inventory that a player can then open.
 */
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.Target;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.LifeFormNavigation;
using Models;
using Models.Interactive.Interfaces;
using System.Collections.Generic;
using ThirdParty.NavMeshComponents;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.Characters.LifeForm
{
    //just container for shared properties and methods
    [RequireComponent(typeof(CharacterAndNavMeshAgent))]
    [RequireComponent(typeof(LifeFormTargetFinder))]
    public class BasicLifeForm : MonoBehaviour, IPoolObject
    {
        /// <summary>
        /// Assigned in Initialize; most members dereference them without null checks, so they need
        /// an initialized instance.
        /// </summary>
        public BasicLifeFormTemplate BasicLifeFormTemplate { get; protected set; }
        public AudioSource EntityAudioSource { get; protected set; }
        public ImTarget ThisTarget { get; protected set; }
        public Animator Animator { get; protected set; }
        public CharacterAndNavMeshAgent NavigationAgent { get; protected set; }
        public LifeFormStats Stats { get; protected set; }
        public LifeFormTargetFinder TargetFinder { get; protected set; }

        [SerializeField]
        private BasicLifeFormInventory _lootInventory;
        /// <summary>
        /// Starts true, so ManualUpdate is skipped until OnObjectGetFromPull clears it.
        /// </summary>
        protected bool _collectedToPool = true;

        /// <summary>
        /// Assigned from outside; the base SwitchToSelfZoneNavMeshBox passes it to the agent as the
        /// nav-mesh box.
        /// </summary>
        public BasicLifeFormsSpawnZone SelfZone { get; set; }

        //unity events
        public void Initialize(BasicLifeFormTemplate basicLifeFormTemplate)
        {
            EntityAudioSource = GetComponent<AudioSource>();
            TargetFinder = GetComponent<LifeFormTargetFinder>();
            BasicLifeFormTemplate = basicLifeFormTemplate;
            Stats = new LifeFormStats(basicLifeFormTemplate);
            Animator = GetComponentInChildren<Animator>();
            // A random playback rate from 0.9 to 1.1 keeps identical creatures from animating in
            // lockstep.
            Animator.speed = UnityEngine.Random.Range(0.9f, 1.1f);
            ThisTarget = GetComponentInChildren<ImTarget>();

            // While disabled, the inventory's Use opens nothing and GetHint returns an empty
            // string, so a living creature cannot be looted.
            if (_lootInventory != null)
            {
                _lootInventory.Initialize(BasicLifeFormTemplate);
                _lootInventory.enabled = false;
            }

            NavigationAgent = GetComponent<CharacterAndNavMeshAgent>();
            NavigationAgent.Initialize();
            // The value is a squared distance: 6.25 means the agent stops within 2.5 units.
            NavigationAgent.SqrStoppingDisnace = 6.25f;
            // The agent stays put until MoveToPoint clears IsStopped.
            NavigationAgent.IsStopped = true;
            // OnDestroy removes this handler; subclasses react through the OnReachTarget override.
            NavigationAgent.OnTargetReached += OnReachTarget;
            NavigationAgent.Speed = 1.0f;

            // Called last, so subclass setup can use every component fetched above.
            OnInitialize();
        }

        /// <summary>
        /// Finder first, so the subclass logic sees targets found this frame; the agent moves
        /// afterwards toward whatever the logic chose.
        /// </summary>
        public void ManualUpdate(float delta)
        {
            if (_collectedToPool)
            {
                return;
            }

            TargetFinder.ManualUpdate(delta);
            OnManualUpdate(delta);
            NavigationAgent.ManualUpdate(delta);
        }

        private void OnDestroy()
        {
            // Guards against destruction before Initialize ever assigned the agent.
            if (NavigationAgent != null)
            {
                NavigationAgent.OnTargetReached -= OnReachTarget;
            }

            OnManualDestroy();
        }

        //virtual 
        protected virtual void OnInitialize()
        { }

        protected virtual void OnManualUpdate(float delta)
        { }

        protected virtual void OnManualDestroy()
        { }

        protected virtual void OnHit(HitMessage hitMessage)
        { }

        protected virtual void OnReachTarget(bool isStuck)
        { }

        protected virtual void OnRestoreFromPool()
        { }

        /// <summary>
        /// Places the agent first, then reselects the nav-mesh box through the virtual method,
        /// which EnemyHumanoid redirects to its location's box.
        /// </summary>
        public virtual void PlaceIn(Vector3 position)
        {
            NavigationAgent.PlaceAt(position);
            SwitchToSelfZoneNavMeshBox();
        }

        /// <summary>
        /// Enables looting and rolls each DeadReward entry on its own. Dictionary.Add throws if two
        /// entries with the same ItemName both pass.
        /// </summary>
        public void SetDeadReward()
        {
            _lootInventory.enabled = true;

            Dictionary<string, int> items = new Dictionary<string, int>();

            foreach (var reward in BasicLifeFormTemplate.DeadReward)
            {
                // Random.Range(0, 100) gives an int from 0 to 99, so Chance 25 passes for 25 of
                // 100 values. The int amount range leaves out Max: Min 1, Max 3 yields 1 or 2.
                if (UnityEngine.Random.Range(0, 100) < reward.Chance)
                {
                    items.Add(reward.ItemName, UnityEngine.Random.Range(reward.Amount.Min, reward.Amount.Max));
                }
            }

            _lootInventory.SetReward(items);
        }

        //pool events
        public void OnObjectPulled()
        {
            ThisTarget.enabled = false;
            NavigationAgent.Disable();

            if (_lootInventory != null)
            {
                _lootInventory.enabled = false;
            }

            _collectedToPool = true;
        }

        /// <summary>
        /// Reverses OnObjectPulled, then calls OnRestoreFromPool once the flag is cleared so
        /// subclasses can reset their state.
        /// </summary>
        public void OnObjectGetFromPull()
        {
            ThisTarget.enabled = true;
            NavigationAgent.Enable();
            _collectedToPool = false;
            OnRestoreFromPool();
        }

        //hit properties
        public Transform GetCachedTransform()
        {
            return NavigationAgent.CachedTransform;
        }

        //be sure all zone
        public bool HasZone()
        {
            return SelfZone != null;
        }

        public void SetAnimationTrigger(string animationTrigger)
        {
            Animator.SetTrigger(animationTrigger);
        }

        public void ResetAnimationTrigger(string animationTrigger)
        {
            Animator.ResetTrigger(animationTrigger);
        }

        public void UpdateSpeedValueToAnimator()
        {
            if (Animator != null)
            {
                // Writes the agent's current speed into the "Speed" parameter each time it is
                // called; this and the reset below skip a missing Animator.
                Animator.SetFloat("Speed", NavigationAgent.GetCurrentMoveVelocity());
            }
        }

        public void ResetSpeedValueInAnimator()
        {
            if (Animator != null)
            {
                Animator.SetFloat("Speed", 0.0f);
            }
        }

        /// <summary>
        /// Searches the controller's clips in order for an exact name match and returns the first
        /// one's length; an unknown name gives 0.
        /// </summary>
        public float GetAnimationLength(string clipName)
        {
            AnimationClip[] clips = Animator.runtimeAnimatorController.animationClips;

            for (int i = 0, iLen = clips.Length; i < iLen; i++)
            {
                AnimationClip clip = clips[i];
                if (clip.name == clipName)
                {
                    return clip.length;
                }
            }

            return 0.0f;
        }

        public virtual void OnAnimationEvent(string data)
        { }

        public void PlaySound(string soundName)
        {
            if (EntityAudioSource != null)
            {
                SoundManager.Instance.PlayWorldObjectSound(soundName, EntityAudioSource);
            }
        }

        /// <summary>
        /// Dead creatures ignore hits. Damage is rounded up: DamagePoints 10, DamageCoeff 0.33,
        /// part 1 gives 3.3, so 4 is taken. OnHit runs after health changes, so subclasses can
        /// detect death with IsAlive.
        /// </summary>
        public void Hit(HitMessage hitMessage, float partCoefficient)
        {
            if (IsAlive())
            {
                Stats.Health -= Mathf.CeilToInt(hitMessage.Item.BaseProperties.DamagePoints * hitMessage.DamageCoeff * partCoefficient);
                OnHit(hitMessage);
                // The first IsAlive check limits this to the hit that kills, and only when the
                // source is marked as the player.
                if (IsAlive() == false && hitMessage.Source != null && hitMessage.Source.Player)
                {
                    EventBus.Instance.Publish(Topic.KilledByPlayer, new KilledByPlayerMessage());
                }
            }
        }

        public float GetCurrentHp()
        {
            return Stats.Health;
        }

        public void SetCurrentHp(float hp)
        {
            // LifeFormStats clamps the value to the range 0 to template max.
            Stats.Health = hp;
        }

        public float GetMaxHp()
        {
            return BasicLifeFormTemplate.HealthPoints;
        }

        public bool IsAlive()
        {
            return Stats.Health > 0.0f;
        }

        /// <summary>
        /// Clears IsStopped, which Initialize set, before giving the destination.
        /// </summary>
        public void MoveToPoint(Vector3 point, bool downRaycast = false)
        {
            NavigationAgent.IsStopped = false;
            NavigationAgent.MoveToPoint(point, downRaycast);
        }

        public void SwitchNavMeshBox(INavMeshBox navMesh, string areaName)
        {
            NavigationAgent.SetCurrentNavMeshBox(navMesh, areaName);
        }

        public virtual void SwitchToSelfZoneNavMeshBox()
        {
            SwitchNavMeshBox(SelfZone, "Walkable");
        }
    }

    /// <summary>
    /// Loot container for a dead creature. Initialize builds a 10-slot inventory, and the
    /// component's enabled flag decides whether it can be looted.
    /// </summary>
    public class BasicLifeFormInventory : MonoBehaviour, IBaseInteractive, IWorldHint
    {
        private InventoryData.Inventory _inventory;
        private BasicLifeFormTemplate _basicLifeFormTemplate;

        public void Initialize(BasicLifeFormTemplate template)
        {
            _basicLifeFormTemplate = template;
            _inventory = new InventoryData.Inventory(10);
        }

        /// <summary>
        /// Replaces the contents: clears the inventory, adds each item pack by name, then raises
        /// one change notification at the end.
        /// </summary>
        public void SetReward(Dictionary<string, int> data)
        {
            InventoryData.InventoryController.Clear(_inventory);

            foreach (var pair in data)
            {
                InventoryData.InventoryController.AddItemsPack(_inventory, FactoryManager.ItemBasePool.GetItem(pair.Key), pair.Value);
            }

            _inventory.NotifyChanged();
        }

        /// <summary>
        /// Returns true even when disabled, without opening anything. Otherwise it titles the
        /// "animal_panel" view data with the creature's localized name and opens the player's
        /// interaction panel on this inventory.
        /// </summary>
        public bool Use(Characters.PlayerControllers.PlayerViewController pvc = null)
        {
            if (!enabled)
            {
                return true;
            }

            var playerCtr = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            var data = MainManagers.ModelsManager.ModelsData.CustomPanelViews["animal_panel"];
            data.LocalizedTitle = _basicLifeFormTemplate.LifeFormNameLocalized;
            var panel = playerCtr.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            panel.ShowWithParams(new Dictionary<string, object>
            {
                    { "custom_panel", "InventoryBoxPanel" },
                    { "inventory", _inventory },
                    { "custom_view_data", data },
                    { "panel_buttons_state", UI.GameUi.GameInventory.PlayerInventoryRightButtonBlockState.InventoryPanel },
            });

            return true;
        }

        public string GetHint()
        {
            // An empty hint while disabled, so no prompt appears on a living creature.
            return enabled ? Localization.Get(_basicLifeFormTemplate.LifeFormNameLocalized) : string.Empty;
        }
    }
}
