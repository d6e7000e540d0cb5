/*
 * Base for components that are initialised from a template and saved and restored by their owner.
 * Every hook is an empty virtual, and ManualUpdate forwards an external tick to OnManualUpdate.
 */
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.Interactive.Electricity
{
    public class GameObjectIndependentComponent : MonoBehaviour
    {
        public virtual void Initialize(TemplateBase template)
        {
        }
        
        public virtual ComponentOfSaveModel GetModel()
        {
            return null;
        }

        public virtual void SetModel(BaseComponentsSaveModel saveModel)
        {
        }

        public void ManualUpdate(float deltaTime)
        {
            OnManualUpdate(deltaTime);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
        }

        public virtual void OnManualDestroy()
        {
        }
    }
}
