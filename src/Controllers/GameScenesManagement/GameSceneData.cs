using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.GameScenesManagement
{
    /// <summary>
    /// A scene of the game from Data/scenes.json: its name and kind, its water level, its place on
    /// the global map, the player's respawn point and the parts it has.
    /// </summary>
    public class GameSceneData
    {
        private readonly Dictionary<LevelContentType, object> _levelContent = new Dictionary<LevelContentType, object>();

        public string SceneName { get; private set; }
        public GameSceneType SceneType { get; private set; }
        public float WaterLevel { get; private set; }
        public string PrefabName { get; private set; }
        public Vector2 PositionOnMap { get; private set; }
        public Vector3 RespawnPosition { get; private set; }

        public GameSceneData(JSONObject json)
        {
            SceneName = json.GetStringField("scene_name");
            SceneType = (GameSceneType)Enum.Parse(typeof(GameSceneType), json.GetStringField("scene_type"));
            WaterLevel = json.GetFloatField("water_level");
            PrefabName = json.GetStringField("prefab_name");
            var position = json["position_on_map"];
            PositionOnMap = new Vector2((float)position.list[0].n, (float)position.list[1].n);
            RespawnPosition = json.GetVector3Field("respawn_position");

            var content = json["level_content"];
            for (int index = 0; index < content.keys.Count; index++)
            {
                var type = (LevelContentType)Enum.Parse(typeof(LevelContentType), content.keys[index]);
                var value = content.list[index];
                _levelContent[type] = type == LevelContentType.MapBounds
                    ? (object)new Rect((float)value.list[0].n, (float)value.list[1].n, (float)value.list[2].n, (float)value.list[3].n)
                    : value;
            }
        }

        /// <summary>
        /// The scene's part of that type, or null when it has none.
        /// </summary>
        public object GetLevelContent(LevelContentType contentType)
        {
            object content;
            return _levelContent.TryGetValue(contentType, out content) ? content : null;
        }
    }
}
