using UnityEngine;

/// <summary>
/// Spins the object around z by rotateSpeed degrees a frame, at the game's time scale.
/// </summary>
public class Rotate : MonoBehaviour {

	public float rotateSpeed = 1f;

	void Update () {
		transform.Rotate(0f, 0f, rotateSpeed * Time.timeScale);
	}
}
