using DG.Tweening;
using UnityEngine;

/// <summary>
/// One of the gumbler's three cards: it flies out of the hero to its place ahead, face down,
/// and drifts towards the hero. Each card holds three symbols (0 to 2); the card the hero
/// touches turns over and pays by its symbols: three alike the most, a pair less, none the least.
/// </summary>
public class GenieCard : BasicEnemy
{
	public int slot;

	public int[] symbols = new int[3];

	public bool discovered;

	protected override void Awake()
	{
		specialEffect = SpecialEnemyType.genieCard;
		base.Awake();
	}

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		discovered = false;
		doesntGiveMoney = false;
		trans.localScale = Vector3.one;
		trans.rotation = new Quaternion();
		// Face down and untouchable until placed (a new card wakes after Begin).
		col.enabled = false;
	}

	public void Begin(int index, int symbol1, int symbol2, int symbol3)
	{
		slot = index;
		symbols[0] = symbol1;
		symbols[1] = symbol2;
		symbols[2] = symbol3;
		spr.SetSprite("genieCard_back");
		// The three cards stand one above the other, 900 ahead of the hero, and cross the screen
		// slowly once in place.
		resetSpeed(GameHelper.instance.generalSpeed);
		col.enabled = false;
		pup.Tween("place", trans.DOMove(trans.position + new Vector3(900, 250 + index * 350, 0), 0.5f).SetEase(Ease.OutBack).OnComplete(Placed));
	}

	void Placed()
	{
		col.enabled = true;
		resetSpeed(GameHelper.instance.generalSpeed - 6);
	}

	/// <summary>The symbols alike on this card: 3, 2, or 1 when all differ.</summary>
	public int Matches()
	{
		if (symbols[0] == symbols[1] && symbols[1] == symbols[2])
		{
			return 3;
		}
		if (symbols[0] == symbols[1] || symbols[1] == symbols[2] || symbols[0] == symbols[2])
		{
			return 2;
		}
		return 1;
	}

	public void Discover()
	{
		if (discovered)
		{
			return;
		}
		discovered = true;
		col.enabled = false;
		int matches = Matches();
		if (matches == 3)
		{
			MissionMaster2.Call("mojoGoodHat");
		}
		// The cash the hero is paid for this touch: 1, 3 or 10 air cash gummies.
		cashToGive = GummyStats.airCashGummy * (matches == 3 ? 10 : matches == 2 ? 3 : 1);
		spr.SetSprite("genieCard_" + symbols[0] + symbols[1] + symbols[2]);
		AudioController.Play(matches == 3 ? "BB3_SFX_Wizard_Impact" : "BB3_SFX_Cash_Bag");
		pup.Tween("flip", trans.DOScale(new Vector3(1.4f, 1.4f, 1), 0.2f).SetEase(Ease.OutBack),
			trans.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).SetDelay(0.6f).OnComplete(pup.Pool));
	}

	/// <summary>A turned card stays to show its symbols; its flip takes it away.</summary>
	public override void die()
	{
		if (!discovered)
		{
			base.die();
			return;
		}
		isDead = true;
	}
}
