/*
 * Puts the given material on the item's child renderer named by targetRef while the reaction is
 * called, and puts back the material it had before when uncalled.
 */
using UnityEngine;

public class UIReactionChangeMaterial : UIReaction {

	Material originalMaterial;
	public Material material;
	public string targetRef;

	Renderer target;

	public override void SetMyItem(GameObject obj) {
		base.SetMyItem(obj);

		var child = myItem.transform.Find(targetRef);
		// If the child or its renderer is missing, target stays null, and calling or uncalling the
		// reaction does nothing.
		if(child == null) return;

		target = child.GetComponent<Renderer>();
		if(target == null) return;

		originalMaterial = target.material;
	}

	protected override void OnCalled (bool instant, bool onlyFetchTweens = false)
	{
		base.OnCalled (instant, onlyFetchTweens);
		if(target == null) return;
		target.material = material;
	}

	protected override void OnUnCalled (bool instant)
	{
		base.OnUnCalled (instant);
		if(target == null) return;
		target.material = originalMaterial;
	}
}
