using Controllers.MainManagers.ModelViewEvent;
using Models.Items;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// Something the player starts and stops from its panel, which shows its work status and hears
    /// "on_progress_changed" through its link.
    /// </summary>
    public interface IStartable
    {
        ItemProcessStatus GetWorkStatus();

        ModelViewEventLink GetModelViewEventLink();

        void StartAction();

        void StopAction();

        void SkipIteration();
    }
}
