/*
 * Recolors one text child of the item, found by the path targetRef, to color when called. When
 * uncalled it restores the color the child had when the item was set.
 */
using UnityEngine;
using TMPro;

public class UIReactionTargetedColor : UIReaction
{
	
	Color originalColor;
	public Color color;
	public string targetRef;
	TextMeshPro target;
	TextMesh target2;
	public override void SetMyItem(GameObject obj)
	{
		base.SetMyItem(obj);
		Transform child = myItem.transform.Find(targetRef);
		
		if (child == null)
			return;
		this.target = child.GetComponent<TextMeshPro>();
		// Falls back to a legacy TextMesh when no TextMeshPro is found; if neither exists, both
		// calls do nothing.
		if (this.target == null)
		{
			target2 = child.GetComponent<TextMesh>();
			if (target2 == null)
				return;
			originalColor = target2.color;
			return;
		}
		originalColor = this.target.color;
		
	}
	
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		base.OnCalled(instant, onlyFetchTweens);
		if (target == null)
		{
			if (target2 == null)
				return;
			target2.color = color;
			return;
		}
		target.color = color;
	}
	
	protected override void OnUnCalled(bool instant)
	{
		base.OnUnCalled(instant);
		
		if (target == null)
		{
			if (target2 == null)
				return;
			target2.color = originalColor;
			return;
		}
		target.color = originalColor;
	}

}
