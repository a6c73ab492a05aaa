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

	/// <summary>
	/// How fast the world scrolls under the hero, units a 60 fps frame.
	/// </summary>
	public float generalSpeed;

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
