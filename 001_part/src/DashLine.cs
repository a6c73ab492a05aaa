using UnityEngine;

/// <summary>
/// The trail a dash leaves behind the hero; it stays on the level where it was drawn and goes when
/// the dash ends (a door).
/// </summary>
public class DashLine : MonoBehaviour
{
	public void EndDash()
	{
		Destroy(gameObject);
	}
}
