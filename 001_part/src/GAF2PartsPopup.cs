using UnityEngine;

/// <summary>
/// The GAF clip of a popup page, played in two parts: showing the page plays it from its start to
/// the "opened" frame event, where it holds while the popup is up; a non-instant hide plays on to
/// the "closed" event, where the page's hide finishes. Its page calls Awake2, as the page hides
/// itself before this component would wake.
/// </summary>
public class GAF2PartsPopup : MonoBehaviour
{
	private MovieClip mc;

	public void Awake2()
	{
		mc = GetComponentInChildren<MovieClip>(true);
		mc.Listen("opened", OnPartEnd);
		mc.Listen("closed", OnPartEnd);
	}

	private void OnShow(bool instant)
	{
		mc.clip.gotoAndPlay(0u);
	}

	private void OnHide(bool instant)
	{
		if (instant)
		{
			mc.Stop();
			return;
		}
		mc.Play();
		SendMessage("Interrupted");
	}

	private void OnPartEnd()
	{
		mc.Stop();
		SendMessage("ReactionFinished");
	}
}
