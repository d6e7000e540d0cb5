/*
 * Shared base for pets that holds the template, the hunger and energy stats, the navmesh agent and
 * the player reference, and drives per-frame stat changes and movement. A pet is started either by
 * Initialize with fresh stats or by SetSaveModel from saved data, and both run MainInitialize and
 * then a subclass hook. Update does nothing until that setup has run; after that it drains energy,
 * raises hunger, ticks the agent and calls OnUpdate. Agent move-state events choose Walk or Run
 * animation triggers, and ManualDestroy unsubscribes before destroying the object.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Models;
using Models.SaveModels.Pet;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Controllers.Characters.LifeForm.Pet
{
    public class BasicPet : MonoBehaviour
    {
        public PetTemplate Template { get; protected set; }
        public AudioSource EntityAudioSource { get; protected set; }
        protected PlayerViewController _player;
        public World.LifeFormNavigation.CharacterAndNavMeshAgent CharacterNavMeshAgent { get; protected set; }
        public float SqrDistanceToPlayer { get; protected set; }
        public Animator Animator { get; protected set; }
        public List<string> AnimationStates { get; protected set; }
        public float Hunger { get; protected set; }
        public float Energy { get; protected set; }
        private SoundManager _soundManager;
        private bool _initialized;

        /// <summary>
        /// A fresh pet gets zero hunger and full energy, set before the subclass hook so the hook
        /// can read them.
        /// </summary>
        public void Initialize(PetTemplate template)
        {
            Template = template;
            Hunger = 0;
            Energy = 100;
            MainInitialize();
            OnInitialize(template);
        }

        /// <summary>
        /// Stats are loaded after MainInitialize and before OnSetSaveModel, so subclasses see the
        /// saved values.
        /// </summary>
        public void SetSaveModel(PetSaveModel saveModel)
        {
            Template = ModelsManager.ModelsData.Pets[saveModel.TemplateName];
            MainInitialize();
            Hunger = saveModel.Hunger;
            Energy = saveModel.Energy;
            OnSetSaveModel(saveModel);
        }

        private  void MainInitialize()
        {
            Animator = GetComponent<Animator>();
            EntityAudioSource = GetComponent<AudioSource>();
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _soundManager = GameManager.Instance.SoundManager;
            CharacterNavMeshAgent = GetComponent<World.LifeFormNavigation.CharacterAndNavMeshAgent>();
            CharacterNavMeshAgent.Initialize();    
            CharacterNavMeshAgent.SetCurrentNavMeshBox(_player.LocalNavMeshBuilder, "RuntimeBake");
            // 6.25 is the stopping distance squared, which is 2.5 units.
            CharacterNavMeshAgent.SqrStoppingDisnace = 6.25f;
            // ManualDestroy removes these subscriptions.
            CharacterNavMeshAgent.OnTargetReached += OnReachTarget;
            CharacterNavMeshAgent.OnMovingStateChanged += OnMoveStateChanged;
            _initialized = true;
        }

        public virtual PetSaveModel GetSaveModel()
        {
            PetSaveModel saveModel = new PetSaveModel(null);
            saveModel.TemplateName = Template.Name;
            saveModel.Hunger = Hunger;
            saveModel.Energy = Energy;
            // DogPet uses this local time to catch its stats up on restore.
            saveModel.SaveTime = System.DateTime.Now;
            return saveModel;
        }

        protected virtual void OnInitialize(PetTemplate template) { }

        protected virtual void OnSetSaveModel(PetSaveModel saveModel) { }

        private void Update()
        {
            // Skips frames before setup has run or when there is no player.
            if (_initialized == false || _player == null)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            UpdateEnergy(deltaTime);
            UpdateHunger(deltaTime);
            CharacterNavMeshAgent.ManualUpdate(deltaTime);
            OnUpdate(deltaTime);
        }
        
        protected virtual void OnUpdate(float delta) { }
        protected virtual void OnManualDestory() { }

        protected virtual void OnReachTarget(bool isStuck) { }
        
        public void ManualDestroy()
        {
            // Handlers are unsubscribed before Destroy so the agent keeps no handlers into a
            // destroyed pet. The subclass hook runs while the object still exists.
            if (CharacterNavMeshAgent != null)
            {
                CharacterNavMeshAgent.OnTargetReached -= OnReachTarget;
                CharacterNavMeshAgent.OnMovingStateChanged -= OnMoveStateChanged;
            }
            OnManualDestory();
            Destroy(gameObject);
        }

        public void MoveToPlayer()
        {
            if (_player == null)
            {
                return;
            }
            CharacterNavMeshAgent.MoveToPoint(_player.CachedTransform.position, false);
        }

        /// <summary>
        /// Stores a squared distance, for comparison against squared thresholds such as DogPet's
        /// SQR_DISTANCE_TO_WAIT_PLAYER. The value stays unchanged when there is no player.
        /// </summary>
        public void UpdateDistanceToPlayer()
        {
            if (_player == null)
            {
                return;
            }
            SqrDistanceToPlayer = (CharacterNavMeshAgent.CachedTransform.position - _player.CachedTransform.position).sqrMagnitude;
        }

        /// <summary>
        /// Returns Vector3.zero when there is no player.
        /// </summary>
        public Vector3 GetPlayerPosition()
        {
            if (_player == null)
            {
                return Vector3.zero;
            }
            return _player.CachedTransform.position;
        }

        public void SetAnimationState(string animState)
        {
            // Resetting every known trigger first stops an earlier, unconsumed trigger from firing
            // after this one. The subclass must fill AnimationStates before any state change.
            foreach (string state in AnimationStates)
            {
                Animator.ResetTrigger(state);
            }
            Animator.SetTrigger(animState);
        }

        public void PlaySound(string soundName)
        {
            if (EntityAudioSource != null)
            {
                _soundManager.PlayWorldObjectSound(soundName, EntityAudioSource, false);
            }
        }

        public void UpdateEnergy(float delta)
        {
            // Energy drains and hunger grows at the template's per-second rates, and each is
            // clamped to 0..100 afterwards.
            Energy -= Template.EnergyPerSecond * delta;
            CheckEnergyStat();
        }

        public void UpdateHunger(float delta)
        {
            Hunger += Template.HungerPerSecond * delta;
            CheckHungerStat();
        }

        protected void CheckEnergyStat() {
            if (Energy > 100f) {
                Energy = 100f;
            } else if (Energy < 0f) {
                Energy = 0f;
            }
        }
        
        protected void CheckHungerStat() {
            if (Hunger > 100f) {
                Hunger = 100f;
            } else if (Hunger < 0f) {
                Hunger = 0f;
            }
        }

        private void OnMoveStateChanged(string state)
        {
            // In the walk state the pet uses Run when the agent moves faster than the template's
            // walk speed, otherwise Walk. Swimming uses Walk, and any other state leaves the
            // trigger unchanged.
            if (state == "walk")
            {
                SetAnimationState(CharacterNavMeshAgent.Speed > Template.WalkSpeed ? "Run" : "Walk");
            } else
            if (state == "swim")
            {
                SetAnimationState("Walk");
            }
        }
    }
}
