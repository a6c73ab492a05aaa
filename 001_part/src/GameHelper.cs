using UnityEngine;

/// <summary>
/// The run's helper, held by the level's scene.
/// </summary>
public class GameHelper : MonoBehaviour
{
	public static GameHelper instance;

	/// <summary>
	/// The run is seen upside down: things on screen flip to match.
	/// </summary>
	public bool reverseScreen;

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
