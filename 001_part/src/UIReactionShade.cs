using UnityEngine;

/// <summary>
/// Puts a shading page behind the item while it shows; HideMe lifts the shade earlier.
/// </summary>
public class UIReactionShade : UIReaction {

	public UIPage shadingPage;
	UIPage shade;

	protected override void Awake(){
		interrupt = false;
		base.Awake();
	}

	protected override void OnCalled(bool instant, bool onlyFetchTweens = false){
		if(onlyFetchTweens){
			return;
		}
		if(shade == null){
			shade = Puppet.instantiate(shadingPage.gameObject).GetComponent<UIPage>();
		}
		shade.Show(false);
		// The shade sits 10 behind the item.
		shade.transform.position = myItem.transform.position+new Vector3(0,0,10);
	}

	protected override void OnUnCalled (bool instant)
	{
		HideMe(instant);
	}

	public void HideMe(bool instant){
		if(shade != null){
			shade.Hide(instant);
		}
	}
}
