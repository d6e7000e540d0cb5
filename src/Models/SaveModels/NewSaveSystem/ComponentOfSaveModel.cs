namespace Models.SaveModels.NewSaveSystem
{
    /// <summary>
    /// The saved state of one component of an object; TypeName is the component model's
    /// StringName.
    /// </summary>
    public class ComponentOfSaveModel
    {
        public string TypeName { get; protected set; }
    }
}
