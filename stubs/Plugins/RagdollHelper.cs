// Stand-in of the RagdollHelper plug-in script for running the game here: it keeps whether its
// character is ragdolled and simulates nothing.
using UnityEngine;

public class RagdollHelper : MonoBehaviour
{
    public bool ragdolled;
}
