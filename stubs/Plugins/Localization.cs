// Stand-in of NGUI's Localization for running the game here: texts by key from the Resources
// file "Localization" (lines "key,text"); a key without a text is given back as it is.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string> _texts;

    public static string Get(string key)
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            var file = Resources.Load<TextAsset>("Localization");
            if (file != null)
            {
                foreach (var line in file.text.Split('\n'))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0)
                    {
                        _texts[line.Substring(0, comma)] = line.Substring(comma + 1).Trim();
                    }
                }
            }
        }

        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }
}
