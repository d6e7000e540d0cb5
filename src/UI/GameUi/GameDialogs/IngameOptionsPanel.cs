using Controllers.World;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    /// <summary>
    /// The options, opened from the HUD's options button: the draw distance, near or far, and the
    /// gravity of the ground-placed items, on or off, each switched by its button and shown by its
    /// marker. The choices are kept in PlayerPrefs and applied to the level as it is built; the
    /// close button closes the panel.
    /// </summary>
    public class IngameOptionsPanel : UiBasePanelView
    {
        private const string DrawDistanceKey = "DrawDistanceSetting";
        private const string GroundPlacedGravityKey = "GroundPlacedGravity";

        public GameObject DrawDistanceButton;
        public GameObject FarDrawDistanceMarker;
        public GameObject GravityButton;
        public GameObject GravityOnMarker;
        public GameObject CloseButton;

        /// <summary>
        /// Near is 0 and far is 1; the gravity is off unless it was switched on.
        /// </summary>
        public static void ApplySavedSettings(LevelManager level)
        {
            level.TerrainResourcesManager.GameSpaceManager.SetDrawDistanceSetting(PlayerPrefs.GetFloat(DrawDistanceKey));
            level.PlayerConstructionsManager.GroundPlacedItemsManager.ApplyGravitySetting(PlayerPrefs.GetInt(GroundPlacedGravityKey) == 1);
        }

        protected override void OnInitialize()
        {
            UIEventListener.Get(DrawDistanceButton).onClick += OnDrawDistanceClicked;
            UIEventListener.Get(GravityButton).onClick += OnGravityClicked;
            UIEventListener.Get(CloseButton).onClick += OnCloseClicked;
            ShowChoices();
        }

        private void OnDrawDistanceClicked(GameObject button)
        {
            PlayerPrefs.SetFloat(DrawDistanceKey, PlayerPrefs.GetFloat(DrawDistanceKey) > 0.5f ? 0f : 1f);
            ApplyAndShowChoices();
        }

        private void OnGravityClicked(GameObject button)
        {
            PlayerPrefs.SetInt(GroundPlacedGravityKey, PlayerPrefs.GetInt(GroundPlacedGravityKey) == 1 ? 0 : 1);
            ApplyAndShowChoices();
        }

        private void ApplyAndShowChoices()
        {
            ApplySavedSettings(GameManager.DataManager.MainGameLogic.LevelManager);
            ShowChoices();
        }

        private void ShowChoices()
        {
            FarDrawDistanceMarker.SetActive(PlayerPrefs.GetFloat(DrawDistanceKey) > 0.5f);
            GravityOnMarker.SetActive(PlayerPrefs.GetInt(GroundPlacedGravityKey) == 1);
        }

        private void OnCloseClicked(GameObject button)
        {
            Hide();
            Destroy(gameObject);
        }
    }
}
