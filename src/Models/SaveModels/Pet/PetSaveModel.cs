/*
 * Holds a pet's saved template, hunger, energy, mode string, feeder slot and save time, and turns
 * them to and from JSON. The feeder slot is optional in both directions. On load, a missing or
 * JSON-null entry becomes a null slot; on save, a null slot is written as null.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.Pet
{
    /// <summary>
    /// The saved state of a pet: its template, stats, mode ("follow_by_player" or "walk_around"),
    /// feeder and when it was saved, for the catch-up on load. Built empty from null.
    /// </summary>
    public class PetSaveModel
    {
        public string TemplateName { get; set; }
        public float Hunger { get; set; }
        public float Energy { get; set; }
        public DateTime SaveTime { get; set; }
        public string PetState { get; set; }
        public ItemHolderSlotSaveModel FeederSlotSaveModel { get; set; }

        public PetSaveModel(JSONObject json)
        {
            // A null JSON gives an object with every property at its default, such as null strings
            // and a default SaveTime, rather than an exception.
            if (json == null)
            {
                return;
            }

            TemplateName = json.GetStringField("TemplateName");
            Hunger = json.GetFloatField("Hunger");
            Energy = json.GetFloatField("Energy");
            SaveTime = json.GetDateTimeField("SaveTime");
            PetState = json.GetStringField("PetState");
            var feeder = json["FeederSlotSaveModel"];
            FeederSlotSaveModel = feeder == null || feeder.IsNull ? null : new ItemHolderSlotSaveModel(feeder);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("TemplateName", TemplateName);
            json.AddField("Hunger", Hunger);
            json.AddField("Energy", Energy);
            json.AddField("SaveTime", SaveTime);
            json.AddField("PetState", PetState);
            // With no feeder, null is passed in place of a nested object. On load, the constructor
            // treats a missing or null entry as no feeder.
            json.AddField("FeederSlotSaveModel", FeederSlotSaveModel == null ? null : FeederSlotSaveModel.GetSerializedJson());
            return json;
        }
    }
}
