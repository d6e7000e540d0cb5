/*
 * Dog pet built on BasicPet that follows the player or roams near its doghouse and eats dog food
 * from its own feeder slot. When CanAttack is set, it picks targets through a LifeFormTargetFinder
 * and hits them with its template's ammo item. Decisions live in a PetDogBehavior, whose current
 * state is ticked each frame and which receives string commands for target changes and navigation
 * results. A save stores the state name and the feeder contents. On load, hunger and energy are
 * caught up for the time since saving, with feeder food eaten first. Use opens the pet panel in
 * the player's inventory UI.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.Behaviours;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.Target;
using Controllers.World;
using Controllers.World.Base;
using Models;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.Pet;
using UI.GameUi.GameInventory;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;
using FactoryManager = Models.FactoryManager;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Controllers.Characters.LifeForm.Pet
{
    public class DogPet : BasicPet, IBaseInteractive
    {
        /// <summary>
        /// A squared distance: 90000 is 300 units.
        /// </summary>
        public const float SQR_DISTANCE_TO_WAIT_PLAYER = 90000;
        
        public enum PetState
        {
            FollowByPlayer,
            WalkAround
        }

        public PetState CurrentState { get; private set; }
        public bool CanAttack;
        public ItemHolderSlot FeederHolderSlot { get; private set; }
        /// <summary>
        /// Worry runs from 0 to 1 and rises while a target is near; UpdateWorry handles it.
        /// </summary>
        private float _worry;
        /// <summary>
        /// The hunger removed by one dog_food item, read from that item's consumable properties.
        /// </summary>
        private float _foodByFeed;
        public ImTarget CurrentPetTarget { get; private set; }
        public LifeFormTargetFinder TargetFinder { get; private set; }
        private PetDogBehavior _behavior;
        private float _checkFeederTimer;
        public DoghouseController SelfDoghouse { get; set; }

        private ItemBase _feedItem;
        private ItemBase _ammo;

        protected override void OnInitialize(PetTemplate template)
        {
            CurrentState = PetState.FollowByPlayer;
            FeederHolderSlot = new ItemHolderSlot(null);
            InitializeMainData();
            ActivateBehavior();
        }

        /// <summary>
        /// The order of these steps matters. The slot must exist before InitializeMainData sets its
        /// allowed items, and the stat catch-up needs the food values that InitializeMainData
        /// reads. WalkAround placement also needs SelfDoghouse assigned before this runs.
        /// </summary>
        protected override void OnSetSaveModel(PetSaveModel saveModel)
        {
            CurrentState = StateNameToEnum(saveModel.PetState);
            FeederHolderSlot = new ItemHolderSlot(saveModel.FeederSlotSaveModel);
            CharacterNavMeshAgent.PlaceAt(CurrentState != PetState.WalkAround ? FindPointAroundPlayer() : SelfDoghouse.SpawnPosition);
            InitializeMainData();
            UpdateStatsAfterRestore(saveModel.SaveTime);
            ActivateBehavior();
        }

        public override PetSaveModel GetSaveModel()
        {
            PetSaveModel saveModel = base.GetSaveModel();
            saveModel.PetState = StateEnumToString(CurrentState);
            saveModel.FeederSlotSaveModel = FeederHolderSlot.GetModel();
            return saveModel;
        }

        private void InitializeMainData()
        {
            AnimationStates = new List<string>()
            {
                "Idle",
                "Walk",
                "Run",
                "Barking",
                "Sleep",
            };
            // The pooled dog_food item decides which items the feeder accepts and how much hunger
            // each one removes.
            _feedItem = FactoryManager.ItemBasePool.GetItem("dog_food");
            FeederHolderSlot.AllowedItemNames = _feedItem.Names;
            _foodByFeed = _feedItem.ConsumableProperties.HungerEffect;
            _behavior = new PetDogBehavior(this);
            // The ammo and the target finder are fetched only for attacking dogs, and OnUpdate
            // uses the finder only under the same flag.
            if (CanAttack)
            {
                _ammo = FactoryManager.ItemBasePool.GetItem(Template.AmmoName);
                TargetFinder = GetComponent<LifeFormTargetFinder>();
            }
        }

        protected override void OnUpdate(float delta)
        {
            if (CanAttack)
            {
                TargetFinder.ManualUpdate(delta);
                UpdateWorry(delta);
            }
            _behavior.CurrentState.Update(delta);
            // The feeder is checked every 10 seconds; the timer starts at zero, so the first
            // update checks at once.
            _checkFeederTimer -= delta;
            if (_checkFeederTimer <= 0)
            {
                _checkFeederTimer = 10;
                CheckFeeder();
            }
        }

        protected override void OnReachTarget(bool isStuck)
        {
            // Agent results reach the behavior as commands, with the agent's current target as the
            // payload.
            _behavior.OnNewCommand(!isStuck ? "target_reached" : "target_reach_failed", CharacterNavMeshAgent.CurrentTarget);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerCustomPanelDataModel customPanelDataModel =
                ModelsManager.ModelsData.CustomPanelViews["pet_panel"];
            // The panel's model from ModelsData is changed in place so it carries this pet's name.
            customPanelDataModel.LocalizedTitle = Template.LocalizedName;
            Dictionary<string, object> p = new Dictionary<string, object>
            {
                {"custom_panel", "PetPanel"},
                {"custom_view_data", customPanelDataModel},
                {"pet_data", this},
            };
            PlayerInventoryInteractionPanel interactionPanel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            interactionPanel.ShowWithParams(p);
            return true;
        }

        public void ChangeState(PetState state)
        {
            // Calls with the same state are ignored, so the behavior hears only real changes.
            if (CurrentState == state)
            {
                return;
            }
            CurrentState = state;
            _behavior.OnPetStateChanged();
        }

        public void CheckFeeder()
        {
            // The dog eats only whole portions. Example: hunger 75 at 20 per feed needs 3. With 5
            // in the slot, 3 are removed and hunger drops to 15; with 2 in the slot, it drops to
            // 35.
            if (Hunger >= _foodByFeed)
            {
                int feedCount = GetFeedCountInSlot();
                int neededCount = (int)(Hunger / _foodByFeed);
                if (feedCount >= neededCount)
                {
                    FeederHolderSlot.RemoveItems(neededCount, true);
                    Hunger -= neededCount * _foodByFeed;
                }
                else
                {
                    FeederHolderSlot.RemoveItems(feedCount, true);
                    Hunger -= feedCount * _foodByFeed;
                }
                CheckHungerStat();
            }
        }

        public void AttackCurrentTager()
        {
            if (CurrentPetTarget != null)
            {
                // The hit names the player's ImTarget as its source, not the dog's.
                CurrentPetTarget.Hitable.Hit(HitMessage.Create(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.ThisTarget, _ammo));    
            }
        }

        public void SetCurrentTarget(ImTarget target, bool notifyBehaviour = true)
        {
            CurrentPetTarget = target;
            _behavior.OnNewCommand("target_changed", CurrentPetTarget);
        }
        
        private void UpdateStatsAfterRestore(DateTime time)
        {
            // Energy comes back at twice its drain rate over the time since saving, while hunger
            // grows at its normal rate and is paid off in whole feeds. Example: 600 s at 0.1
            // hunger per second adds 60, and at 25 per feed 2 are needed. With 2 or more in the
            // slot, both are eaten and the added hunger becomes 0. With only 1 in the slot, the
            // pet gains 35.
            double passedTime = DateTime.Now.Subtract(time).TotalSeconds;
            double energyToRestore = passedTime * Template.EnergyPerSecond * 2;
            double additionalHunger = passedTime * Template.HungerPerSecond;
            int feedCount = GetFeedCountInSlot();
            int neededCount = (int)((additionalHunger)/_foodByFeed);
            if (neededCount > 0)
            {
                if (feedCount >= neededCount)
                {
                    FeederHolderSlot.RemoveItems(neededCount, true);
                    additionalHunger = 0;
                }
                else
                {
                    additionalHunger -= feedCount * _foodByFeed;
                    FeederHolderSlot.RemoveItems(feedCount, true);
                }
            }
            Energy += (float) energyToRestore;
            CheckEnergyStat();
            Hunger += (float) additionalHunger;
            CheckHungerStat();
        }

        private int GetFeedCountInSlot()
        {
            int feedCount = 0;
            // Counts only when the placed item equals dog_food; any other item, or none, counts as
            // zero.
            if (FeederHolderSlot.PlacedItem != ItemHolder.ItemHolderNull &&
                FeederHolderSlot.PlacedItem.Item.Equals(_feedItem))
            {
                feedCount = FeederHolderSlot.PlacedItem.Amount;
            }
            return feedCount;
        }

        private void ActivateBehavior()
        {
            _behavior.Activate();
        }
        
        private Vector3 FindPointAroundPlayer()
        {
            // Picks a random point within 5 units of the player on the horizontal plane, at the
            // player's height.
            Vector2 randomVector = Random.insideUnitCircle * 5;
            return _player.CachedTransform.position + new Vector3(randomVector.x, 0, randomVector.y);
        }
        private void UpdateWorry(float deltaTime)
        {
            // Worry is clamped to 0..1. It rises by 0.2 per second while a target is near and
            // falls by 0.09 otherwise. From zero, a target is taken after just over 2.5 s of
            // nearness. From full worry, the target is dropped after 10 s without one. Between 0.1
            // and 0.5 the current choice holds.
            _worry = Mathf.Clamp01(_worry + ((TargetFinder.HasNearTarget == false ? - 0.09f : 0.2f) * deltaTime));
            if (_worry > 0.5f)
            {
                if (CurrentPetTarget == null && TargetFinder.HasNearTarget)
                {
                    SetCurrentTarget(TargetFinder.TargetsBuffer[0]);
                }
            }
            else if (_worry < 0.1f)
            {
                if (CurrentPetTarget != null)
                {
                    SetCurrentTarget(null);
                }
            }
        }

        private static PetState StateNameToEnum(string stateName)
        {
            if (stateName == "follow_by_player")
            {
                return PetState.FollowByPlayer;
            }
            if (stateName == "walk_around")
            {
                return PetState.WalkAround;
            }
            // Unknown names fall back to FollowByPlayer.
            return PetState.FollowByPlayer;
        }

        private static string StateEnumToString(PetState state)
        {
            if (state == PetState.FollowByPlayer)
            {
                return "follow_by_player";
            }
            return state == PetState.WalkAround ? "walk_around" : string.Empty;
        }
    }
}
