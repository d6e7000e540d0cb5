using Models.FactoryManager;
using Models.Interactive;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;

namespace Models.MapConstructions
{
    /// <summary>
    /// Furniture or a device on a custom placer of a construction piece: the owner of its
    /// components; it goes with the piece it stands on.
    /// </summary>
    public class ConstructionCustomObject : GameObjectMainComponent
    {
        public ItemBase BaseItem { get; private set; }

        public ConstructionObject Parent { get; set; }

        public ConstructionCustomPartPlacer ParentPlacer { get; set; }

        public new void ManualDestroy()
        {
            base.ManualDestroy();
            ParentPlacer.SetPlacedObject(null);
            Destroy(gameObject);
        }

        protected override void OnInitialize(TemplateBase template)
        {
            BaseItem = (ItemBase)template;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            BaseItem = ItemBasePool.GetItem(saveModel.TemplateName);
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            return new ConstructionObjectSaveModel
            {
                TemplateName = BaseItem.Names[0],
                PlacerIndex = Parent.CustomPartsPlacers.IndexOf(ParentPlacer)
            };
        }
    }
}
