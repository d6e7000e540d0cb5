using UnityEngine;

namespace ThirdParty.NavMeshComponents
{
    /// <summary>
    /// Builds the navigation mesh in a box that follows its agent (the player), so creatures near
    /// the player can find their way. The stand-in's NavMesh answers from the flat ground, so the
    /// box is what it keeps up to date.
    /// </summary>
    public class LocalNavMeshBuilder : MonoBehaviour, INavMeshBox
    {
        public Vector3 Size = new Vector3(80f, 20f, 80f);

        private Transform _tracked;

        public void Initialize()
        {
        }

        public void FollowToAgent(Transform tracked)
        {
            _tracked = tracked;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (_tracked != null)
            {
                transform.position = _tracked.position;
            }
        }

        public Bounds GetBounds()
        {
            return new Bounds(transform.position, Size);
        }

        public void ManualDestroy()
        {
            Destroy(gameObject);
        }
    }
}
