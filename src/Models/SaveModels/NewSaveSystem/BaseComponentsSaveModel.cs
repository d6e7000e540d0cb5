using System.Collections.Generic;

namespace Models.SaveModels.NewSaveSystem
{
    /// <summary>
    /// The saved state of an object made of components: its template's name and its components'
    /// models.
    /// </summary>
    public class BaseComponentsSaveModel
    {
        public string TemplateName { get; set; }

        public List<ComponentOfSaveModel> Components { get; private set; }

        public BaseComponentsSaveModel()
        {
            Components = new List<ComponentOfSaveModel>();
        }

        /// <summary>
        /// The component model of the given type name, or null when there is none.
        /// </summary>
        public ComponentOfSaveModel GetComponentByType(string typeName)
        {
            return Components.Find(component => component.TypeName == typeName);
        }
    }
}
