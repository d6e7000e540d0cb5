using UnityEngine;

namespace Models.PlayerStats
{
    /// <summary>
    /// One of the player's live stats, from 0 to its maximum; Low below a quarter of it.
    /// </summary>
    public class PlayerStat
    {
        private const float LowShare = 0.25f;

        private float _currentValue;

        public PlayerStat(float maxValue)
        {
            MaxValue = maxValue;
            _currentValue = maxValue;
        }

        public float MaxValue { get; private set; }

        public float CurrentValue
        {
            get { return _currentValue; }
            set { _currentValue = Mathf.Clamp(value, 0f, MaxValue); }
        }

        public PlayerStatState CurrentState
        {
            get { return _currentValue < MaxValue * LowShare ? PlayerStatState.Low : PlayerStatState.Normal; }
        }

        public void UpdateStat(float delta)
        {
            CurrentValue += delta;
        }
    }
}
