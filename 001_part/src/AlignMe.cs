using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lines up the renderers of its active children in a row, centred on itself, spacing apart (a
/// price and its currency, the stars of the tray). While enabled it keeps them lined up each
/// frame; a parent animating them switches it off meanwhile.
/// </summary>
public class AlignMe : MonoBehaviour
{
	public float spacing = 10f;

	private List<Renderer> rends = new List<Renderer>();

	private void Awake()
	{
		GetRends();
	}

	private void LateUpdate()
	{
		UpdateMe();
	}

	/// <summary>
	/// Takes again the children to line up, after some were added, removed, shown or hidden.
	/// </summary>
	public void GetRends()
	{
		rends.Clear();
		foreach (Transform child in transform)
		{
			Renderer rend;
			if (child.gameObject.activeSelf && child.TryGetComponent(out rend))
			{
				rends.Add(rend);
			}
		}
		UpdateMe();
	}

	public void UpdateMe()
	{
		float total = -spacing;
		for (int i = 0; i < rends.Count; i++)
		{
			if (rends[i] != null)
			{
				total += rends[i].bounds.size.x + spacing;
			}
		}
		float x = -total / 2f;
		for (int i = 0; i < rends.Count; i++)
		{
			if (rends[i] != null)
			{
				float width = rends[i].bounds.size.x;
				Transform t = rends[i].transform;
				t.localPosition = new Vector3(x + width / 2f, t.localPosition.y, t.localPosition.z);
				x += width + spacing;
			}
		}
	}
}
