using UnityEngine;

namespace Controllers.MainManagers.GameReferences
{
    /// <summary>
    /// Holds the references file: each reference name maps to a JSON data set.
    /// </summary>
    public class ReferencesManager
    {
        private readonly JSONObject _references;

        public ReferencesManager(string referencesJson)
        {
            _references = new JSONObject(referencesJson);
        }

        /// <summary>
        /// The JSON text of the named data set, or an empty string when the file has none.
        /// </summary>
        public string GetReference(ReferencesNames name)
        {
            var reference = _references.GetField(name.ToString());
            return reference == null ? string.Empty : reference.ToString();
        }
    }
}
