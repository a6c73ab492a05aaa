using DG.Tweening;
using UnityEngine;

/// <summary>
/// A coin of the cash the hero earns: it bursts out of what paid it (wider when spreadWide), flies
/// to the cash counter in the screen's corner and there credits its pts to the run. The debrief's
/// coins (isDebrief) only show the cash the debrief already counted.
/// </summary>
public class Currency : MonoBehaviour
{
	public float pts;
	public bool spreadWide;
	public bool isDebrief;

	/// <summary>Where the cash counter sits, from the camera.</summary>
	static readonly Vector3 counter = new Vector3(-700, 400, 50);

	Puppet pup;

	public void init2()
	{
		if (pup == null)
		{
			pup = GetComponent<Puppet>();
		}
		float spread = spreadWide ? 200 : 80;
		Vector3 burst = transform.position + new Vector3(Random.Range(-spread, spread), Random.Range(0, spread), 0);
		pup.Tween("currency", transform.DOMove(burst, 0.2f).SetEase(Ease.OutQuad).OnComplete(fly));
	}

	void fly()
	{
		pup.Tween("currency", transform.DOLocalMove(counter, 0.4f).SetEase(Ease.InQuad).OnComplete(arrive));
	}

	void arrive()
	{
		if (!isDebrief)
		{
			MainChar.instance.onCurrencyAtChar(pts);
		}
		pts = 0;
		pup.Pool();
	}

	/// <summary>Back in its pool (landed, or still flying when the gameplay ends) it is a plain coin again.</summary>
	void OnPool()
	{
		isDebrief = false;
	}
}
