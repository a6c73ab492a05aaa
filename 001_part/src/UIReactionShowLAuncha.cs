/*
 * Runs a two-phase reveal. OnCalled resets both objects, draws the hidden sprite black, opens the
 * bars and slides the sprite in over 2.6 seconds. When that slide completes it starts ShowPhase2,
 * which pops in the revealed object, fades the rays and then sets shown. OnClick fades in the
 * white flash only after that, and Finish2 then swaps pages.
 */
using UnityEngine;
using DG.Tweening;

public class UIReactionShowLauncha : UIReaction
{
	
	public tk2dSprite whiteFlash;
	public GameObject hiddenGO;
	public GameObject revealedGO;
	public tk2dSprite rayFront;
	
	public Transform barUp;
	public Transform barDown;
	/// <summary>
	/// Cleared on every call and set only at the end of ShowPhase2's delayed step, so clicks during
	/// the intro are ignored.
	/// </summary>
	bool shown = false;
	
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		base.OnCalled(instant, onlyFetchTweens);
		
		whiteFlash.GetComponent<Renderer>().enabled = false;
		hiddenGO.SetActive(true);
		// Black silhouette; ShowPhase2 restores it to full white shortly after the reveal.
		hiddenGO.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 1);
		revealedGO.SetActive(false);
		GetComponentInChildren<UIButton>().available = true;
		shown = false;
		barUp.localPosition = new Vector3(29.58594f, 490, 601);
		barDown.localPosition = new Vector3(29.58594f, -490, 601);
		barUp.DOLocalMove(new Vector3(29.58594f, 750, 601), 0.25f).SetEase(Ease.InQuad).SetDelay(0.15f);
		barDown.DOLocalMove(new Vector3(29.58594f, -750, 601), 0.25f).SetEase(Ease.InQuad).SetDelay(0.15f);
		hiddenGO.transform.localPosition = new Vector3(-2292, 2, 605);
		// Slides from x -2292 to about -6.7 over 2.6 seconds; this OnComplete is what chains into
		// ShowPhase2.
		hiddenGO.transform.DOLocalMove(new Vector3(-6.714844f, 2, 605), 2.6f).SetEase(Ease.InOutSine).OnComplete(ShowPhase2);
		
		rayFront.color = new Color(1, 1, 1, 0);
		AudioObject sound = AudioController.Play("PPG_SFX_Allegro_Unlock_Flash_Sale");
		// Starts the unlock sound 0.35 seconds in.
		if (sound != null)
			sound.audioTime = 0.35f;
		PuppetMaster.WaitToDo(()=>
		{
			AudioController.Play("PPG_SFX_Girl_Discovery_CutScene");
		}, 39);
	}
	
	private void ShowPhase2()
	{
		PuppetMaster.WaitToDo(()=>
		{
			revealedGO.SetActive(true);
			PuppetMaster.WaitToDo(()=>
			{
				hiddenGO.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			}, 2);
			revealedGO.transform.localScale = new Vector3(0, 0, 1);
			// Scales from 0 to 5 in 0.08 seconds, then settles back to 1 over 2 seconds while the
			// bars move out to ±900.
			revealedGO.transform.DOScale(5f, 0.08f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
			barUp.DOLocalMove(new Vector3(29.58594f, 900, 601), 0.1f);
			barDown.DOLocalMove(new Vector3(29.58594f, -900, 601), 0.1f);
			revealedGO.transform.DOScale(new Vector3(1, 1, 1), 2).SetEase(Ease.InOutQuad);
			});
			rayFront.color = new Color(1, 1, 1, 1);
			rayFront.DOColor(new Color(1, 1, 1, 0), 2.5f).SetDelay(0.5f).SetEase(Ease.InQuad);
			shown = true;
		}, 20);
	}
	
	public void OnClick()
	{
		if (!shown)
			return;
		whiteFlash.DOSpriteColor(new Color(1, 1, 1, 1), 0.25f).OnComplete(Finish2).SetEase(Ease.OutQuad);
	}
	
	private void Finish2()
	{
		UI.GetPage("WhiteFlash").Show(false, true);
		FPI.inst.HideMe(GetComponent<UIPage>());
		// Objects whose name contains "beast" skip choosing the next debrief screen.
		if (!name.Contains("beast"))
		FPI.inst.DecideNextDebriefScreen();
	}
	
	private void TransitFlash()
	{
		AudioController.Play("BB3_SFX_Pinata_Celebration_Chime");
		hiddenGO.SetActive(false);
		revealedGO.SetActive(true);
		Rotate[] rotators = GetComponentsInChildren<Rotate>();
		for (int i = rotators.Length; i -- > 0;)
		{
			rotators[i].rotateSpeed *= 2;
		}
	}

	private void HideWhiteFlash()
	{
		whiteFlash.GetComponent<Renderer>().enabled = false;
	}

	
}
