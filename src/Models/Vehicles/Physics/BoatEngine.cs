namespace Models.Vehicles.Physics
{
    /// <summary>
    /// A boat's engine: while it runs, the accelerator position (-1..1, below 0 astern) sets the
    /// boat's speed as a share of its top speed.
    /// </summary>
    public class BoatEngine
    {
        private readonly float _maxSpeed;

        public BoatEngine(float maxSpeed)
        {
            _maxSpeed = maxSpeed;
        }

        public bool IsWorking { get; private set; }

        public float AcceleratorPosition { get; private set; }

        /// <summary>
        /// In units a second; 0 while the engine is off.
        /// </summary>
        public float CurrentSpeed
        {
            get { return IsWorking ? AcceleratorPosition * _maxSpeed : 0f; }
        }

        public void SetAcceleratorPosition(float position)
        {
            AcceleratorPosition = position < -1f ? -1f : (position > 1f ? 1f : position);
        }

        public void TurnOn()
        {
            IsWorking = true;
        }

        /// <summary>
        /// Stopping also releases the accelerator, so a restarted engine does not drive off.
        /// </summary>
        public void TurnOff()
        {
            IsWorking = false;
            AcceleratorPosition = 0f;
        }
    }
}
