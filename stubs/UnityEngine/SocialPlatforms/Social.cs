// Stand-in for the Unity engine's social API (UnityEngine.Social and UnityEngine.SocialPlatforms):
// the local platform signs the local player in, keeps the achievement progress it is handed and
// answers through the callbacks passed, on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Social hands its calls to one platform, a Local made on first use unless another is set.
    /// Local signs the player in on the next frame, keeps progress per achievement id only once
    /// signed in, and answers LoadAchievements on the next frame with the progress held when it was
    /// called.
    /// </summary>
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }

    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                Answers.NextFrame(() => { authenticated = true; callback?.Invoke(true); });
            }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        readonly User user = new User();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public ILocalUser localUser { get { return user; } }

        /// <summary>Kept only for a signed-in player; the answer tells whether it was kept.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool kept = user.authenticated;
            if (kept) this.progress[achievementID] = progress;
            Answers.NextFrame(() => callback?.Invoke(kept));
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var loaded = progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray();
            Answers.NextFrame(() => callback?.Invoke(loaded));
        }
    }
}
