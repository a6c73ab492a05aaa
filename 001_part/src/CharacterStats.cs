using UnityEngine;

/// <summary>
/// The hero's stats as the shop's upgrades (levels on Progress) make them, read when a run or the
/// shop needs them, so a purchase counts from the next read on.
/// </summary>
public static class CharacterStats
{
	static Progress prog
	{
		get { return SaveObject.Get<Progress>(); }
	}

	/// <summary>
	/// Levels of luck bought: each raises the odds of special spawns.
	/// </summary>
	public static int luck
	{
		get { return prog.luck; }
	}

	/// <summary>
	/// Multiplies the police's spawn odds: 1 before any cop control, a quarter more each level.
	/// </summary>
	public static float copControlSpawnRate
	{
		get { return 1f + 0.25f * prog.copControl; }
	}

	/// <summary>
	/// What a paparazzi pepper multiplies the hero's hit on the opponent by: 2, half more each
	/// level of its upgrade.
	/// </summary>
	public static float pepperHurtMult
	{
		get { return 2f + 0.5f * prog.paparazziPepperUpgrade; }
	}

	/// <summary>
	/// What the hero's strength takes off a door's force: 5 for each level bought.
	/// </summary>
	public static float strength
	{
		get { return 5f * prog.strength; }
	}

	/// <summary>
	/// Bounciness bought, from 0 to 1 at the last level of its price table: the hero's bounces give
	/// back more of his fall.
	/// </summary>
	public static float bounceLvlNorm
	{
		get { return (float)prog.bounciness / ShopStats.pricesMCTier1.Length; }
	}

	/// <summary>
	/// What the oil bought takes off the gummies' slowing of the hero.
	/// </summary>
	public static float speedAdd
	{
		get { return GummyStats.oilSlowReduceFlat; }
	}

	/// <summary>
	/// Speed the hero leaves the opponent with: launch power adds a tenth each level; a perfect
	/// launch (open stance) goes half again as fast, a defended one at a third.
	/// </summary>
	public static float opponentNormalLaunch
	{
		get { return 100f * (1f + 0.1f * prog.launchPower); }
	}

	public static float opponentPerfectLaunch
	{
		get { return opponentNormalLaunch * 1.5f; }
	}

	public static float opponentDefendLaunch
	{
		get { return opponentNormalLaunch / 3f; }
	}

	/// <summary>
	/// Full health of the current opponent, which grows with that opponent's level in the shop
	/// (opponent1, opponent2...): 100, doubled by each level past the first.
	/// </summary>
	public static float opponentHealth
	{
		get
		{
			var levelField = typeof(Progress).GetField("opponent" + (prog.curOpponent + 1));
			int lvl = levelField == null ? 1 : (int)(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)levelField.GetValue(prog);
			return 100f * Mathf.Pow(2f, Mathf.Max(0, lvl - 1));
		}
	}

	/// <summary>
	/// Speeds a chili bomb gives, and the reach of its blast through cakes: a fifth more each level
	/// of its upgrade.
	/// </summary>
	public static float chiliBoomHorizontal
	{
		get { return 150f * (1f + 0.2f * prog.chiliBombUpgrade); }
	}

	public static float chiliBoomVertical
	{
		get { return 60f * (1f + 0.2f * prog.chiliBombUpgrade); }
	}

	public static float chiliBoomExplosRadius
	{
		get { return 300f * (1f + 0.2f * prog.chiliBombUpgrade); }
	}

	/// <summary>
	/// Levels an overclockable upgrade can take past its cap: one more per overclock level.
	/// </summary>
	public static int maxOverclock(int overclockLevel)
	{
		return overclockLevel + 1;
	}
}
