namespace Models.SaveModels.NewSaveSystem
{
    /// <summary>
    /// The saved state of one component of an object; TypeName is the component model's
    /// StringName.
    /// </summary>
    public class ComponentOfSaveModel
    {
        public string TypeName { get; protected set; }

        /// <summary>
        /// Each component model writes its own fields together with TypeName, which tells the
        /// loader which model to read them back into.
        /// </summary>
        public virtual JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("TypeName", TypeName);
            return json;
        }
    }
}
