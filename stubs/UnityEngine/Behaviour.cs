// Stand-in of Unity's UnityEngine.Behaviour for running the game here: a component that can be
// enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool Enabled = true;

        public bool enabled
        {
            get { return Enabled; }
            set
            {
                if (Enabled == value)
                {
                    return;
                }

                Enabled = value;
                var behaviour = this as MonoBehaviour;
                if (behaviour != null && behaviour.Awoken && gameObject.activeInHierarchy)
                {
                    EngineLoop.SendMessage(behaviour, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return Enabled && IsDestroyed == false && gameObject.activeInHierarchy; }
        }
    }
}
