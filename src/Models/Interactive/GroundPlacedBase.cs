using Controllers;
using Controllers.Characters.PlayerControllers;
using Models.FactoryManager;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// An item the player has placed on the ground: the owner of its components, saved with its
    /// position and rotation. Its rigidbody lets it fall when the gravity setting is on. A long tap
    /// on it has the player carry it, and it is set down on what is under it.
    /// </summary>
    public class GroundPlacedBase : GameObjectMainComponent, IMoveable
    {
        public ItemBase BaseItem { get; private set; }

        public Transform CachedTransform { get; private set; }

        private Transform _parentBeforeGrab;

        private void Awake()
        {
            CachedTransform = transform;
        }

        public void UpdateRigidbodyState(bool useRigidbody)
        {
            var body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = !useRigidbody;
                body.useGravity = useRigidbody;
            }
        }

        /// <summary>
        /// Carried, it neither falls nor stops the player's rays and steps.
        /// </summary>
        public bool Grab(PlayerViewController player)
        {
            _parentBeforeGrab = CachedTransform.parent;
            UpdateRigidbodyState(false);
            SetCollidersEnabled(false);
            return true;
        }

        /// <summary>
        /// Set down on the ground or the floor under where it was carried; the player's own layer
        /// and triggers are passed through.
        /// </summary>
        public void Place()
        {
            CachedTransform.SetParent(_parentBeforeGrab, true);
            RaycastHit hit;
            if (Physics.Raycast(new Ray(CachedTransform.position + Vector3.up * 0.5f, Vector3.down), out hit, 100f, ~(1 << 2), QueryTriggerInteraction.Ignore))
            {
                CachedTransform.position = hit.point;
            }

            SetCollidersEnabled(true);
            UpdateRigidbodyState(GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager.UseGroundPlacedRigidbody);
        }

        private void SetCollidersEnabled(bool isEnabled)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.enabled = isEnabled;
            }
        }

        /// <summary>
        /// The item goes back to the player (dropped beside them when there is no room) and the
        /// object is taken away.
        /// </summary>
        public void AddAllItemsAndSelfToInboxAndDestroy()
        {
            GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory
                .AddItemPackOrDropToTheGround(BaseItem, 1);
            ManualDestroy();
            Destroy(gameObject);
        }

        protected override void OnInitialize(TemplateBase template)
        {
            BaseItem = (ItemBase)template;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var groundItemSaveModel = (GroundItemSaveModel)saveModel;
            BaseItem = ItemBasePool.GetItem(groundItemSaveModel.TemplateName);
            CachedTransform.position = groundItemSaveModel.Position;
            CachedTransform.eulerAngles = groundItemSaveModel.Rotation;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            return new GroundItemSaveModel
            {
                TemplateName = BaseItem.Names[0],
                Position = CachedTransform.position,
                Rotation = CachedTransform.eulerAngles
            };
        }
    }
}
