using UnityEngine;

/// <summary>
/// The hero's shadow on the ground: it follows him along the floor, its size set by the state
/// (bigger when he carries a crowd); off when the run leaves the ground (a rift).
/// </summary>
public class Shadow : MonoBehaviour
{
	public void updateScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, 1);
	}

	public void disable()
	{
		gameObject.SetActive(false);
	}
}
