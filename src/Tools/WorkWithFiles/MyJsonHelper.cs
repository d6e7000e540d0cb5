/*
 * Extension methods that read typed values out of a JSONObject and write vectors, colours, dates
 * and lists back into one. The readers return a default when the field is missing. Each writer is
 * paired with a reader that expects its layout: a Vector3 as a three-number array, a Color as an
 * r/g/b/a object, a DateTime as a round-trip string and a list as an array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Tools.WorkWithFiles
{
    /// <summary>
    /// Reads typed fields out of the game's JSON data; a missing field gives the type's default.
    /// </summary>
    public static class MyJsonHelper
    {
        public static string GetStringField(this JSONObject json, string name)
        {
            var field = json.GetField(name);
            return field == null ? null : field.str;
        }

        /// <summary>
        /// The cast drops the fraction toward zero, so 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public static int GetIntField(this JSONObject json, string name)
        {
            var field = json.GetField(name);
            return field == null ? 0 : (int)field.n;
        }

        public static float GetFloatField(this JSONObject json, string name)
        {
            var field = json.GetField(name);
            return field == null ? 0f : (float)field.n;
        }

        public static bool GetBoolField(this JSONObject json, string name)
        {
            var field = json.GetField(name);
            return field != null && field.b;
        }
    
        /// <summary>
        /// Unlike GetListField, a missing field gives an empty list rather than null.
        /// </summary>
        public static List<string> GetListStringField(this JSONObject json, string name)
        {
            var list = new List<string>();
            var field = json.GetField(name);
            if (field != null)
            {
                foreach (var item in field.list)
                {
                    list.Add(item.str);
                }
            }

            return list;
        }

        /// <summary>
        /// Pairs keys[i] with list[i], so the object's keys and values must run in the same order.
        /// Each value is cast to int with its fraction dropped, and a repeated key keeps its last
        /// value. A null object gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, int> ConvertToDictStringInt(this JSONObject json)
        {
            var dictionary = new Dictionary<string, int>();
            if (json != null)
            {
                for (int index = 0; index < json.keys.Count; index++)
                {
                    dictionary[json.keys[index]] = (int)json.list[index].n;
                }
            }

            return dictionary;
        }
    
        /// <summary>
        /// The object's fields by name, each value its JSONObject.
        /// </summary>
        public static Dictionary<string, object> ConvertToDictStringObject(this JSONObject json)
        {
            var dictionary = new Dictionary<string, object>();
            if (json != null)
            {
                for (int index = 0; index < json.keys.Count; index++)
                {
                    dictionary[json.keys[index]] = json.list[index];
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Reads the first three array items as x, y and z, the layout the Vector3 AddField below
        /// writes.
        /// </summary>
        public static Vector3 GetVector3Field(this JSONObject json, string name)
        {
            var field = json.GetField(name);
            return field == null ? Vector3.zero : new Vector3((float)field.list[0].n, (float)field.list[1].n, (float)field.list[2].n);
        }

        /// <summary>
        /// A colour written as an object of its r, g, b and a.
        /// </summary>
        public static Color GetColorField(this JSONObject json, string name)
        {
            // Each channel goes through GetFloatField, so a channel missing from the object reads
            // as 0; an object without "a" gives a fully transparent colour.
            var field = json.GetField(name);
            return field == null ? Color.clear : new Color(field.GetFloatField("r"), field.GetFloatField("g"), field.GetFloatField("b"), field.GetFloatField("a"));
        }

        public static DateTime GetDateTimeField(this JSONObject json, string name)
        {
            string value = json.GetStringField(name);
            // RoundtripKind keeps the Kind that the "o" format of the DateTime AddField writes, so
            // a UTC time comes back as UTC; a missing field gives DateTime.MinValue.
            return value == null ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public static void AddField(this JSONObject json, string name, Vector3 value)
        {
            // Writes x, y and z as a three-number array, the layout GetVector3Field reads back.
            var vector = new JSONObject(JSONObject.Type.ARRAY);
            vector.list.Add(new JSONObject(JSONObject.Type.NUMBER) { n = value.x });
            vector.list.Add(new JSONObject(JSONObject.Type.NUMBER) { n = value.y });
            vector.list.Add(new JSONObject(JSONObject.Type.NUMBER) { n = value.z });
            json.AddField(name, vector);
        }

        public static void AddField(this JSONObject json, string name, Color value)
        {
            // Writes the colour as an object with r, g, b and a keys, which GetColorField reads
            // back.
            var color = new JSONObject();
            color.AddField("r", value.r);
            color.AddField("g", value.g);
            color.AddField("b", value.b);
            color.AddField("a", value.a);
            json.AddField(name, color);
        }

        public static void AddField(this JSONObject json, string name, DateTime value)
        {
            json.AddField(name, value.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The named array read item by item; null when the field is missing.
        /// </summary>
        public static List<T> GetListField<T>(this JSONObject json, string name, Func<JSONObject, T> read)
        {
            var field = json.GetField(name);
            // An empty array gives an empty list, so null always means the field was missing.
            return field == null ? null : field.list.ConvertAll(item => read(item));
        }

        /// <summary>
        /// Writes the items as an array under the name; a null list writes nothing.
        /// </summary>
        public static void AddListField<T>(this JSONObject json, string name, List<T> items, Func<T, JSONObject> write)
        {
            // Skipping a null list leaves the key out, so reading it back with GetListField gives
            // null again.
            if (items != null)
            {
                var list = new JSONObject(JSONObject.Type.ARRAY);
                list.list.AddRange(items.ConvertAll(item => write(item)));
                json.AddField(name, list);
            }
        }
    }
}
