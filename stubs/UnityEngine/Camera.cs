// Stand-in of Unity's UnityEngine.Camera for running the game here: it keeps its state and draws
// nothing. The main camera is the first enabled camera tagged "MainCamera"; screen points come from
// a plain perspective projection onto Screen's size.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.isActiveAndEnabled && camera.CompareTag("MainCamera"));
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        /// <summary>
        /// The ray from the camera through a point of its view, (0, 0) bottom left to (1, 1) top
        /// right.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float height = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f;
            float width = height * Screen.width / Screen.height;
            var local = new Vector3((position.x - 0.5f) * width, (position.y - 0.5f) * height, 1f);
            return new Ray(transform.position, transform.TransformDirection(local));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float height = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f;
            float width = height * Screen.width / Screen.height;
            float depth = local.z == 0f ? 1E-05f : local.z;
            return new Vector3((local.x / depth / width + 0.5f) * Screen.width, (local.y / depth / height + 0.5f) * Screen.height, local.z);
        }
    }
}
