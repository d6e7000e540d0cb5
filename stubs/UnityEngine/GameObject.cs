// Stand-in of Unity's UnityEngine.GameObject for running the game here: components, activity,
// tags and the Find calls over the scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        private bool _activeSelf = true;

        /// <summary>
        /// False for a prefab asset, whose scripts never run.
        /// </summary>
        internal bool InScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            tag = "Untagged";
            transform = new Transform();
            Attach(transform);
            InScene = inScene;
            if (inScene)
            {
                EngineLoop.Register(this);
            }
        }

        public Transform transform { get; private set; }

        public string tag { get; set; }

        public int layer { get; set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return IsDestroyed == false && _activeSelf
                       && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                EngineLoop.OnActiveChanged(this, activeInHierarchy);
            }
        }

        /// <summary>
        /// Calls the named method on each active script of this object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A method that no active script declares passes silently here, unlike Unity, whose
            // SendMessage by default logs an error that the message has no receiver.
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    EngineLoop.SendMessage(behaviour, methodName);
                }
            }
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    EngineLoop.SendMessage(behaviour, methodName, value);
                }
            }
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var type in required.Types)
                {
                    if (type.IsAbstract == false && GetComponent(type) == null)
                    {
                        AddComponent(type);
                    }
                }
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (InScene)
            {
                EngineLoop.Register(component);
                if (activeInHierarchy && component is MonoBehaviour)
                {
                    EngineLoop.Awaken((MonoBehaviour)component);
                }
            }

            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault(component => ((Component)(object)component).IsDestroyed == false);
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(component => type.IsInstanceOfType(component) && component.IsDestroyed == false);
        }

        public T[] GetComponents<T>()
        {
            return Components.Where(component => component.IsDestroyed == false).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            // Objects up the chain are searched whether or not they are active, unlike Unity,
            // whose GetComponentInParent without includeInactive returns only components on active
            // game objects.
            for (var current = transform; current != null; current = current.parent)
            {
                var component = current.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }

            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (var gameObject in EngineLoop.SceneObjects)
            {
                if (gameObject.activeInHierarchy == false)
                {
                    continue;
                }

                // The whole argument is compared with the object's name, so a name with slashes
                // finds nothing here, unlike Unity, which reads such a name as a path down the
                // hierarchy.
                if (gameObject.name == name)
                {
                    return gameObject;
                }
            }

            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing and gives an empty array in this
            // stub, unlike Unity, which throws a UnityException for it.
            return EngineLoop.SceneObjects.Where(gameObject => gameObject.activeInHierarchy && gameObject.tag == tag).ToArray();
        }

        internal void Attach(Component component)
        {
            component.Owner = this;
            Components.Add(component);
        }

        private static void CollectInChildren<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (includeInactive == false && gameObject.activeInHierarchy == false)
            {
                return;
            }

            found.AddRange(gameObject.GetComponents<T>());
            for (int index = 0; index < gameObject.transform.childCount; index++)
            {
                CollectInChildren(gameObject.transform.GetChild(index).gameObject, includeInactive, found);
            }
        }
    }
}
