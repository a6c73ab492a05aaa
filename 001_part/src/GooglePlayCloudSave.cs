using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// The save in the cloud, as Google Play Games saved games: kept under the save's name with the
/// game's progress as its played time, so that the further of two saves is the one kept.
/// </summary>
public static class GooglePlayCloudSave
{
	public static Func<long> GetProgress;
	public static Action<string> OnLoadedFromCloud;

	/// <summary>
	/// Without force, a save behind the one in the cloud leaves it there.
	/// </summary>
	public static void SaveToCloud(string name, string data, bool force)
	{
		long progress = GetProgress();
		Open(name, (client, game) =>
		{
			if (!force && game.TotalTimePlayed.Ticks > progress)
			{
				return;
			}
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(TimeSpan.FromTicks(progress)).Build();
			client.CommitUpdate(game, update, Encoding.UTF8.GetBytes(data), (status, saved) => { });
		});
	}

	public static void LoadFromCloud(string name)
	{
		Open(name, (client, game) => client.ReadBinaryData(game, (status, data) =>
		{
			if (status == SavedGameRequestStatus.Success && data.Length > 0)
			{
				OnLoadedFromCloud(Encoding.UTF8.GetString(data));
			}
		}));
	}

	private static void Open(string name, Action<ISavedGameClient, ISavedGameMetadata> then)
	{
		PlayGamesPlatform platform = PlayGamesPlatform.Instance;
		if (platform == null || !platform.localUser.authenticated)
		{
			return;
		}
		ISavedGameClient client = platform.SavedGame;
		client.OpenWithAutomaticConflictResolution(name, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
		{
			if (status == SavedGameRequestStatus.Success)
			{
				then(client, game);
			}
		});
	}
}
