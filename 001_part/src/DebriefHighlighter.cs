using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Lights up a leaderboard line of the cookinator's debrief: the label turns to the highlight
/// colour and pulses.
/// </summary>
public class DebriefHighlighter : MonoBehaviour
{
	public Color highlightColor = new Color(1f, 0.85f, 0.2f, 1f);

	public void StartHighlight()
	{
		GetComponent<TextMeshPro>().color = highlightColor;
		transform.localScale = Vector3.one;
		transform.DOScale(new Vector3(1.15f, 1.15f, 1), 0.3f).SetEase(Ease.InOutSine).SetLoops(6, LoopType.Yoyo);
	}
}
