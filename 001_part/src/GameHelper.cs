using UnityEngine;

/// <summary>
/// The run's helper, held by the level's scene.
/// </summary>
public class GameHelper : MonoBehaviour
{
	public static GameHelper instance;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The run is over: its helper goes with its scene, and the next run's scene brings another.
	/// </summary>
	public static void EndSession()
	{
		instance = null;
	}
}
