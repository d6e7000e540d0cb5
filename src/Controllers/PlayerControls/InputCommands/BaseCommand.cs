namespace Controllers.PlayerControls.InputCommands
{
    /// <summary>
    /// Input command bound to the game manager; subclasses handle an optional 2D value.
    /// </summary>
    public abstract class BaseCommand
    {
        protected GameManager _gameManager;

        protected BaseCommand(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        /// <summary>
        /// Call command with simple argument
        /// </summary>
        public abstract void Run(UnityEngine.Vector2? value);

        /// <summary>
        /// call command without argument
        /// </summary>
        public virtual void Run()
        {
            // The argument-free form passes null, so Run(Vector2?) must handle a missing value.
            Run(null);
        }
    }
}
