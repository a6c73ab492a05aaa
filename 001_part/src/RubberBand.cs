using UnityEngine;
using DG.Tweening;

/// <summary>
/// A rubber band the rubber bandit shoots: it rides with its shooter, snaps out of the ring and
/// goes back to its pool.
/// </summary>
public class RubberBand : Base
{
	public float reach = 2000f;

	public float flightTime = 0.4f;

	public void AddToMe(Transform shooter)
	{
		transform.parent = shooter;
		pup.Tween("shot", transform.DOLocalMoveX(transform.localPosition.x + reach, flightTime).SetEase(Ease.OutQuad).OnComplete(pup.Pool));
	}
}
