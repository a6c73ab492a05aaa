using UnityEngine;

/// <summary>
/// The stomp gauge of the hud: it shows val, the stomp points the hero holds.
/// </summary>
public class StompHud : MonoBehaviour
{
	public float val;
}
