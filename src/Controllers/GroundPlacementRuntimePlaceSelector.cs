/*
 * Drives a placement preview that follows the centre of the camera view. Each frame after Init,
 * three rays around the screen centre estimate the surface under the crosshair. The preview moves
 * there, or snaps to a 0.1-unit grid on a construction, tilts to the surface and turns by the
 * chosen Y angle. It is tinted green or red by whether the surface is flat enough, and
 * CanPlaceHere reports the last result.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.ModelViewEvent;
using Models;
using Models.MapConstructions;
using UnityEngine;

namespace Controllers
{
    public class GroundPlacementRuntimePlaceSelector : MonoBehaviour
    {
        public float ObjectHeight;
        public Material TemplateMaterial;

        private Color _okColor;
        private Color _failColor;
        private Transform _cachedTransform;
        private bool _isInitialized;
        private bool _placeIsOk;
        private float _yAngleRotation;
        private PlayerViewController _player;
        private bool _gridMode = true;

        public void Init(PlayerViewController player)
        {
            _cachedTransform = transform;
            _placeIsOk = false;
            // Translucent green and red tints for the template material.
            _okColor = new Color(0.1f, 0.8f, 0.1f, 0.7f);
            _failColor = new Color(0.8f, 0.1f, 0.1f, 0.7f);
            _yAngleRotation = 0f;
            _isInitialized = true;
        }

        private void Update()
        {
            if (!_isInitialized || Camera.main == null)
                return;
            var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            // Two extra rays, 0.04 of the viewport below and left of centre, give two surface
            // vectors from the centre hit.
            var ray2 = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.46f, 0f));
            var ray3 = Camera.main.ViewportPointToRay(new Vector3(0.46f, 0.5f, 0f));
            RaycastHit hit1;
            RaycastHit hit2;
            RaycastHit hit3;
            // All three must hit within 5 units, with the same layer mask, ignoring triggers.
            if (Physics.Raycast(ray, out hit1, 5f, -5, QueryTriggerInteraction.Ignore) &&
                Physics.Raycast(ray2, out hit2, 5f, -5, QueryTriggerInteraction.Ignore) &&
                Physics.Raycast(ray3, out hit3, 5f, -5, QueryTriggerInteraction.Ignore))
            {
                var perpendicular1 = (hit2.point - hit1.point);
                var perpendicular2 = (hit3.point - hit1.point);
                // The cross product of the two vectors estimates the surface normal. If any ray
                // misses, nothing is updated and the previous result stays.
                var normal = Vector3.Cross(perpendicular1, perpendicular2);
                var angleNormal = Vector3.Angle(normal, Vector3.up);
                _placeIsOk = angleNormal < 20 && angleNormal > -20;
                // Falls back to the plain hit point, raised by ObjectHeight, when grid mode is off
                // or the hit is not on a construction.
                if(!_gridMode || !SetGridPosition(hit1))
                    _cachedTransform.position = new Vector3(hit1.point.x, hit1.point.y + ObjectHeight, hit1.point.z);
                _cachedTransform.up = normal;
                // After up is aligned with the normal, only the Y angle is replaced by the chosen
                // rotation: in world angles in grid mode, in local angles otherwise.
                var eulerAngles = _gridMode ? _cachedTransform.eulerAngles : _cachedTransform.localEulerAngles;
                eulerAngles.y = _yAngleRotation;
                if (_gridMode)
                    _cachedTransform.eulerAngles = eulerAngles;
                else
                    _cachedTransform.localEulerAngles = eulerAngles;
                if (TemplateMaterial != null)
                    TemplateMaterial.color = _placeIsOk ? _okColor : _failColor;
            }
        }

        /// <summary>
        /// Adds to the Y angle; a total of 360 or more restarts at 0.
        /// </summary>
        public void RotateTemplate(float angle)
        {
            _yAngleRotation += angle;
            if (_yAngleRotation >= 360f)
                _yAngleRotation = 0f;
        }

        public void SetGridMode(bool gridMode)
        {
            _gridMode = gridMode;
        }

        public bool CanPlaceHere()
        {
            return _placeIsOk;
        }

        private bool SetGridPosition(RaycastHit hitInfo)
        {
            var hitReference = hitInfo.transform.GetComponent<HitableReference>();
            if (hitReference != null && hitReference.HitableObject != null)
            {
                var constructionObject = hitReference.HitableObject.GetComponent<ConstructionObject>();
                if (constructionObject != null)
                {
                    var hitColliderTransform = hitInfo.transform;
                    // Snaps to 0.1 units relative to the hit collider's position, and C# % keeps
                    // the sign of the difference. Example: collider X 2.0 and hit X 1.73 give 0.27
                    // % 0.1 = 0.07, so X becomes 1.80; hit X 2.27 gives -0.07, so X becomes 2.20.
                    var x = (hitColliderTransform.position.x - hitInfo.point.x) % 0.1f;
                    var z = (hitColliderTransform.position.z - hitInfo.point.z) % 0.1f;
                    _cachedTransform.position = new Vector3(hitInfo.point.x + x, hitInfo.point.y + ObjectHeight, hitInfo.point.z + z);
                    return true;
                }
            }
            return false;
        }
    }
}
