/*
 * Low when a PlayerStat is under a quarter of its maximum, else Normal.
 */
namespace Models.PlayerStats
{
    public enum PlayerStatState
    {
        Normal,
        Low
    }
}
