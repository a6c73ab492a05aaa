using DG.Tweening;
using UnityEngine;

/// <summary>
/// A diamond of the manboy special, on a scrolling gem (colIdentity "manboyMinor" or
/// "manboyImportant"): once the hero takes it, it pops and is gone.
/// </summary>
public class ManboyBonus : MonoBehaviour
{
	public void GetDestroyed()
	{
		Base b = GetComponent<Base>();
		b.col.enabled = false;
		b.pup.Tween("pop", transform.DOScale(Vector3.zero, 0.15f).SetEase(Ease.InBack).OnComplete(b.pup.Pool));
	}
}
