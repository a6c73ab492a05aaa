using TMPro;

/// <summary>
/// The candies a mission's strip gives once it is collected; counts down as each flies off.
/// </summary>
public class MissionCandies : MissionDisplayPart2
{
	int number;

	public override void update(Mission2 mission2, bool updateProgress)
	{
		if (mission2 == null || (updateProgress && !isProgressDisplay))
		{
			return;
		}
		number = (int)mission2.GetCustomData("numTokens");
		GetComponent<TextMeshPro>().text = number.ToString();
	}

	public void decrease()
	{
		number--;
		GetComponent<TextMeshPro>().text = number.ToString();
	}
}
