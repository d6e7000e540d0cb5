// Stand-in of Unity's prefab assets for running the game here: builds a prefab's GameObject from its
// small JSON file. A node has "name", "active", "tag", "layer", "position", "rotation" (Euler
// angles), "scale", "components" (full type names, or {"type", "fields"}, a field or else a writable
// property by name) and "children". A field
// value "@" or "@Child/Path" names an object of the prefab; arrays become vectors, colours, arrays
// or lists by the field's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static GameObject Build(string name, string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                var fields = new List<Action<GameObject>>();
                var root = BuildNode(document.RootElement, name, null, fields);
                foreach (var setField in fields)
                {
                    setField(root);
                }

                return root;
            }
        }

        public static Type FindType(string fullName)
        {
            Type type;
            if (_types.TryGetValue(fullName, out type) == false)
            {
                type = FindLoadedType(fullName);
                if (type == null)
                {
                    // As in Unity, all the game's script assemblies are there: those that the loaded
                    // ones use are loaded too.
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        foreach (var reference in assembly.GetReferencedAssemblies())
                        {
                            Assembly.Load(reference);
                        }
                    }

                    type = FindLoadedType(fullName);
                }

                if (type == null)
                {
                    throw new InvalidOperationException("Prefab component type not found: " + fullName);
                }

                _types.Add(fullName, type);
            }

            return type;
        }

        private static Type FindLoadedType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(fullName)).FirstOrDefault(found => found != null);
        }

        private static GameObject BuildNode(JsonElement node, string defaultName, Transform parent, List<Action<GameObject>> fields)
        {
            JsonElement value;
            var gameObject = new GameObject(node.TryGetProperty("name", out value) ? value.GetString() : defaultName, false);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }

            if (node.TryGetProperty("tag", out value)) gameObject.tag = value.GetString();
            if (node.TryGetProperty("layer", out value)) gameObject.layer = value.GetInt32();
            if (node.TryGetProperty("position", out value)) gameObject.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), null);
            if (node.TryGetProperty("rotation", out value)) gameObject.transform.localEulerAngles = (Vector3)Convert(value, typeof(Vector3), null);
            if (node.TryGetProperty("scale", out value)) gameObject.transform.localScale = (Vector3)Convert(value, typeof(Vector3), null);
            if (node.TryGetProperty("active", out value) && value.GetBoolean() == false) gameObject.SetActive(false);

            if (node.TryGetProperty("components", out value))
            {
                foreach (var entry in value.EnumerateArray())
                {
                    bool plain = entry.ValueKind == JsonValueKind.String;
                    var type = FindType(plain ? entry.GetString() : entry.GetProperty("type").GetString());
                    // A second entry of a type already on the object reuses that component, unlike
                    // a Unity prefab, which can hold several components of one type.
                    var component = gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
                    JsonElement values;
                    if (plain == false && entry.TryGetProperty("fields", out values))
                    {
                        var fieldValues = values.Clone();
                        fields.Add(root => SetFields(component, fieldValues, root));
                    }
                }
            }

            if (node.TryGetProperty("children", out value))
            {
                foreach (var child in value.EnumerateArray())
                {
                    BuildNode(child, "GameObject", gameObject.transform, fields);
                }
            }

            return gameObject;
        }

        /// <summary>
        /// Sets each named field, or else the writable property of that name.
        /// </summary>
        private static void SetFields(object target, JsonElement values, GameObject root)
        {
            foreach (var property in values.EnumerateObject())
            {
                FieldInfo field = null;
                PropertyInfo setter = null;
                // Fields of any access and writable properties are set here, where Unity's
                // serialization fills only public or SerializeField fields and never properties.
                for (var type = target.GetType(); type != null && field == null && setter == null; type = type.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    field = type.GetField(property.Name, flags);
                    setter = field == null ? type.GetProperty(property.Name, flags) : null;
                }

                if (field != null)
                {
                    field.SetValue(target, Convert(property.Value, field.FieldType, root));
                }
                else if (setter != null && setter.CanWrite)
                {
                    setter.SetValue(target, Convert(property.Value, setter.PropertyType, root));
                }
                else
                {
                    throw new InvalidOperationException("Prefab field not found: " + target.GetType().FullName + "." + property.Name);
                }
            }
        }

        private static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (value.ValueKind == JsonValueKind.Null)
            {
                return null;
            }

            if (value.ValueKind == JsonValueKind.String && value.GetString().StartsWith("@") && root != null)
            {
                string path = value.GetString().Substring(1);
                var transform = path.Length == 0 ? root.transform : root.transform.Find(path);
                if (type == typeof(GameObject)) return transform.gameObject;
                if (type == typeof(Transform)) return transform;
                return transform.gameObject.GetComponent(type);
            }

            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Quaternion))
            {
                var numbers = value.EnumerateArray().Select(number => number.GetSingle()).ToArray();
                if (type == typeof(Vector2)) return new Vector2(numbers[0], numbers[1]);
                if (type == typeof(Vector3)) return new Vector3(numbers[0], numbers[1], numbers[2]);
                if (type == typeof(Quaternion)) return Quaternion.Euler(numbers[0], numbers[1], numbers[2]);
                return new Color(numbers[0], numbers[1], numbers[2], numbers.Length > 3 ? numbers[3] : 1f);
            }

            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = value.EnumerateArray().Select(item => Convert(item, elementType, root)).ToArray();
                IList list = type.IsArray ? (IList)Array.CreateInstance(elementType, items.Length) : (IList)Activator.CreateInstance(type);
                for (int index = 0; index < items.Length; index++)
                {
                    if (type.IsArray) list[index] = items[index];
                    else list.Add(items[index]);
                }

                return list;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, value.GetString());
            }

            if (value.ValueKind == JsonValueKind.Object)
            {
                var instance = Activator.CreateInstance(type, true);
                SetFields(instance, value, root);
                return instance;
            }

            return JsonSerializer.Deserialize(value.GetRawText(), type);
        }
    }
}
