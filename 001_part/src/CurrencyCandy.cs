using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A candy flying from a mission's strip to its target; there it does what it was given and goes.
/// </summary>
public class CurrencyCandy : MonoBehaviour
{
	public Transform target;
	public Action act;

	public void init2()
	{
		transform.DOMove(target.position, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
		{
			if (act != null)
			{
				act();
			}
			GetComponent<Puppet>().Pool();
		});
	}
}
