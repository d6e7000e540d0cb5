// Stand-in of the Time of Day asset's TOD_Sky for running the game here: it keeps the hour, the
// day and night light intensities, the cloud values and the fog colour it is given, and draws
// nothing.
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_DayParameters Day = new TOD_DayParameters();
    public TOD_NightParameters Night = new TOD_NightParameters();
    public TOD_CloudParameters Clouds = new TOD_CloudParameters();

    public Color FogColor = Color.white;
}

public class TOD_CycleParameters
{
    public float Hour = 12f;
}

public class TOD_DayParameters
{
    public float LightIntensity = 1f;
}

public class TOD_NightParameters
{
    public float LightIntensity = 0.1f;
}

public class TOD_CloudParameters
{
    public float Brightness = 1f;
    public float Coverage;
    public float Opacity = 1f;
    public float Size = 1f;
}
