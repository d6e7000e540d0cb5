// Stand-in of Unity's UnityEngine.Component for running the game here: a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject Owner;

        public GameObject gameObject
        {
            // A destroyed component still returns its owner here, unlike Unity, which throws a
            // MissingReferenceException.
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public string tag
        {
            get { return Owner.tag; }
            set { Owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return Owner.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return Owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return Owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return Owner.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return Owner.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.GetComponentsInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            return Owner.GetComponentInParent<T>();
        }
    }
}
