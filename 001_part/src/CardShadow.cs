using UnityEngine;

/// <summary>
/// A card's shadow, kept outside the card (ShopButtonProxy moves it up) so that it stays flat
/// while the card flips: it follows the card's place at the offset it had.
/// </summary>
public class CardShadow : MonoBehaviour
{
	public Transform toFollow;

	private Transform followed;

	private Vector3 offset;

	private void LateUpdate()
	{
		if (toFollow == null)
		{
			return;
		}
		if (followed != toFollow)
		{
			followed = toFollow;
			offset = transform.position - toFollow.position;
		}
		transform.position = toFollow.position + offset;
	}
}
