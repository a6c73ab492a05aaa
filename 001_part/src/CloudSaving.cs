/*
 * Connects the save system to Google Play cloud saves after the first scene loads. Start marks
 * cloud saving as available and hooks the cloud's progress and load callbacks. It routes
 * KongCustom.LoadCloud and every SaveObject save to a cloud load or upload under the save name. If
 * a cloud save fails to load, the local save is restored and uploaded with the true flag.
 */
using UnityEngine;
using System.Collections;

public static class CloudSaving
{
	static int numUpdates = 10;

	static GameObject go;

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	static void Start()
	{
		Kong.willHaveCloudSave = true;

		Debug.Log("Start the cloud");

		GooglePlayCloudSave.GetProgress = GetProgress;
		GooglePlayCloudSave.OnLoadedFromCloud = OnLoadedFromCloud;

		KongCustom.LoadCloud = () => 
		{ 
			GooglePlayCloudSave.LoadFromCloud(SaveObject.saveName);
		};

		SaveObject.OnSave = () => 
		{ 
			GooglePlayCloudSave.SaveToCloud(SaveObject.saveName, SaveObject.GetSaveString(), false);
		};
	}

	static void UpdateProgressMeta()
	{
		PlayerPrefs.SetString(SaveObject.saveName + "CloudProgress", GetProgress().ToString());
	}

	static IEnumerator CheckIfLoaded()
	{
		while(!SaveObject.isAvailable)
		{
			yield return new WaitForSeconds(1);
		}

		long localProgress = GetProgress();

		string saveName = SaveObject.saveName + "CloudProgress";

		while(numUpdates-->0)
		{
			yield return new WaitForSeconds(4);

			long progress = long.Parse(PlayerPrefs.GetString(saveName, "0"));

			if(progress != localProgress) // load was complete
			{
				if(progress > localProgress)
				{
					SaveObject.Load("");
				}

				GameObject.Destroy(go);
				go = null;
				yield break;
			}
		}

		GameObject.Destroy(go);
		go = null;
	}

	static long GetProgress()
	{
		// Packs earn2 and earn3 into one long value, with earn3 weighted by a large constant
		// factor.
		return (long)System.Math.Sqrt(SaveObject.Get<KongStats>().earn2) * 1000L + 
			(long)System.Math.Sqrt(9e18) * 1000L * SaveObject.Get<KongStats>().earn3;
	}

	static void OnLoadedFromCloud(string save)
	{
		Debug.Log("Loaded From Cloud " + save);

		// Keeps the current save string so that a failed load can roll back to it.
		string localSave = SaveObject.GetSaveString();

		try
		{
			SaveObject.LoadFromString(save);
		}
		catch
		{
			SaveObject.LoadFromString(localSave);
			GooglePlayCloudSave.SaveToCloud(SaveObject.saveName, localSave, true);
		}
	}
}
