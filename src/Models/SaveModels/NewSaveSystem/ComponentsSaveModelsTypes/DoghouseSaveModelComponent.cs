/*
 * Saves a doghouse component as its TypeName plus the dog's PetSaveModel, nested under the
 * PetSaveModel field.
 */
using Models.SaveModels.Pet;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a doghouse: its dog.
    /// </summary>
    public class DoghouseSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "doghouse";

        public PetSaveModel PetSaveModel { get; set; }

        public DoghouseSaveModelComponent()
        {
            TypeName = StringName;
        }

        public DoghouseSaveModelComponent(JSONObject json) : this()
        {
            // The nested object goes straight to PetSaveModel. GetSerializedJson dereferences
            // PetSaveModel, so it has to be set before saving.
            PetSaveModel = new PetSaveModel(json["PetSaveModel"]);
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("PetSaveModel", PetSaveModel.GetSerializedJson());
            return json;
        }
    }
}
