using UnityEngine;

/// <summary>
/// A background pane of the level (the sky's clouds): it rests at initialY, which the level moves
/// when the sky rises (a rift).
/// </summary>
public class BGPane : MonoBehaviour
{
	public float initialY;

	void Awake()
	{
		initialY = transform.position.y;
	}

	void LateUpdate()
	{
		Vector3 p = transform.position;
		p.y = initialY;
		transform.position = p;
	}
}
