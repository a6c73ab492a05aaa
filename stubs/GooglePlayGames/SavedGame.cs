// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): the cloud
// keeps each saved game's data and played time by file name, for a signed-in player whose
// configuration enables saved games, and answers through the callbacks passed, on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
    public enum DataSource { ReadCacheOrNetwork = 1, ReadNetworkOnly = 2 }
    public enum ConflictResolutionStrategy { UseLongestPlaytime = 1, UseOriginal = 2, UseUnmerged = 3 }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;

        public class Builder
        {
            TimeSpan? playedTime;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { playedTime = playedTime }; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal sealed class SavedGameClient : ISavedGameClient
    {
        sealed class Game : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public byte[] data = new byte[0];
        }

        /// <summary>
        /// In this stub, saved games live only in memory for the life of the process and are shared
        /// by every client, unlike the plugin, which keeps them in the player's Google Play cloud
        /// storage.
        /// </summary>
        static readonly Dictionary<string, Game> cloud = new Dictionary<string, Game>();
        readonly PlayGamesPlatform platform;

        internal SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        bool allowed { get { return platform.configuration.savedGames && platform.localUser.authenticated; } }

        /// <summary>A name the cloud doesn't hold opens an empty saved game, kept once committed.</summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and conflict strategy are ignored in this stub, which holds one copy
            // per name; the plugin reads from the cache or the network as asked and settles
            // conflicting copies by the strategy given.
            Game game = null;
            if (allowed && !cloud.TryGetValue(filename, out game)) game = new Game { Filename = filename };
            if (game != null) game.IsOpen = true;
            Answers.NextFrame(() => callback(game != null ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError, game));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            byte[] data = allowed && metadata is Game game && game.IsOpen ? (byte[])game.data.Clone() : null;
            Answers.NextFrame(() => completedCallback(data != null ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError, data));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Game game = metadata as Game;
            bool kept = allowed && game != null && game.IsOpen;
            if (kept)
            {
                game.IsOpen = false;
                game.data = (byte[])updatedBinaryData.Clone();
                if (updateForMetadata.playedTime.HasValue) game.TotalTimePlayed = updateForMetadata.playedTime.Value;
                cloud[game.Filename] = game;
            }
            Answers.NextFrame(() => callback(kept ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError, game));
        }
    }
}
