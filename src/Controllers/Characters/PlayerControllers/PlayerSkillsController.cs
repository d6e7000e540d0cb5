using Models.SaveModels.Player;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The player's level, experience toward the next level, and the skill points left to spend.
    /// </summary>
    public class PlayerSkillsController
    {
        private const int ExperiencePerLevel = 100;

        private int _experience;

        public int PlayerLevel { get; private set; }

        public int FreeSkillPoints { get; private set; }

        public float GetNextLevelProgress()
        {
            return Mathf.Clamp01((float)_experience / ExperiencePerLevel);
        }

        /// <summary>
        /// Spends the points if there are enough; false and nothing spent otherwise.
        /// </summary>
        public bool RemoveSkillPoints(int points)
        {
            if (points > FreeSkillPoints)
            {
                return false;
            }

            FreeSkillPoints -= points;
            return true;
        }

        public PlayerSkillsSaveModel GetSaveModel()
        {
            return new PlayerSkillsSaveModel { PlayerLevel = PlayerLevel, FreeSkillPoints = FreeSkillPoints, Experience = _experience };
        }

        public void RestoreFromSaveModel(PlayerSkillsSaveModel saveModel)
        {
            PlayerLevel = saveModel.PlayerLevel;
            FreeSkillPoints = saveModel.FreeSkillPoints;
            _experience = saveModel.Experience;
        }
    }
}
