// Stand-in of Unity's player loop for running the game here: the scene's objects, the script
// messages and one static call that steps a frame. Nothing runs on its own: the host and the tests
// call Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> _sceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messages =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static IEnumerable<GameObject> SceneObjects
        {
            get { return _sceneObjects.ToArray(); }
        }

        /// <summary>
        /// Steps one frame: the scene asked for loads, Start for new scripts, Update, coroutines, LateUpdate, end-of-frame
        /// coroutines, then the objects destroyed in this frame go.
        /// </summary>
        public static void Step(float deltaTime)
        {
            // The frame time is taken exactly as the caller passes it, with no cap, unlike Unity,
            // which measures it and never lets Time.deltaTime exceed Time.maximumDeltaTime.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            SceneManagement.SceneManager.LoadPendingScene();

            var behaviours = _behaviours.ToArray();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.Started == false && behaviour.isActiveAndEnabled)
                {
                    behaviour.Started = true;
                    SendMessage(behaviour, "Start");
                }
            }

            // Bodies move and contacts are sent once per step, after Update, and no FixedUpdate is
            // ever sent, unlike Unity, which runs FixedUpdate, its physics step and the collision
            // and trigger messages before Update, on a fixed timestep that can run zero or several
            // times in one frame.
            RunMessage(behaviours, "Update");
            Physics.MoveBodies(deltaTime);
            Physics.SendContacts();

            ResumeCoroutines(false);
            RunMessage(behaviours, "LateUpdate");
            ResumeCoroutines(true);

            foreach (var pending in _pendingDestroy.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    _pendingDestroy.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        /// <summary>
        /// The application is closed: every active script is sent OnApplicationQuit, as Unity does
        /// before it ends.
        /// </summary>
        public static void Quit()
        {
            foreach (var behaviour in _behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    SendMessage(behaviour, "OnApplicationQuit");
                }
            }
        }

        /// <summary>
        /// The application goes to the background (paused) or comes back: every active script is
        /// sent OnApplicationPause.
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (var behaviour in _behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    SendMessage(behaviour, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>
        /// A fresh world: every scene object is destroyed and the clock starts again.
        /// </summary>
        public static void Reset()
        {
            DestroySceneObjects();
            SceneManagement.SceneManager.Reset();
            _sceneObjects.Clear();
            _behaviours.Clear();
            _pendingDestroy.Clear();
            Resources.ClearCache();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
        }

        internal static void DestroySceneObjects()
        {
            foreach (var gameObject in _sceneObjects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
        }

        internal static void Register(GameObject gameObject)
        {
            _sceneObjects.Add(gameObject);
            foreach (var component in gameObject.Components)
            {
                Register(component);
            }
        }

        internal static void Register(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                _behaviours.Add(behaviour);
            }
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (behaviour.Awoken == false)
            {
                behaviour.Awoken = true;
                SendMessage(behaviour, "Awake");
            }

            if (behaviour.Enabled && behaviour.IsDestroyed == false)
            {
                SendMessage(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// Called when a scene object becomes active or inactive in the hierarchy: its scripts and
        /// those of its active children are woken, enabled or disabled.
        /// </summary>
        internal static void OnActiveChanged(GameObject gameObject, bool active)
        {
            if (gameObject.InScene == false)
            {
                return;
            }

            foreach (var component in gameObject.Components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour == null || behaviour.IsDestroyed)
                {
                    continue;
                }

                if (active)
                {
                    Awaken(behaviour);
                }
                else
                {
                    behaviour.StopAllCoroutines();
                    if (behaviour.Awoken && behaviour.Enabled)
                    {
                        SendMessage(behaviour, "OnDisable");
                    }
                }
            }

            foreach (var child in gameObject.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    OnActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject.activeInHierarchy == false)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(owner, routine);
            owner.Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (Object.IsNull(target) == false)
            {
                _pendingDestroy.Add(new KeyValuePair<Object, float>(target, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (Object.IsNull(target))
            {
                return;
            }

            var gameObject = target as GameObject;
            if (gameObject != null)
            {
                DestroyGameObject(gameObject, gameObject.activeInHierarchy);
                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.SetParent(null, false);
                }

                return;
            }

            var component = target as Component;
            if (component != null)
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.Components.Remove(component);
                return;
            }

            target.IsDestroyed = true;
        }

        /// <summary>
        /// Calls the named parameterless method that the script declares, whatever its access; an
        /// exception in it is logged, as Unity does, and the game goes on.
        /// </summary>
        internal static void SendMessage(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }

            try
            {
                object result = method.Invoke(behaviour, null);
                if (result is IEnumerator)
                {
                    behaviour.StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        /// <summary>
        /// Calls the named method that takes the argument, as SendMessage above.
        /// </summary>
        internal static void SendMessage(MonoBehaviour behaviour, string message, object argument)
        {
            for (var type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(candidate => candidate.Name == message && candidate.GetParameters().Length == 1
                                                 && candidate.GetParameters()[0].ParameterType.IsInstanceOfType(argument));
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, new[] { argument });
                    }
                    catch (TargetInvocationException exception)
                    {
                        Debug.LogException(exception.InnerException);
                    }

                    return;
                }
            }
        }

        internal static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> methods;
            if (_messages.TryGetValue(type, out methods) == false)
            {
                methods = new Dictionary<string, MethodInfo>();
                _messages.Add(type, methods);
            }

            MethodInfo method;
            if (methods.TryGetValue(message, out method) == false)
            {
                for (var current = type; current != null && current != typeof(MonoBehaviour) && method == null; current = current.BaseType)
                {
                    method = current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(candidate => candidate.Name == message && candidate.GetParameters().Length == 0);
                }

                methods.Add(message, method);
            }

            return method;
        }

        private static void RunMessage(MonoBehaviour[] behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                if (behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var behaviour in _behaviours.ToArray())
            {
                foreach (var coroutine in behaviour.Coroutines.ToArray())
                {
                    if (coroutine.CanResume(endOfFrame))
                    {
                        coroutine.Advance();
                    }
                }
            }
        }

        private static void DestroyGameObject(GameObject gameObject, bool wasActive)
        {
            foreach (var child in gameObject.transform.Children.ToArray())
            {
                DestroyGameObject(child.gameObject, wasActive && child.gameObject.activeSelf);
            }

            foreach (var component in gameObject.Components.ToArray())
            {
                DestroyComponent(component, wasActive);
            }

            gameObject.IsDestroyed = true;
            _sceneObjects.Remove(gameObject);
        }

        private static void DestroyComponent(Component component, bool wasActive)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.StopAllCoroutines();
                if (behaviour.Awoken && behaviour.Enabled && wasActive)
                {
                    SendMessage(behaviour, "OnDisable");
                }

                if (behaviour.Awoken)
                {
                    SendMessage(behaviour, "OnDestroy");
                }

                _behaviours.Remove(behaviour);
            }

            component.IsDestroyed = true;
        }
    }
}
