/*
 * Singleton KO overlay that deactivates itself on Awake and is parented to the camera after a
 * delay. Show activates it, flashes, sweeps a white skew across, clips the KO sprite, scales the
 * background to the screen ratio, tints it by the character's form and schedules Hide. Hide sweeps
 * the skew back, hides the KO, then destroys the object, which clears inst.
 */
using UnityEngine;
using DG.Tweening;

public class koScreen : MonoBehaviour
{
	public static koScreen inst;

	Puppet pup;
	tk2dClippedSprite koWhite;
	Transform whiteFlash;
	tk2dSprite colorbg;
	public Color[] colors;

	void Awake()
	{
		pup = GetComponent<Puppet>();
		inst = this;
		whiteFlash = transform.Find("skew1");
		colorbg = transform.Find("ko/Sprite").GetComponent<tk2dSprite>();
		koWhite = GetComponentInChildren<tk2dClippedSprite>();
		// Parenting is scheduled explicitly because the object is deactivated just below.
		PuppetMaster.WaitToDo(Start, 3, null, GameState.Play);

		gameObject.SetActive(false);
	}
	
	void Start()
	{
		transform.parent = Cameraman.inst.transform;
		transform.localPosition = new Vector3(0, 0, 1011);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		
		FPI.inst.Flash();

		whiteFlash.localPosition = new Vector3(-115, 0, -10);
		whiteFlash.DOLocalMoveX(-5000, 0.08f).SetEase(Ease.Linear).SetDelay(0.18f);
		koWhite.DOClipRight(0, 0.06f).SetDelay(0.2f);
		GameMaster.allPlaysPuppet.WaitToDo(Hide, 8, null, UpdatePhase.Late);
		
		Vector3 colorScale = colorbg.scale;
		colorScale.x = colorScale.y = 1.6f;
		float ratio = ScaleWithCamera.GetRatio();
		// Example: ratio 0.5 gives x 3.2, and ratio 2 gives y 3.2.
		if (ratio < 1f)
		{
			colorScale.x /= ScaleWithCamera.GetRatio();
		}
		else if (ratio > 1f)
		{
			colorScale.y *= ScaleWithCamera.GetRatio();
		}
		colorbg.scale = colorScale;
		
		// When no form flag matches, the existing color is kept.
		if (MainChar.instance.isBeast)
			colorbg.color = colors[3];
		else if (MainChar.instance.isBison)
			colorbg.color = colors[0];
		else if (MainChar.instance.isPineapple)
			colorbg.color = colors[1];
		else if (MainChar.instance.isPollo)
			colorbg.color = colors[2];
	}
	
	void Hide()
	{
		whiteFlash.gameObject.SetActive(true);
		whiteFlash.localPosition = new Vector3(5000, 0, -10);
		// Both tweens start together. The first reaches -115 and hides the KO group, and the
		// second waits 0.1 seconds, sweeps off to -5000 and then destroys the object.
		whiteFlash.DOLocalMoveX(-115, 0.1f).SetEase(Ease.Linear).OnComplete(()=>koWhite.transform.parent.gameObject.SetActive(false));
		whiteFlash.DOLocalMoveX(-5000, 0.1f).SetEase(Ease.Linear).SetDelay(0.1f).OnComplete(DestroyMe);
	}
	
	public void DestroyMe()
	{
		DestroyImmediate(gameObject);
	}
	
	void OnDestroy()
	{
		// Clears the static reference when the object is destroyed.
		inst = null;
	}
}
