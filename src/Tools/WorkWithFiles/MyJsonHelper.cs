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
    }
}
