using UnityEngine;

/// <summary>
/// Screen shape: ratio is the screen's width over height against the 16:9 the art is made for; a
/// narrower screen (ratio under 1) shows less of the level, so things are placed further in.
/// </summary>
public class ScaleWithCamera : MonoBehaviour
{
	public static float ratio
	{
		get { return GetRatio(); }
	}

	public static float GetRatio()
	{
		return ((float)Screen.width / Screen.height) / (16f / 9f);
	}
}
