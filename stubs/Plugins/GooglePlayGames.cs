// Stand-in of the Google Play Games plug-in (GooglePlayGames) for running the game here: the
// sign-in service is never signed in, so, as the plug-in does before sign-in, it reports nothing and
// answers each report with failure.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform _instance;

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public void ShowAchievementsUI()
        {
            Debug.LogWarning("ShowAchievementsUI can only be called after authentication.");
        }

        public void SetStepsAtLeast(string achievementID, int steps, Action<bool> callback)
        {
            Debug.LogWarning("SetStepsAtLeast can only be called after authentication.");
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
