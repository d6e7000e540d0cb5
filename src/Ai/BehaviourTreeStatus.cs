/*
 * The three outcomes a tree node's Tick can report.
 */
namespace Ai
{
    public enum BehaviourTreeStatus
    {
        Success,
        Failure,
        Running
    }
}
