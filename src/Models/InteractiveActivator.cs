using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;

namespace Models
{
    /// <summary>
    /// An activator the player uses, such as a button: using it activates its linked object.
    /// </summary>
    public class InteractiveActivator : BaseActivator, IBaseInteractive
    {
        /// <summary>
        /// False when it is linked to nothing.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            if (LinkedObject == null)
            {
                return false;
            }

            LinkedObject.Activate(this);
            return true;
        }
    }
}
