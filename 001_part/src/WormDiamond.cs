using UnityEngine;

/// <summary>
/// The big diamond that ends a won drill special: it flies to the screen like a cash bag and
/// pays the golden mole's worth plus a mole's worth for each mole eaten (numDiamonds).
/// </summary>
public class WormDiamond : CashBag
{
	public int numDiamonds;

	protected override void OnInstantiate()
	{
		numDiamonds = -1;
		base.OnInstantiate();
	}

	/// <summary>
	/// The bag's own start sends it before the drill has counted its moles (numDiamonds -1); only
	/// the call that brings the count sends it.
	/// </summary>
	public override void Go()
	{
		if (numDiamonds < 0)
		{
			return;
		}
		money = GummyStats.goldenMoleCash + numDiamonds * GummyStats.moleCash;
		base.Go();
	}
}
