/*
 * Looks up a named material on this object's MeshRenderer in Awake and recolors it on request;
 * with no renderer or no matching material, PaintInColor does nothing.
 */
namespace Controllers.World.Technics.TechPaint
{
    using UI.UiHelpScripts;
    using UnityEngine;

    public class PaintableDetail : MonoBehaviour
    {
        public string PaintableDetailsGroupName;
        /// <summary>
        /// Must be set before Awake, since the material lookup runs only once there.
        /// </summary>
        public string PaintableMatName;

        private Material _materialToPaint;

        private void Awake()
        {
            FindPaintingMaterial();
        }

        public void PaintInColor(Color colorToPaint)
        {
            if (_materialToPaint != null)
            {
                _materialToPaint.color = colorToPaint;
            }
        }

        private void FindPaintingMaterial()
        {
            var _meshRenderer = GetComponent<MeshRenderer>();
            if (_meshRenderer != null)
            {
                _materialToPaint = GameHelper.GetMaterialByName(_meshRenderer, PaintableMatName);
            }
        }
    }
}
