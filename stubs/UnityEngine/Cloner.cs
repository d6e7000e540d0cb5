// Stand-in of Unity's Instantiate for running the game here: copies a GameObject hierarchy with its
// components and their serialized fields, pointing references inside the copied hierarchy at the
// copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var sourceObject = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneHierarchy(sourceObject, map);
            clone.name = sourceObject.name + "(Clone)";

            foreach (var pair in map)
            {
                if (pair.Key is Component && pair.Key is Transform == false)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }

            if (parent != null)
            {
                clone.transform.SetParent(parent, worldSpace);
            }

            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }

            EnterScene(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (source.activeSelf == false)
            {
                clone.SetActive(false);
            }

            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;

            foreach (var component in source.Components)
            {
                if (component is Transform == false && component.IsDestroyed == false)
                {
                    var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.Attach(copy);
                    map[component] = copy;
                }
            }

            foreach (var child in source.transform.Children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(clone.transform, false);
            }

            return clone;
        }

        private static void EnterScene(GameObject gameObject)
        {
            Register(gameObject);
            Awaken(gameObject);
        }

        private static void Register(GameObject gameObject)
        {
            gameObject.InScene = true;
            EngineLoop.Register(gameObject);
            foreach (var child in gameObject.transform.Children)
            {
                Register(child.gameObject);
            }
        }

        private static void Awaken(GameObject gameObject)
        {
            if (gameObject.activeInHierarchy == false)
            {
                return;
            }

            foreach (var component in gameObject.Components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    EngineLoop.Awaken((MonoBehaviour)component);
                }
            }

            foreach (var child in gameObject.transform.Children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        /// <summary>
        /// The engine's own components keep all their state; a script's fields are copied as Unity
        /// serializes them: public or [SerializeField], of a type Unity can keep.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour)
            {
                ((Behaviour)target).Enabled = ((Behaviour)source).Enabled;
            }

            for (var type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                // Classes from the assembly named Plugins count as engine types, so all their
                // fields are copied, whereas Unity copies only the serialized fields of any
                // script.
                bool engineType = IsEngineType(type);
                foreach (var field in type.GetFields(InstanceFields))
                {
                    if (engineType || IsSerialized(field))
                    {
                        field.SetValue(target, CloneValue(field.GetValue(source), map, engineType));
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            // A struct is returned whole, so any reference inside it to an object of the copied
            // hierarchy still points at the original; Unity points such references at the copies,
            // as it does for fields.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }

            var engineObject = value as Object;
            if (engineObject != null)
            {
                Object mapped;
                return map.TryGetValue(engineObject, out mapped) ? mapped : value;
            }

            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int index = 0; index < array.Length; index++)
                {
                    copy.SetValue(CloneValue(array.GetValue(index), map, engineType), index);
                }

                return copy;
            }

            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    copy.Add(CloneValue(item, map, engineType));
                }

                return copy;
            }

            if (engineType == false && type.IsSerializable && type.IsClass)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }

            // Any other object, such as a dictionary held by an engine component, is shared by the
            // original and the copy rather than copied, unlike Unity, where each copied component
            // keeps state of its own.
            return value;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsNotSerialized || (field.IsPublic == false && field.GetCustomAttribute<SerializeField>() == null))
            {
                return false;
            }

            var type = field.FieldType;
            if (type.IsArray)
            {
                type = type.GetElementType();
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                type = type.GetGenericArguments()[0];
            }

            // An array of arrays passes as serializable here and is copied, though Unity does not
            // serialize nested arrays.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || (type.IsSerializable && type.IsGenericType == false && typeof(Delegate).IsAssignableFrom(type) == false);
        }

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly || type.Assembly.GetName().Name == "Plugins";
        }
    }
}
