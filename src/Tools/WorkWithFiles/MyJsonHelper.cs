using System.Collections.Generic;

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
    }
}
