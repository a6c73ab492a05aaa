using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Signs the device in to its PlayFab account, made on the first login, which validates the
/// store's receipts and keeps what the player bought.
/// </summary>
public static class PlayFabLogin
{
	public static void Login()
	{
		PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest
		{
			AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
			CreateAccount = true
		}, result => Debug.Log("PlayFab login " + result.PlayFabId), error => Debug.LogError("PlayFab login failed: " + error.GenerateErrorReport()));
	}
}
