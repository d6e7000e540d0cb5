namespace Controllers.World.Technics
{
    /// <summary>
    /// The car's physics as the car view and its controls see it: the speed and engine rpm it
    /// reports and the steer, throttle and brake inputs it takes.
    /// </summary>
    public interface ICarPhysicsAdapter
    {
        float GetCurrentSpeedInKph();

        float GetCurrentEngineRpm();

        void SetSteerInput(float steerInput);

        void SetThrottleInput(float throttleInput);

        void SetBrakeInput(float brakeInput);
    }
}
