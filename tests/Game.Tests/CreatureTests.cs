/*
 * Tests creatures in a started game: a fox that bites and gives up a chase, a deer that wanders
 * and flees, and guards at a rebel base. It also covers auto aim, zone spawning and pooling, and a
 * pet dog with its doghouse. Creatures come from their zones or from Spawn, which builds a spawn
 * placer and then finds the new creature by its exact position. Hit deals damage scaled by a
 * coefficient through the creature's hitable target, and TakeLoot opens a storage and presses take
 * all. Timed behaviour is awaited with RunUntil, which steps the game in 0.1 s slices up to a
 * limit.
 */
using System;
using System.Linq;
using Controllers;
using Controllers.Characters.LifeForm;
using Controllers.Characters.LifeForm.Pet;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.Locations.RebelBase;
using Controllers.World.Spawn;
using Models.FactoryManager;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Tools;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class CreatureTests
    {
        /// <summary>
        /// The player stands here to wake the island_foxes zone, and the fox test spawns near it.
        /// </summary>
        private static readonly Vector3 FoxZoneCentre = new Vector3(375f, 10f, -25f);

        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        private static float PlayerHealth(PlayerViewController player)
        {
            return player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue;
        }

        /// <summary>
        /// Runs until the condition holds, at most the given seconds.
        /// </summary>
        private static bool RunUntil(Func<bool> condition, float seconds)
        {
            // The condition is checked before each slice, so one already true costs no time. Float
            // steps mean the slice count can be one off seconds / 0.1.
            for (float time = 0f; time < seconds && condition() == false; time += 0.1f)
            {
                TestGame.Run(0.1f);
            }

            // The condition is checked once more after the last slice, so one met on the final
            // step still passes.
            return condition();
        }

        /// <summary>
        /// Places a creature as the zones and the environment director do, through a placer in the
        /// active cell.
        /// </summary>
        private static T Spawn<T>(BasicLifeFormType type, Vector3 position, BasicLifeFormsSpawnZone zone = null) where T : BasicLifeForm
        {
            // Each call makes a new parent object, and UpdateOwnerCluster runs only after
            // position, zone and model are set.
            var placer = new BasicLifeFormSpawnPlacer(new GameObject("Creatures"));
            placer.Position = position;
            placer.LinkedZone = zone;
            placer.SetDefaultModel(type);
            placer.UpdateOwnerCluster();
            // The creature is found right away, before it moves, by Vector3 equality, which Unity
            // compares with a small tolerance. First throws if nothing stands there.
            return Object.FindObjectsOfType<T>().First(creature => creature.GetCachedTransform().position == position);
        }

        private static void Hit(BasicLifeForm creature, PlayerViewController player, float damageCoeff)
        {
            // Every hit is an ak47 shot from the player scaled by damageCoeff. The tests use 10 or
            // 100 to kill and 0.1 or 1 to wound.
            creature.ThisTarget.Hitable.Hit(HitMessage.Create(player.ThisTarget, ItemBasePool.GetItem("ak47"), damageCoeff));
        }

        /// <summary>
        /// Opens a storage as the player's use does and presses its take-all button.
        /// </summary>
        private static void TakeLoot(IBaseInteractive storage, PlayerViewController player)
        {
            // Use opens the storage's UI, and First takes the first TakeAllButton found in the
            // scene.
            storage.Use(player);
            var button = Object.FindObjectsOfType<UIEventListener>().First(listener => listener.name == "TakeAllButton");
            UICamera.Notify(button.gameObject, "OnClick", null);
        }

        [Fact]
        public void PredatorChasesAndBitesGivesUpWhenStuckAndDiesWithLoot()
        {
            var player = Player(TestGame.Start());
            player.CachedTransform.position = FoxZoneCentre;
            TestGame.Run(0.1f);
            var zone = Object.FindObjectsOfType<BasicLifeFormsSpawnZone>().First(found => found.ZoneId == "island_foxes");
            var fox = Spawn<PredatorAnimal>(BasicLifeFormType.Fox, FoxZoneCentre + new Vector3(0f, 0f, 8f), zone);

            // Within 10 s the fox bites the player and holds the player as its target.
            Assert.True(RunUntil(() => PlayerHealth(player) < 100f, 10f));
            Assert.Equal(player.ThisTarget, fox.Behaviour.Brain.CurrentTarget);

            // The player steps away; the fox, chasing, reports it cannot get on.
            player.CachedTransform.position = FoxZoneCentre + new Vector3(0f, 0f, -30f);
            TestGame.Run(1.5f);
            // OnTargetReached(true) is called by hand rather than waiting for the agent.
            fox.NavigationAgent.OnTargetReached(true);
            TestGame.Run(0.1f);
            // Giving up drops the target, sets NeedBackToZone and sends the agent to a point
            // inside its zone's bounds.
            Assert.Null(fox.Behaviour.Brain.CurrentTarget);
            Assert.True(fox.Behaviour.Brain.NeedBackToZone);
            Assert.True(fox.SelfZone.GetBounds().Contains(fox.NavigationAgent.CurrentTarget));

            // A 10x hit kills the fox, sets the Death animator flag and leaves 1 to 2 dog_food to
            // take.
            Hit(fox, player, 10f);
            TestGame.Run(0.2f);
            Assert.False(fox.IsAlive());
            Assert.True(fox.Animator.GetBool("Death"));
            TakeLoot(fox.GetComponentInChildren<BasicLifeFormInventory>(), player);
            Assert.InRange(player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("dog_food"), 1, 2);
        }

        [Fact]
        public void HerbivoreIdlesWandersFleesAndDiesWithLoot()
        {
            var player = Player(TestGame.Start());
            TestGame.Run(0.1f);
            var deer = Spawn<HerbivoreAnimal>(BasicLifeFormType.Deer, TestGame.Ground(40f, 0f));
            // Interest is set to 0.3 before its animator is watched.
            deer.Stats.Interest = 0.3f;

            bool walked = false, idled = false;
            // Up to 60 half-second steps, 30 s, stopping once Walk and Idle have each been seen.
            // The flags are ORed, so a state seen once stays counted.
            for (int step = 0; step < 60 && (walked && idled) == false; step++)
            {
                TestGame.Run(0.5f);
                walked |= deer.Animator.GetBool("Walk");
                idled |= deer.Animator.GetBool("Idle");
            }

            Assert.True(walked && idled);

            player.CachedTransform.position = deer.GetCachedTransform().position + new Vector3(5f, 0f, 0f);
            // With the player 5 units away the deer runs within 5 s and is over 8 units off 2 s
            // later.
            Assert.True(RunUntil(() => deer.Animator.GetBool("Run"), 5f));
            TestGame.Run(2f);
            Assert.True((deer.GetCachedTransform().position - player.CachedTransform.position).magnitude > 8f);

            Hit(deer, player, 10f);
            TestGame.Run(0.2f);
            Assert.True(deer.Animator.GetBool("Death"));
            TakeLoot(deer.GetComponentInChildren<BasicLifeFormInventory>(), player);
            Assert.InRange(player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("dog_food"), 2, 4);
        }

        [Fact]
        public void EnemyHumanoidsRaiseTheAlarmShootAlertAlliesAndLeaveABackpack()
        {
            var player = Player(TestGame.Start());
            // At ground (350, 400), one second brings the guards into the scene; 3 to 5 are
            // expected.
            player.CachedTransform.position = TestGame.Ground(350f, 400f);
            TestGame.Run(1f);
            var guards = Object.FindObjectsOfType<EnemyHumanoid>();
            Assert.InRange(guards.Length, 3, 5);

            // The first guard dies from a 100x hit. A 0.1x hit on the second makes every other
            // guard target the player before any time runs.
            Hit(guards[0], player, 100f);
            Hit(guards[1], player, 0.1f);
            Assert.All(guards.Skip(1), guard => Assert.Equal(player.ThisTarget, guard.Behaviour.Brain.CurrentTarget));
            TestGame.Run(0.2f);
            // 0.2 s later the dead guard is ragdolled.
            Assert.True(guards[0].GetComponent<RagdollHelper>().ragdolled);

            var rebels = Object.FindObjectOfType<RebelBaseLocation>();
            // The base alert comes on within 5 s, and a backpack with at least 5 rifle ammo
            // appears within 6 s more.
            Assert.True(RunUntil(() => rebels.IsAlertEnabled(), 5f));
            Assert.True(RunUntil(() => Object.FindObjectOfType<HumanoidBackpackController>() != null, 6f));
            TakeLoot(Object.FindObjectOfType<HumanoidBackpackController>(), player);
            Assert.True(player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("ammo_rifle") >= 5);
            // Last, the player loses health within 15 s.
            Assert.True(RunUntil(() => PlayerHealth(player) < 100f, 15f));
        }

        [Fact]
        public void AimButtonSwitchesAutoAimWhichLocksTheNearestTargetInTheCone()
        {
            var player = Player(TestGame.Start());
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            // An ak47 is added and equipped by using its inventory slot before aim is switched.
            inventory.AddItem("ak47", 1);
            player.UseItem(inventory.Slots.First(slot => slot.Item.Names[0] == "ak47"));
            TestGame.Run(0.1f);
            // The nearest deer, out of the cone, comes first and must not hide those in it.
            Spawn<HerbivoreAnimal>(BasicLifeFormType.Deer, TestGame.Ground(8f, 3f));
            var inCone = Spawn<HerbivoreAnimal>(BasicLifeFormType.Deer, TestGame.Ground(0f, 20f));
            Spawn<HerbivoreAnimal>(BasicLifeFormType.Deer, TestGame.Ground(0f, 35f));

            // The first click turns auto aim on, and 1.2 s lets it lock a target.
            player.InputController.InputPlayerBinder.AimButtonClicked(null);
            TestGame.Run(1.2f);
            // The deer at (0, 20) is locked rather than the nearest one outside the cone or the
            // farther one at (0, 35).
            Assert.Equal(inCone.ThisTarget, player.PlayerAutoAimController.CurrentTargetAimData.Target);
            // The second click turns auto aim off and clears the target.
            player.InputController.InputPlayerBinder.AimButtonClicked(null);
            Assert.False(player.PlayerAutoAimController.AutoAimMode);
            Assert.Null(player.PlayerAutoAimController.CurrentTargetAimData.Target);
        }

        [Fact]
        public void CreatureZonesSpawnWhileActivePoolWhenAsleepAndKeepTheirState()
        {
            // One second in the zone spawns its 2 foxes and marks the zone explored.
            var game = TestGame.Start();
            var player = Player(game);
            player.CachedTransform.position = FoxZoneCentre;
            TestGame.Run(1f);
            var foxes = Object.FindObjectsOfType<PredatorAnimal>();
            Assert.Equal(2, foxes.Length);
            Assert.True(foxes[0].SelfZone.ExploredByPlayer);

            // 3.5 s at ground (0, 0) removes the foxes, and 3.5 s back in the zone brings both
            // back.
            player.CachedTransform.position = TestGame.Ground(0f, 0f);
            TestGame.Run(3.5f);
            Assert.Empty(Object.FindObjectsOfType<PredatorAnimal>());
            player.CachedTransform.position = FoxZoneCentre;
            TestGame.Run(3.5f);
            foxes = Object.FindObjectsOfType<PredatorAnimal>();
            Assert.Equal(2, foxes.Length);

            // One fox is killed and the other wounded, and the survivor's health is kept to
            // compare after the restart.
            Hit(foxes[0], player, 10f);
            Hit(foxes[1], player, 1f);
            float health = foxes[1].GetCurrentHp();
            TestGame.Save(game);

            player = Player(TestGame.Start(keepData: true));
            player.CachedTransform.position = FoxZoneCentre;
            TestGame.Run(1f);
            // After the restart only the wounded fox returns, with the same health, and the zone
            // stays explored.
            var fox = Assert.Single(Object.FindObjectsOfType<PredatorAnimal>());
            Assert.Equal(health, fox.GetCurrentHp());
            Assert.True(fox.SelfZone.ExploredByPlayer);
        }

        [Fact]
        public void PetDogFollowsRoamsEatsTiresGuardsOpensItsPanelAndIsSavedWithItsDoghouse()
        {
            var game = TestGame.Start();
            var player = Player(game);
            // A doghouse is placed from its template, and the dog is looked up right after. owner
            // is kept for its save model.
            var owner = game.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager
                .PlaceGroundPlacedObjectFromTemplate(ItemBasePool.GetItem("doghouse"), TestGame.Ground(10f, 0f), Vector3.zero);
            var doghouse = owner.gameObject;
            var dog = Object.FindObjectOfType<DogPet>();

            // The player moves 30 units away; the dog follows to within 4 units in 20 s, losing
            // energy and gaining hunger.
            player.CachedTransform.position = TestGame.Ground(-20f, 0f);
            Assert.True(RunUntil(() => (dog.transform.position - player.CachedTransform.position).magnitude < 4f, 20f));
            Assert.True(dog.Energy < 100f && dog.Hunger > 0f);
            // Seeding UnityEngine.Random makes the up-to-120 s wait for barking repeatable.
            UnityEngine.Random.InitState(8);
            Assert.True(RunUntil(() => dog.Animator.GetBool("Barking"), 120f));

            // A fox 6 units from the dog is hurt within 10 s.
            var fox = Spawn<PredatorAnimal>(BasicLifeFormType.Fox, dog.transform.position + new Vector3(6f, 0f, 0f));
            Assert.True(RunUntil(() => fox.GetCurrentHp() < fox.GetMaxHp(), 10f));

            // In WalkAround the dog stays behind: 3 s after the player moves to -60 it is over 20
            // units away.
            dog.ChangeState(DogPet.PetState.WalkAround);
            player.CachedTransform.position = TestGame.Ground(-60f, 0f);
            TestGame.Run(3f);
            Assert.True((dog.transform.position - player.CachedTransform.position).magnitude > 20f);

            // With 3 dog_food in the feeder, the doghouse's model is taken and the doghouse
            // destroyed. The pet's saved hunger is set to 65, and the model is put back on the
            // same object.
            dog.FeederHolderSlot.PlaceItem(ItemHolderFactory.GetItem("dog_food", 3), true);
            var saveModel = owner.GetModel();
            owner.ManualDestroy();
            ((DoghouseSaveModelComponent)saveModel.GetComponentByType(DoghouseSaveModelComponent.StringName)).PetSaveModel.Hunger = 65f;
            doghouse.GetComponent<GameObjectMainComponent>().SetModel(saveModel);
            TestGame.Run(0.1f);
            // The rebuilt dog is a new object, so it is looked up again.
            dog = Object.FindObjectOfType<DogPet>();
            Assert.Equal(DogPet.PetState.WalkAround, dog.CurrentState);
            // It keeps WalkAround and stands within 0.5 of the doghouse's spawn position.
            Assert.InRange(Vector3.Distance(doghouse.GetComponent<DoghouseController>().SpawnPosition, dog.transform.position), 0f, 0.5f);
            // It ate two of the three food on load, and hunger fell from 65 to between 5 and 6.
            Assert.InRange(dog.Hunger, 5f, 6f);
            Assert.Equal(1, dog.FeederHolderSlot.HasItemAmount("dog_food"));

            // Using the dog opens its PetPanel.
            dog.Use(player);
            Assert.NotNull(Object.FindObjectOfType<UI.GameUi.GameInventory.PetPanel>());

            // Told to follow, the dog swims after the player into the pond, on its top (9.5) and not
            // on its floor (7 in the middle).
            UICamera.Notify(Object.FindObjectsOfType<UIEventListener>().First(listener => listener.name == "FollowButton").gameObject, "OnClick", null);
            player.CachedTransform.position = TestGame.Ground(-120f, 40f);
            // The distance to (-120, 40) is measured in x and z only, so the height is checked on
            // its own next.
            Assert.True(RunUntil(() => new Vector2(dog.transform.position.x + 120f, dog.transform.position.z - 40f).magnitude < 4f, 60f));
            Assert.True(dog.transform.position.y > 9f);
        }
    }
}
