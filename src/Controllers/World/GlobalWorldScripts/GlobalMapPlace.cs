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

        /// <summary>
        /// A position in this place's scene as a position in the global world, where the scene's
        /// origin lies at its position on the map (x, z); the height is kept.
        /// </summary>
        public Vector3 LocalToGlobalPosition(Vector3 localPosition)
        {
            return new Vector3(PlaceData.PositionOnMap.x + localPosition.x, localPosition.y,
                PlaceData.PositionOnMap.y + localPosition.z);
        }
    }
}
