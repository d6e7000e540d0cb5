using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Models.SaveModels.Player;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The player's level, experience toward the next level, and the skill points left to spend.
    /// Each creature the player kills gives experience; a full bar raises the level and gives skill
    /// points, the amounts as Data/player.json says. Changes are published for the HUD.
    /// </summary>
    public class PlayerSkillsController : ISubscriber
    {
        private readonly int _experiencePerKill;
        private readonly int _experiencePerLevel;
        private readonly int _skillPointsPerLevel;

        private int _experience;

        public PlayerSkillsController()
        {
            var experience = new JSONObject(Resources.Load<TextAsset>("Data/player").text)["experience"];
            _experiencePerKill = experience.GetIntField("per_kill");
            _experiencePerLevel = experience.GetIntField("per_level");
            _skillPointsPerLevel = experience.GetIntField("skill_points_per_level");
        }

        public int PlayerLevel { get; private set; }

        public int FreeSkillPoints { get; private set; }

        public float GetNextLevelProgress()
        {
            return Mathf.Clamp01((float)_experience / _experiencePerLevel);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.KilledByPlayer)
            {
                AddExperience(_experiencePerKill);
            }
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

        private void AddExperience(int amount)
        {
            _experience += amount;
            while (_experience >= _experiencePerLevel)
            {
                _experience -= _experiencePerLevel;
                PlayerLevel++;
                FreeSkillPoints += _skillPointsPerLevel;
                EventBus.Instance.Publish(Topic.PlayerLevelUpdate, new PlayerLevelUpdateMessage(PlayerLevel));
            }

            EventBus.Instance.Publish(Topic.PlayerExperienceUpdate, new PlayerExperienceUpdateMessage(GetNextLevelProgress()));
        }
    }
}
