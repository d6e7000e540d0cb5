/*
 * Picks and plays one looping ambient sound for where the player stands. Initialize caches the
 * managers and hands itself to each LocalSoundZone in the scene, and those zones then call
 * EnterLocalSoundZone and ExitLocalSoundZone as the player crosses them. Outside local zones,
 * ManualUpdate re-checks the player's place every five seconds: underwater, near a water volume
 * (Beach), or forest, with night forest chosen by the day-night percent. Each zone change stops
 * the loop of the old zone and starts the loop of the new one, so _globalSoundzone records which
 * loop is playing.
 */
using Controllers.MainManagers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.EventBus;
using Controllers.ZoneSystem;
using Controllers.World.Water;
using UnityEngine;

namespace Controllers.World.Wheather
{
    /// <summary>
    /// UnderWater and None have no branch in PlaySound or StopSound, so entering them only silences
    /// the previous zone.
    /// </summary>
    public enum PlayerGlobalSoundZone
    {
        None,
        Forest,
        NightForest,
        Beach,
        TestZone,
        UnderWater
    }
    
    public class WorldAmbientSoundsManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private WorldEnvironmentController _worldEnvironmentController;
        private PlayerViewController _player;
        private SoundManager _soundManager;
        private bool _initialized;

        /// <summary>
        /// Seconds left until the next place check. It starts at zero, so the first ManualUpdate
        /// with a positive delta checks at once. With deltaTime 0.02 the timer goes to -0.02,
        /// triggers a check and resets to 5.
        /// </summary>
        private float _refreshTimer;
        private const float _raycastOffset = 40.0f;

        private PlayerGlobalSoundZone _globalSoundzone;
        /// <summary>
        /// While true, ManualUpdate returns at once, so the periodic check does not replace the
        /// local zone's sound.
        /// </summary>
        private bool _inLocalZone;

        private LocalSoundZone[] _localSoundZones;

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            _worldEnvironmentController = _gameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _soundManager = _gameManager.SoundManager;
            _globalSoundzone = PlayerGlobalSoundZone.None;
            InitializeLocalSoundZones();
            _initialized = true;
        }

        private void InitializeLocalSoundZones()
        {
            // Runs once, so zones that appear later stay uninitialized and ignore triggers.
            var map = FindObjectsOfType<LocalSoundZone>();

            foreach (var zone in map)
            {
                zone.Initialize(this);
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized || _player == null || _inLocalZone)
            {
                return;
            }

            _refreshTimer -= deltaTime;

            if (_refreshTimer < 0)
            {
                _refreshTimer = 5;
                CheckPlayerPlace();
            }
            
            //Для таблички под водой
            if (_player.PlayerMovementController.UnderWaterMode)
            {
                ChangeAmbientSoundState(PlayerGlobalSoundZone.UnderWater);
            }
            else
            {
                // Leaving the water does not wait for the timer: the place is checked on the same
                // frame, so the underwater silence ends at once.
                if (_globalSoundzone == PlayerGlobalSoundZone.UnderWater)
                {
                    CheckPlayerPlace();
                }
            }
        }

        private void CheckPlayerPlace(bool forced = false)
        {
            var trans = _player.CachedTransform;
            var playerPos = trans.position;

            // The water probes run in order at the four diagonal corners, 40 units away on x and z
            // and 10 units above the player. The first probe that finds water sets Beach inside
            // CheckWater with the default non-forced fades, and the empty blocks just end the
            // chain.
            if (_player.PlayerMovementController.UnderWaterMode)
            {
                ChangeAmbientSoundState(PlayerGlobalSoundZone.UnderWater,forced);
            } 
            else 
            if (CheckWater(new Vector3(playerPos.x + _raycastOffset, playerPos.y + 10, playerPos.z + _raycastOffset)))
            {
            }
            else
            if (CheckWater(new Vector3(playerPos.x - _raycastOffset, playerPos.y + 10, playerPos.z + _raycastOffset)))
            {
            }
            else
            if (CheckWater(new Vector3(playerPos.x + _raycastOffset, playerPos.y + 10, playerPos.z - _raycastOffset)))
            {
            }
            else
            if (CheckWater(new Vector3(playerPos.x - _raycastOffset, playerPos.y + 10, playerPos.z - _raycastOffset)))
            {
            }
            else
            {
                float dayNightCyclePercent = GameTimeController.Instance.GetDayNightCycleSmoothPercent();

                // A percent outside 0.1 to 0.9 counts as night: 0.95 or 0.05 selects NightForest,
                // and 0.5 selects Forest.
                if (dayNightCyclePercent > 0.9f || dayNightCyclePercent < 0.1f)
                {
                    ChangeAmbientSoundState(PlayerGlobalSoundZone.NightForest,forced);
                }
                else
                {
                    ChangeAmbientSoundState(PlayerGlobalSoundZone.Forest,forced);
                }

            }
        }

        private bool CheckWater(Vector3 rayOriginPoint)
{
    var ray = new Ray(rayOriginPoint, Vector3.down);
    var hit = new RaycastHit();
    // The ray is 40 units long and starts 10 above the player, so it reaches about 30 units below
    // the player's height. Only the first collider hit is tested, and it must carry a
    // WaterVolumeController.
    if (Physics.Raycast(ray, out hit, _raycastOffset))
    {
        var waterVC = hit.collider.gameObject.GetComponent<WaterVolumeController>();
        if (waterVC != null)
        {
            ChangeAmbientSoundState(PlayerGlobalSoundZone.Beach);
                    return true;
                }
            }

            return false;
        }

        public void ChangeAmbientSoundState(PlayerGlobalSoundZone zone, bool forced = false)
        {
            // Setting the same zone again does nothing, which lets ManualUpdate request UnderWater
            // every frame without restarting sounds.
            if (zone == _globalSoundzone)
            {
                return;
            }

            // Вычисляем время фейда
            
            // Для плавного выключения звуков
            float stopFadeTime = !forced ? 10 : 1;
            if (zone == PlayerGlobalSoundZone.UnderWater)
            {
                stopFadeTime = 0;
            }
            StopSound(stopFadeTime);

            // Для плавного включения звуков
            float playFadeOutTime = !forced ? 10 : 1;
            if (_globalSoundzone == PlayerGlobalSoundZone.UnderWater)
            {
                playFadeOutTime = 0;
            }
            
            // Must be assigned between StopSound and PlaySound, since both read _globalSoundzone
            // to choose the loop.
            _globalSoundzone = zone;
            PlaySound(playFadeOutTime);
        }

        public void EnterLocalSoundZone(LocalSoundZone zone)
        {
            _inLocalZone = true;

            // There is no same-zone check here: entering always restarts the loop with half-second
            // fades, and the local zone's type stays current until exit.
            float stopFadeTime = 0.5f;
            StopSound(stopFadeTime);
            _globalSoundzone = zone.SoundZoneType;
            PlaySound(stopFadeTime);
        }

        public void ExitLocalSoundZone(LocalSoundZone zone)
        {
            _inLocalZone = false;
            // Forced, so the change back uses 1-second fades. If the check lands on the same type
            // as the local zone, nothing restarts.
            CheckPlayerPlace(true);
        }

        private void PlaySound(float fadeOutTime)
        {
            if (_globalSoundzone == PlayerGlobalSoundZone.Beach)
            {
                _soundManager.PlayAtmoshere("sea_shore_sounds", fadeOutTime);
            }
            if (_globalSoundzone == PlayerGlobalSoundZone.Forest)
            {
                _soundManager.PlayAtmoshere("birds_sounds", fadeOutTime);
            }
            if (_globalSoundzone == PlayerGlobalSoundZone.NightForest)
            {
                _soundManager.PlayAtmoshere("night_nature_sounds", fadeOutTime);
            }
            if (_globalSoundzone == PlayerGlobalSoundZone.TestZone)
            {
                _soundManager.PlayAtmoshere("sea_shore_sounds", fadeOutTime);
            }
        }

        private void StopSound(float fadeOutTime)
        {
            if (_globalSoundzone == PlayerGlobalSoundZone.Beach)
            {
                _soundManager.StopAtmosphere("sea_shore_sounds", fadeOutTime);
            }
            if (_globalSoundzone == PlayerGlobalSoundZone.Forest)
            {
                _soundManager.StopAtmosphere("birds_sounds", fadeOutTime);
            }
            if (_globalSoundzone == PlayerGlobalSoundZone.NightForest)
            {
                _soundManager.StopAtmosphere("night_nature_sounds", fadeOutTime);
            }
            if (_globalSoundzone == PlayerGlobalSoundZone.TestZone)
            {
                _soundManager.StopAtmosphere("sea_shore_sounds", fadeOutTime);
            }
        }

        private void OnDestroy()
        {
            // All three loops are stopped with no fade, whatever zone is current.
            _soundManager.StopAtmosphere("sea_shore_sounds", 0);
            _soundManager.StopAtmosphere("birds_sounds", 0);
            _soundManager.StopAtmosphere("night_nature_sounds", 0);
        }
    }
}
