using UnityEngine;
using TMPro;

/// <summary>
/// A part of a mission's strip that shows something of its mission: by default its progress, as
/// "progress/goal", in the text it holds.
/// </summary>
public class MissionDisplayPart2 : MonoBehaviour
{
	/// <summary>
	/// Shows something that changes while the mission counts: only such parts follow its progress.
	/// </summary>
	public bool isProgressDisplay;

	public virtual void update(Mission2 mission2, bool updateProgress)
	{
		if (mission2 == null || (updateProgress && !isProgressDisplay))
		{
			return;
		}
		GetComponent<TextMeshPro>().text = (int)Mathf.Min(mission2.progress, mission2.goal) + "/" + mission2.goal;
	}
}
