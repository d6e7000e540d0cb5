using Controllers.GameScenesManagement;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// A scene's place on the global map.
    /// </summary>
    public class GlobalMapPlace
    {
        public GameSceneData PlaceData { get; private set; }

        public Rect SceneBounds
        {
            get { return (Rect)PlaceData.GetLevelContent(LevelContentType.MapBounds); }
        }

        public GlobalMapPlace(GameSceneData placeData)
        {
            PlaceData = placeData;
        }
    }
}
