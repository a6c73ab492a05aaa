/*
 * Shows a shading page 10 units behind the item while the reaction is called. A static counter
 * tracks how many shades are up across all instances. In game, the first shade uses the copy of
 * shadingPage and later ones use the copy of shadingPage2; outside the game, the shadingPage2 copy
 * is always used. Each instance makes its own copies on first use.
 */
using UnityEngine;

public class UIReactionShade2 : UIReaction {

	public UIPage shadingPage;
	public UIPage shadingPage2;
	UIPage shade;
	UIPage shade2;
	UIPage myShade;

	static int alreadyShaded = 0;

	protected override void Awake(){
		// Sets interrupt to false before the base Awake runs.
		interrupt = false;
		if(trigger != ReactionTrigger.ShowHide && trigger != ReactionTrigger.Hide && trigger != ReactionTrigger.OnClickUntilHide){
			Debug.LogWarning("It is better to use a UIReactionShade with a bilateral trigger like ReactionTrigger.ShowHide, if you really want to control when to show/hide a shade layer, use a simple page that will be shown/hidden when wanted");
		}
		base.Awake();
	}

	protected override void OnCalled(bool instant, bool onlyFetchTweens = false){
		if(shade == null){
			shade = Puppet.instantiate(shadingPage.gameObject).GetComponent<UIPage>();
			shade2 = Puppet.instantiate(shadingPage2.gameObject).GetComponent<UIPage>();
		}

		if(myShade == null){
			if(GameMaster.ingame){
				// The counter is read only when no shade is set yet. Example in game: if the
				// counter is 0, the shadingPage copy is used; if it is 1, the shadingPage2 copy is
				// used.
				if(alreadyShaded == 0) myShade = shade;
				else myShade = shade2;
			}
			else {
				myShade = shade2;
			}
		}
		myShade.Show(false);
		myShade.transform.position = myItem.transform.position+new Vector3(0,0,10);
		alreadyShaded++;
	}

	protected override void OnUnCalled (bool instant)
	{
		// Lowers the shared counter and clears myShade, so the next call picks a shade again.
		alreadyShaded--;
		if(myShade != null){
			myShade.Hide(instant);
			myShade = null;
		}
	}
}
