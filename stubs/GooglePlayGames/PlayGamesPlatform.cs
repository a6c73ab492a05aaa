// Stand-in for Google Play Games (GooglePlayGames): the platform signs the player in as the
// engine's local platform does, keeps the configuration it is handed, and becomes Social.Active.
// Its saved games are in SavedGame.cs.
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        /// <summary>
        /// Setting this changes no logging in this stub, unlike the plugin, which turns its debug
        /// logs on or off.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        internal PlayGamesClientConfiguration configuration;
        ISavedGameClient savedGame;

        public ISavedGameClient SavedGame { get { return savedGame ?? (savedGame = new SavedGameClient(this)); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform { configuration = configuration };
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            Social.Active = Instance;
            return Instance;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal readonly List<string> scopes = new List<string>();
        internal bool savedGames, idToken, serverAuthCode;

        public class Builder
        {
            readonly PlayGamesClientConfiguration made = new PlayGamesClientConfiguration();

            public Builder AddOauthScope(string scope) { made.scopes.Add(scope); return this; }
            public Builder EnableSavedGames() { made.savedGames = true; return this; }
            public Builder RequestIdToken() { made.idToken = true; return this; }
            /// <summary>
            /// forceRefresh is ignored in this stub; the plugin uses it to ask for a new refresh
            /// token with the code.
            /// </summary>
            public Builder RequestServerAuthCode(bool forceRefresh) { made.serverAuthCode = true; return this; }
            public PlayGamesClientConfiguration Build() { return made; }
        }
    }
}
