/*
 * Shows the player's free skill points. Each update it reads the skills controller and rewrites
 * the label only when the count differs from the cached value.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiXpPointsWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _xpPointsLabel;

        private int _currentPoints;
        
        protected override void OnInitialize()
        {
            // The starting value is read and drawn at once, so the label is correct before the
            // first update.
            _currentPoints = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.FreeSkillPoints;
            UpdateXpPointsValue();
        }

        protected override void OnUpdate(float timeDelta)
        {
            var points = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.FreeSkillPoints;
            if (_currentPoints != points)
            {
                _currentPoints = points;
                UpdateXpPointsValue();
            }
        }

        private void UpdateXpPointsValue()
        {
            _xpPointsLabel.text = _currentPoints.ToString();
        }
    }
}
