using Models.Interactive;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;

namespace Models.Environment
{
    /// <summary>
    /// An object placed in the scene (a loot point, a storage) that owns its independent
    /// components. It is found again by its world id and made from the item template that
    /// EnviromentItemTemplateName names; its save model carries that name.
    /// </summary>
    public class EnvironmentObject : GameObjectMainComponent
    {
        /// <summary>
        /// Unique among the environment objects of a scene.
        /// </summary>
        public string WorldId;

        public string EnviromentItemTemplateName;

        public string GetWorldId()
        {
            return WorldId;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            var saveModel = new EnviromentSaveModel();
            saveModel.TemplateName = EnviromentItemTemplateName;
            return saveModel;
        }
    }
}
