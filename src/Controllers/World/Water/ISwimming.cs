namespace Controllers.World.Water
{
    /// <summary>
    /// Something told when it goes into water and leaves it.
    /// </summary>
    public interface ISwimming
    {
        void OnInWaterState(WaterVolumeController currentVolumeController);

        void OnLeftWaterState();
    }
}
