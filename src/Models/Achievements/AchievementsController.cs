/*
 * Keeps local achievement progress and mirrors it to Google Play Games. Init reads saved progress
 * from PlayerPrefs, decrypted with AES, and builds an achievement object for each template of a
 * supported type, passing it its saved entry. Achievements call SendAchievementProgress and
 * SaveLocalAchievements each time they count up, so every step is pushed to the platform and
 * written to PlayerPrefs at once.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames;
using Controllers;
using Controllers.MainManagers;
using Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Models.Achievements
{
    public class AchievementsController : MonoBehaviour
    {
        public void Init(GameManager gameManager)
        {
            JSONObject json;
            if (PlayerPrefs.HasKey(LOCAL_SAVE_ACHIEVEMENTS))
            {
                json = new JSONObject(AES.Decrypt(PlayerPrefs.GetString(LOCAL_SAVE_ACHIEVEMENTS), "<ACHIEVEMENTS_ENCRYPTION_KEY>"));
            }
            else
            {
                // With no save, parsing starts from an empty JSON array, so no template finds
                // saved progress and each one starts at zero.
                json = new JSONObject(JSONObject.Type.ARRAY);
            }
            
            var dictJson = json.ConvertToDictStringObject();
            
            _allAchievements = new Dictionary<string, BaseAchievement>();
            foreach (var allAchievement in ModelsManager.ModelsData.Achievements)
            {
                // Saved progress is looked up by the template's own key, so a renamed key loses
                // its progress.
                JSONObject achievementProgressJson = dictJson.ContainsKey(allAchievement.Key)
                    ? (JSONObject) dictJson[allAchievement.Key]
                    : null;
                // Only resource_mining templates become achievement objects; templates of other
                // types are skipped and never saved.
                if (allAchievement.Value.Type == "resource_mining")
                {
                    _allAchievements.Add(allAchievement.Key,
                        new ResourceCollectAchievement(allAchievement.Value, this, achievementProgressJson));
                }
            }
        }

        public void SaveLocalAchievements()
        {
            var serializedJson = GetSerializedJson().ToString();
            PlayerPrefs.SetString(LOCAL_SAVE_ACHIEVEMENTS, AES.Encrypt(serializedJson, "<ACHIEVEMENTS_ENCRYPTION_KEY>"));
            PlayerPrefs.Save();
        }

        public void ShowUI()
        {
            // Without a signed-in user the UI is not opened; otherwise Social.Active is cast to
            // PlayGamesPlatform.
            if (!Social.localUser.authenticated)
            {
                return;
            }

            ((PlayGamesPlatform) Social.Active).ShowAchievementsUI();
        }

        public void SendAchievementProgress(BaseAchievement achievement)
        {
            // Sends the running total, not the increment; the success result is ignored.
            PlayGamesPlatform.Instance.SetStepsAtLeast(achievement.AchievementTemplate.GoogleID, achievement.CurrentValue,
                success =>
                {
                });
        }

        private JSONObject GetSerializedJson()
        {
            var json = new JSONObject(JSONObject.Type.ARRAY);

            foreach (var achievement in _allAchievements)
            {
                // Each entry is keyed by the template key, the same key Init uses to find it on
                // the next load.
                json.AddField(achievement.Key, achievement.Value.GetSerializedJson());
            }
            return json;
        }

        private const string LOCAL_SAVE_ACHIEVEMENTS = "LOCAL_SAVE_ACHIEVEMENTS";

        private Dictionary<string, BaseAchievement> _allAchievements;
    }

    public abstract class BaseAchievement
    {
        //Это шаблон ачивки из дата базы.
        public AchievementTemplate AchievementTemplate { get; set; }
        public int CurrentValue { get; set; }
        public bool Unlocked { get; set; }

        protected AchievementsController _achievementsController;

        public BaseAchievement(AchievementTemplate achievement, AchievementsController achievementsController, JSONObject json = null)
        {
            _achievementsController = achievementsController;
            AchievementTemplate = achievement;
            // A missing or JSON-null entry means no saved progress, so the count is 0 and the
            // achievement is locked.
            if (json != null && !json.IsNull)
            {
                CurrentValue = json.GetIntField("current_value");
                Unlocked = json.GetBoolField("is_unlocked");
            }
            else
            {
                CurrentValue = 0;
                Unlocked = false;
            }
        }

        protected void Increment(int amount)
        {
            // Once unlocked, further increments are ignored, so OnUnlock runs only once. For
            // example, FinishValue 100, CurrentValue 95 and amount 10 give 105 and Unlocked true,
            // followed by one send, one save, then OnUnlock.
            if (!Unlocked)
            {
                CurrentValue += amount;
                Unlocked = CurrentValue >= AchievementTemplate.FinishValue;
                _achievementsController.SendAchievementProgress(this);
                // and kept in PlayerPrefs at once, so it outlives a restart.
                _achievementsController.SaveLocalAchievements();
                if (Unlocked)
                {
                    OnUnlock();
                }
            }
        }

        protected virtual void OnUnlock() { }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            // The field names match those read in the constructor, so saved progress reloads into
            // the same properties.
            json.AddField("current_value", CurrentValue);
            json.AddField("is_unlocked", Unlocked);
            return json;
        }
    }
}
