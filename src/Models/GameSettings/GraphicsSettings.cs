/*
 * Reads a preset's graphics part: the water quality as an integer and whether hit particles are
 * shown.
 */
using Tools.WorkWithFiles;

namespace Models.GameSettings
{
    public class GraphicsSettings
    {
        public int WaterQuality { get; private set; }

        public bool ShowHitParticles { get; private set; }

        public GraphicsSettings(JSONObject json)
        {
            WaterQuality = json.GetIntField("water_quality");
            ShowHitParticles = json.GetBoolField("show_hit_particles");
        }
    }
}
