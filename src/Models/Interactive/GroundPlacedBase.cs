using Controllers;
using Models.FactoryManager;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// An item the player has placed on the ground: the owner of its components, saved with its
    /// position and rotation. Its rigidbody lets it fall when the gravity setting is on.
    /// </summary>
    public class GroundPlacedBase : GameObjectMainComponent
    {
        public ItemBase BaseItem { get; private set; }

        public Transform CachedTransform { get; private set; }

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
