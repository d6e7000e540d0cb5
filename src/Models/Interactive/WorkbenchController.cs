using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// A workbench: near it the player crafts three times faster and can craft what needs one.
    /// </summary>
    public class WorkbenchController : MonoBehaviour
    {
    }
}
