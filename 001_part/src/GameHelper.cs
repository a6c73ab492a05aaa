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
	/// How far the run scrolls each frame; what it leaves behind moves left by as much.
	/// </summary>
	public float generalSpeed;

	/// <summary>
	/// The game's time scale, for moves counted in frames.
	/// </summary>
	public static float timeTimeScale
	{
		get { return Time.timeScale; }
	}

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
