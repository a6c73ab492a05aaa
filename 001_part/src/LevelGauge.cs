/*
 * Gauge drawn by a clipped sprite. SetMaxValue must come first: on first use it records the
 * sprite's local x extent and starting clip, and it sets the maximum. It then grows a pool of
 * delimiter copies to the rounded maximum, activates only that many and spaces them evenly.
 * SetCurrentValue clips the right edge in proportion.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGauge : MonoBehaviour
{
	
	[SerializeField]
	GameObject delimiter;
	
	tk2dClippedSprite spr;
	Vector2 minMax;
	
	float maxValue, curValue;
	
	float minPercent;
	
	List<GameObject> myDelimiters = new List<GameObject>();
	
	void Initialize()
	{
		spr = GetComponentInChildren<tk2dClippedSprite>();
		
		minMax.x = transform.InverseTransformPoint(spr.GetComponent<Renderer>().bounds.min).x;
		minMax.y = transform.InverseTransformPoint(spr.GetComponent<Renderer>().bounds.max).x;
		
		minPercent = spr.clipBottomLeft.x;
	}
	
	public void SetCurrentValue(float value)
	{
		curValue = value;
		// The fill starts from the original left clip. Example: minPercent 0.1, value 5 and max 10
		// give 0.1 + 0.5 × 0.9 = 0.55.
		spr.clipTopRight = new Vector2(minPercent + (value / maxValue) * (1 - minPercent), 1);
	}
	
	public void SetMaxValue(float value)
	{
		if (spr == null)
		{
			Initialize();
		}
		
		maxValue = value;
		
		int num = Mathf.RoundToInt(value);
		// Delimiters are only ever added, never destroyed. Surplus ones are deactivated below.
		while (myDelimiters.Count < num)
		{
			GameObject go = Instantiate(delimiter);
			
			myDelimiters.Add(go);
			
			go.transform.parent = transform;
		}
		
		num = myDelimiters.Count;
		while (num-- > 0)
		{
			myDelimiters[num].SetActive(num < Mathf.RoundToInt(value));
		}
		
		num = Mathf.RoundToInt(value);
		while (num-- > 0)
		{
			// Delimiter i sits at fraction i/max of the width. Example: max 4 puts them at 0,
			// 0.25, 0.5 and 0.75.
			float posX = minMax.x + (minMax.y - minMax.x) * ((float)num / maxValue);
			myDelimiters[num].transform.localPosition = new Vector3(posX, 0, spr.transform.localPosition.z + 0.001f);
		}
	}
}
