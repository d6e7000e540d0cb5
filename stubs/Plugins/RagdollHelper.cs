// Stand-in of the RagdollHelper script (the ragdoll switch of a humanoid body) for running the game
// here: it keeps whether the body is ragdolled; no bones fall.
using UnityEngine;

namespace Tools
{
    public class RagdollHelper : MonoBehaviour
    {
        public bool ragdolled { get; set; }
    }
}
