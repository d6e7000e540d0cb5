using UnityEngine;

namespace UI.UiHelpScripts
{
    /// <summary>
    /// Helpers for the game's views.
    /// </summary>
    public static class GameHelper
    {
        public static void SetSprite(UISprite sprite, string spriteName)
        {
            sprite.spriteName = spriteName;
        }

        /// <summary>
        /// The renderer's own material with the given name, or null. Unity names a renderer's own
        /// copy "Name (Instance)", so that suffix is ignored.
        /// </summary>
        public static Material GetMaterialByName(Renderer renderer, string materialName)
        {
            foreach (Material material in renderer.materials)
            {
                if (material != null && material.name.Replace(" (Instance)", string.Empty) == materialName)
                {
                    return material;
                }
            }

            return null;
        }
    
        /// <summary>
        /// A random point on the terrain: x and z anywhere within its area, y its height there.
        /// </summary>
        public static Vector3 GetRandomPosition(Terrain terrain)
        {
            var bounds = terrain.terrainData.bounds;
            var position = terrain.transform.position + new Vector3(
                Random.Range(bounds.min.x, bounds.max.x),
                0f,
                Random.Range(bounds.min.z, bounds.max.z));
            position.y = terrain.SampleHeight(position);
            return position;
        }
    }
}
