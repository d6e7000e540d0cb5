/*
 * Holds one camera profile, which PlayerCameraFxController copies onto its cameras when the
 * profile becomes active.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerCameraModes {

    public class PlayerCameraModeBase {

        public float MainDrawDistance;

        public float FarDrawDistance;

        /// <summary>
        /// Fraction of MainDrawDistance at which fog begins; 0 starts it at the camera.
        /// </summary>
        public float DistPercentWhenStartFog;

        public bool IsFogColorControlledFromOutside;

        public Color FogColor;

        public Color BackgroundColor;

        public CameraClearFlags CamClearFlags;

        public CameraClearFlags LongDistCamClearFlags;
    }
}
