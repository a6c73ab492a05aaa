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
	/// The run's camera, its speed, the rift floor it is on, the time scale of its clock, and
	/// whether it may end (no bag still paying).
	/// </summary>
	public Camera camera;
	public float generalSpeed;
	public int riftLevel;
	public static float timeTimeScale = 1f;
	public bool canFinish = true;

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
