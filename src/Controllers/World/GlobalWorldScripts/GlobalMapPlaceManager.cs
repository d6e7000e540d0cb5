/*
 * Parses the scene list resource once, when constructed, and wraps each entry in a place keyed by
 * its scene name, so later lookups need no parsing.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The places of the global map, one for each scene of Data/scenes.json, by scene name.
    /// </summary>
    public class GlobalMapPlaceManager
    {
        public Dictionary<string, GlobalMapPlace> GlobalMapPlaces { get; private set; }

        public GlobalMapPlaceManager()
        {
            GlobalMapPlaces = new Dictionary<string, GlobalMapPlace>();
            foreach (var scene in new JSONObject(Resources.Load<TextAsset>("Data/scenes").text).list)
            {
                var sceneData = new GameSceneData(scene);
                // Add throws on a repeated scene name, so duplicate names in the data stop
                // construction.
                GlobalMapPlaces.Add(sceneData.SceneName, new GlobalMapPlace(sceneData));
            }
        }

        public GlobalMapPlace GetMapPlaceBySceneName(string sceneName)
        {
            // An unknown name throws KeyNotFoundException rather than returning null.
            return GlobalMapPlaces[sceneName];
        }
    }
}
