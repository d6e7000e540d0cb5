/*
 * Sets up the player's three cameras and switches their draw distances, fog and clear settings
 * between a normal and an underwater profile. The constructor reads the player from the
 * GameManager singleton and finds the cameras through PlayerPartMarker children. It then builds
 * both profiles, hooks up camera shaking and screen effects, and registers the main camera with
 * the display manager. RefreshCamerasSettings copies the active profile onto the cameras and
 * splits the view depth between the main and long-distance cameras. Death and respawn camera moves
 * run as coroutines on the player's MonoBehaviour.
 */
using System.Collections;
using Controllers.Characters.PlayerControllers.PlayerCameraModes;
using Controllers.Effects;
using Tools;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerCameraFxController
    {
        public ScreenEffectsController ScreenEffects { get; private set; }

        public Camera PlayerCamera;
        public Camera PlayerHandsCamera;
        public Camera PlayerLongDistanceCamera;

        public CameraShaking CameraShaking;
        public CameraShakingAdvanced MainCameraShaking;

        private GameManager _gameManager;
        private PlayerViewController _player;

        private CameraFogLayer _mainCameraFog;
        private CameraFogLayer _longDistCameraFog;

        private PlayerCameraMode _cameraMode;
        private PlayerCameraModeBase _normalMode;
        private PlayerCameraModeBase _underwaterMode;
        private PlayerCameraModeBase _currentMode;

        public PlayerCameraFxController()
        {
            _gameManager = GameManager.Instance;
            // The level's player must already exist when this object is built, because every later
            // step reads components from it.
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            // Cameras are found first, because the shaking and screen-effect setup below use
            // PlayerCamera.
            InitCameras();
            InitCameraModes();

            // CameraShaking
            CameraShaking = _player.GetComponent<CameraShaking>();
            CameraShaking.Initialize(_player.PlayerMovementController);
            MainCameraShaking = PlayerCamera.GetComponent<CameraShakingAdvanced>();

            _gameManager.DisplayManager.CurrentMainCamera = PlayerCamera;

            ScreenEffects = _player.GetComponent<ScreenEffectsController>();
            // Runs last, so the screen effects receive a controller whose cameras are already
            // assigned.
            ScreenEffects.Initialize(this);
        }

        private void InitCameraModes()
        {
            _normalMode = new PlayerCameraModeBase();
            _normalMode.FogColor = Color.grey;
            // In normal mode SetFogColor drives the fog colour, so this profile's own FogColor is
            // not applied by RefreshCamerasSettings.
            _normalMode.IsFogColorControlledFromOutside = true;
            _normalMode.MainDrawDistance = 500f;
            _normalMode.FarDrawDistance = 2000f;
            // Fog starts at 70% of the main draw distance: with 500 it runs from 350 to 500.
            _normalMode.DistPercentWhenStartFog = 0.7f;
            _normalMode.CamClearFlags = CameraClearFlags.Depth;
            _normalMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
            _normalMode.BackgroundColor = Color.black;

            _underwaterMode = new PlayerCameraModeBase();
            _underwaterMode.FogColor = new Color(0.1f, 0.3f, 0.4f, 1f);
            _underwaterMode.IsFogColorControlledFromOutside = false;
            _underwaterMode.MainDrawDistance = 15f;
            _underwaterMode.FarDrawDistance = 30f;
            // Zero puts fog from the lens out to 15 units, and the long-distance camera covers
            // only 15 to 30.
            _underwaterMode.DistPercentWhenStartFog = 0f;
            _underwaterMode.CamClearFlags = CameraClearFlags.Depth;
            _underwaterMode.LongDistCamClearFlags = CameraClearFlags.Nothing;
            _underwaterMode.BackgroundColor = new Color(0.1f, 0.3f, 0.4f, 1f);

            // This only selects the profile; nothing reaches the cameras until SetCamerasMode or
            // SetMainCameraDrawDistance calls RefreshCamerasSettings.
            _currentMode = _normalMode;
        }

        private void InitCameras()
        {
            var cameras = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();
            // A marker that matches none of the three parts is skipped, and a camera whose marker
            // is absent stays null.
            foreach (var marker in cameras)
            {
                if (marker.PlayerPart == PlayerPart.MainPlayerCamera)
                {
                    PlayerCamera = marker.GetComponent<Camera>();
                    _mainCameraFog = marker.GetComponent<CameraFogLayer>();
                }
                else if (marker.PlayerPart == PlayerPart.LongDistancePlayerCamera)
                {
                    PlayerLongDistanceCamera = marker.GetComponent<Camera>();
                    _longDistCameraFog = marker.GetComponent<CameraFogLayer>();
                }
                else if (marker.PlayerPart == PlayerPart.HandsCamera)
                {
                    PlayerHandsCamera = marker.GetComponent<Camera>();
                }
            }
        }

        public void SetFogColor(Color fogColor)
        {
            // Ignored while underwater, since that profile applies its own fog colour in
            // RefreshCamerasSettings.
            if (_currentMode.IsFogColorControlledFromOutside)
            {
                _mainCameraFog.FogColor = fogColor;
                _longDistCameraFog.FogColor = fogColor;
            }
        }

        public void SetMainCameraDrawDistance(float drawDist)
        {
            // The value is always stored in the normal profile, even underwater. The refresh
            // applies whichever profile is active, so while underwater the change shows only after
            // returning to normal.
            _normalMode.MainDrawDistance = drawDist;
            RefreshCamerasSettings();
        }

        public void SetRenderingMode(bool useDefferedRendering)
        {
            if (useDefferedRendering)
            {
                PlayerCamera.renderingPath = RenderingPath.DeferredShading;
                // The long-distance camera keeps its rendering path in both branches.
                PlayerHandsCamera.renderingPath = RenderingPath.DeferredShading;
            }
            else
            {
                PlayerCamera.renderingPath = RenderingPath.Forward;
                PlayerHandsCamera.renderingPath = RenderingPath.Forward;
            }
        }

        public void SetCamerasMode(PlayerCameraMode camMode)
        {
            // Any other PlayerCameraMode value leaves the current profile and the cameras as they
            // are.
            if (camMode == PlayerCameraMode.Normal)
            {
                _currentMode = _normalMode;
                RefreshCamerasSettings();
            }
            else if (camMode == PlayerCameraMode.Underwater)
            {
                _currentMode = _underwaterMode;
                RefreshCamerasSettings();
            }
        }

        private void RefreshCamerasSettings()
        {
            PlayerCamera.farClipPlane = _currentMode.MainDrawDistance;
            // The long-distance camera begins where the main one ends: with the normal profile the
            // main camera draws 0 to 500 and the far one 500 to 2000.
            PlayerLongDistanceCamera.nearClipPlane = _currentMode.MainDrawDistance;
            PlayerLongDistanceCamera.farClipPlane = _currentMode.FarDrawDistance;

            // Fog distances go only to the main camera's layer; the long-distance layer receives
            // colour alone.
            _mainCameraFog.FogStartDistance = _currentMode.MainDrawDistance*_currentMode.DistPercentWhenStartFog;
            _mainCameraFog.FogEndDistance = _currentMode.MainDrawDistance;

            if (!_currentMode.IsFogColorControlledFromOutside)
            {
                _mainCameraFog.FogColor = _currentMode.FogColor;
                _longDistCameraFog.FogColor = _currentMode.FogColor;
            }

            PlayerCamera.clearFlags = _currentMode.CamClearFlags;
            PlayerLongDistanceCamera.clearFlags = _currentMode.LongDistCamClearFlags;

            PlayerCamera.backgroundColor = _currentMode.BackgroundColor;
            PlayerLongDistanceCamera.backgroundColor = _currentMode.BackgroundColor;
        }

//***********************************************************************************************************//

        public void ShowDeathAnimation()
        {
            // The coroutine runs on the player object, so it stops if that object is deactivated
            // or destroyed.
            _player.StartCoroutine(ProcessDeathAnimation());
        }

        public void ShowRespawnAnimation()
        {
            _player.StartCoroutine(ProcessRespawnAnimation());
        }

        public void ResetCameraRotation()
        {
            var trans = PlayerCamera.transform;
            // Snaps to the neutral local rotation at once, unlike the timed moves below.
            trans.localRotation = Quaternion.identity;
        }

        private IEnumerator ProcessDeathAnimation()
        {
            // Hands are emptied before the camera moves; ProcessRespawnAnimation re-enables the
            // current controller at its end.
            _player.PlayerEquipmentController.SetEmptyHands();

            var trans = PlayerCamera.transform;

            var oldCameraRotation = trans.localRotation;
            var newEulerAngles = trans.localRotation.eulerAngles;
            // Only the pitch changes; the current yaw and roll are kept.
            newEulerAngles.x = -90f;
            var newCameraRotation = Quaternion.Euler(newEulerAngles);

            float proceedTime = 0f;

            const float moveCameraTime = 1f;

            while (proceedTime < moveCameraTime)
            {
                // Elapsed seconds double as the Lerp factor, which Quaternion.Lerp clamps to 1, so
                // the turn takes about one second at any frame rate. Each step is applied after
                // the frame has rendered.
                proceedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();

                trans.localRotation = Quaternion.Lerp(oldCameraRotation, newCameraRotation, proceedTime);
            }

            // After a half-second pause, the respawn event goes out and the after-death dialog
            // opens.
            yield return new WaitForSeconds(0.5f);
            _player.GlobalPlayer.ModelViewEventLink.Publish("on_player_respawn", null);
            GameManager.Instance.DisplayManager.ShowDialogView("AfterDeathDialog", null);
        }

        private IEnumerator ProcessRespawnAnimation()
        {
            
            var trans = PlayerCamera.transform;

            var oldCameraRotation = trans.localRotation;
            var newEulerAngles = trans.localRotation.eulerAngles;
            // Levels the pitch again, keeping yaw and roll, with the same one-second timing as the
            // death move.
            newEulerAngles.x = 0;
            var newCameraRotation = Quaternion.Euler(newEulerAngles);

            float proceedTime = 0f;

            const float moveCameraTime = 1f;

            while (proceedTime < moveCameraTime)
            {
                proceedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();

                trans.localRotation = Quaternion.Lerp(oldCameraRotation, newCameraRotation, proceedTime);
            }

            yield return new WaitForSeconds(0.5f);
            // Gives the hands their equipment controller back, undoing SetEmptyHands from the
            // death sequence.
            _player.PlayerEquipmentController.EnableCurrentController();
        }

        public ParticleSystem GetBulletTracer()
        {
            return ScreenEffects.BulletTracer;
        }
    }
}
