/*
 * Base for UI items: Awake2 runs at most once through the awoke flag, Register adds the item to UI
 * and optionally deactivates it, and destroying an item also destroys its UIPack when the pack has
 * at most one child left.
 */
using UnityEngine;

public class UIItem : MonoBehaviour
{
	[SerializeField]
	private bool disableAtStart;

	private bool awoke;

	protected virtual void Awake()
	{
		if (!awoke)
		{
			awoke = true;
			Awake2();
		}
	}

	public void Register()
	{
		UI.AddItem(this);
		if (disableAtStart)
		{
			base.gameObject.SetActive(false);
		}
	}

	protected virtual void Awake2()
	{
	}

	protected virtual void OnDestroy()
	{
		UI.RemoveItem(this);
		UIPack pack = GetComponent<UIPack>();
		if (pack == null)
		{
			pack = GetComponentInParent<UIPack>();
		}
		if ((bool)pack && pack.transform.childCount <= 1)
		{
			UnityEngine.Object.Destroy(pack.gameObject);
		}
	}
}
