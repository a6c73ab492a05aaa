/*
 * Once the child MovieClip reaches frame 15, tweens this object to local x 0 and then to -200. The
 * loop restarts when the tween completes if the clip is still past frame 15.
 */
using UnityEngine;

using DG.Tweening;

public class ClickAndDragDisplay : MonoBehaviour {

	MovieClip mc;
	bool movingX;

	void Awake () {
		mc = GetComponentInChildren<MovieClip>();
	}
	
	void Update () {
		if(mc.currentFrame >= 15 && !movingX)
		{
			movingX = true;
			LoopX();
		}
	}

	void LoopX()
	{
		GetComponent<Puppet>().Tween("tweenX", 
			transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.InOutQuad),
			transform.DOLocalMoveX(-200, 0.5f).SetEase(Ease.InOutQuad).SetDelay(0.5f).OnComplete(CompleteMove)
		);
	}

	void CompleteMove()
	{
		movingX = false;
	}
}
