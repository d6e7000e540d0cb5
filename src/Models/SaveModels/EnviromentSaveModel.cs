using Models.SaveModels.NewSaveSystem;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of an environment object: its item template's name and its components'
    /// models.
    /// </summary>
    public class EnviromentSaveModel : BaseComponentsSaveModel
    {
        public EnviromentSaveModel()
        {
        }

        public EnviromentSaveModel(JSONObject json) : base(json)
        {
        }
    }
}
