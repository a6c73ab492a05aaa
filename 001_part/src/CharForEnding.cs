/*
 * Starts this puppet 550 units left of the main character, with z offset by ind. It then slides
 * over one second to 300*ind units past the character and plays the on-ground animation.
 */
using UnityEngine;

using DG.Tweening;

public class CharForEnding : MonoBehaviour
{
	tk2dSpriteAnimator anim;
	Puppet pup;

	public void InstantiateMe(int ind)
	{
		pup = GetComponent<Puppet>();
		anim = GetComponent<tk2dSpriteAnimator>();

		Vector3 pos = MainChar.instance.transform.position;
		pos.z += ind;
		pos.x -= 550f;
		transform.position = pos;

		anim.Play("finishOnGroundSlide");

		pup.Tween("move", transform.DOMoveX(MainChar.instance.transform.position.x + 300 * ind, 1f).SetEase(Ease.OutQuad)
			.OnComplete(() => { anim.Play("finishOnGround"); }));
	}
}
