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
    }
}
