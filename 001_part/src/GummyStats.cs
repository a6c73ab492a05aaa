/*
 * Gives gummy launch strengths and cash rewards from the player's saved upgrade levels. Most
 * properties read SaveObject.Get<Progress>() on every call, cast one upgrade level to int and use
 * it as an index into a private table, so each level must stay within its table's length or the
 * lookup throws. Most cash properties also read GameHelper.instance.riftLevel and, above rift 0,
 * add a bonus built from a truncated 20% of the base value times the rift level. The
 * slow-reduction values clamp the level to a shop table size and grow linearly past it.
 */
using System;
using UnityEngine;

public class GummyStats {
	
	#region pogo
	/// <summary>
	/// Levels 0 and 1 hold equal values in this and several other tables below.
	/// </summary>
	private static float[] _pogoVertical = {16, 16, 17.49f, 18.99f, 20.48f, 21.97f, 23.47f, 24.96f};
	private static float[] _pogoHorizontal = {12, 12, 15.167f, 18.33f, 21.5f, 24.667f, 27.83f, 30};
		public static float pogoVertical { get {
				return _pogoVertical[(int)SaveObject.Get<Progress>().pogo];
			} }
		public static float pogoHorizontal { get {
				return _pogoHorizontal[(int)SaveObject.Get<Progress>().pogo];
			} }
	#endregion
	#region barrel
	private static float[] _barrelVertical = {20, 20, 21.87f, 23.73f, 25.6f, 27.47f, 29.33f, 31.2f};
		public static float barrelVertical { get {
				return _barrelVertical[(int)SaveObject.Get<Progress>().barrel];
			} }
	private static float[] _barrelHorizontal = {14, 14, 17, 20, 23, 26, 29, 32};
		public static float barrelHorizontal { get {
				return _barrelHorizontal[(int)SaveObject.Get<Progress>().barrel];
			} }
	#endregion
	#region flappy
	private static float[] _flappySpeed = {.0003f, .0005f, .0007f, .0009f, .0011f, .0014f, .0017f};
		public static float flappySpeed { get {
				return _flappySpeed[(int)SaveObject.Get<Progress>().flappy];
			} }
	private static float[] _flappyVertical = {7.5f,7.5f,8.34f,9.18f,10.02f,10.86f,11.7f};
		public static float flappyVertical { get {
				return _flappyVertical[(int)SaveObject.Get<Progress>().flappy];
			} }
	private static float[] _flappyHorizontal = {16,16,22,28,35,42,50};
		public static float flappyHorizontal { get {
				return _flappyHorizontal[(int)SaveObject.Get<Progress>().flappy];
			} }
	private static float[] _flappyChestCash = {1, 2000,20000,100000,500000,2000000,10000000};
	public static float flappyChestCash { get {
			float cash = _flappyChestCash[(int)SaveObject.Get<Progress>().flappy];
			// Above rift 0 the bonus is (int)(cash × 0.2) × rift × 1.5 added to the base: at
			// flappy level 2 and rift 3 that is 4000 × 3 × 1.5 = 18000, giving 38000.
			if(GameHelper.instance.riftLevel==0) {
					return cash;
				}
				// if there's rifts
				cash+=((int)(cash*.2f)*GameHelper.instance.riftLevel*1.5f);
				return cash;
			} }
	#endregion
	#region drill
	private static float[] _drillVertical = {18.5f,18.5f,20.572f,22.644f,24.716f,26.788f,28.86f};
		public static float drillVertical { get {
				return _drillVertical[(int)SaveObject.Get<Progress>().drill];
			} }
	private static float[] _drillHorizontal = {20,20,23,26,29,32,35};
		public static float drillHorizontal { get {
				return _drillHorizontal[(int)SaveObject.Get<Progress>().drill];
			} }
	private static float[] _moleCash = { 1,150,1000,4000,23000,130000,500000};
	public static float moleCash { get {
				float cash = _moleCash[(int)SaveObject.Get<Progress>().drill];
				if (GameHelper.instance.riftLevel == 0) {
					return cash;
				}
				// The cast truncates before multiplying, so a base of 1 gets no rift bonus because
				// (int)0.2 is 0, while level 1's 150 at rift 2 gains 30 × 2 × 1.5 = 90 for a total
				// of 240.
				cash+=((int)(cash*.2f)*GameHelper.instance.riftLevel*1.5f);
				return cash;
			} }
	public static float goldenMoleCash { get {
			// Six times the base mole table with no rift bonus, unlike moleCash; drill level 2
			// gives 6000.
			return _moleCash[(int)SaveObject.Get<Progress>().drill]*6;
			} }
	#endregion
	#region hot pepper
	private static float[] _hotPepperVertical = {12.5f, 13.5f, 14.5f, 15.5f, 16.5f, 17.5f, 18.5f, 19.5f};
		public static float hotPepperVertical { get {
				return _hotPepperVertical[(int)SaveObject.Get<Progress>().hotPepper];
			} }
	private static float[] _hotPepperHorizontal = {18, 18, 21.2f, 24.4f, 27.6f, 30.8f, 34};
		public static float hotPepperHorizontal { get {
				return _hotPepperHorizontal[(int)SaveObject.Get<Progress>().hotPepper];
			} }
	private static float[] _hotPepperConstantBoost = {0.06f, 0.07f, 0.08f, 0.09f, 0.1f, 0.11f, 0.12f};
		public static float hotPepperConstantBoost { get {
				return _hotPepperConstantBoost[(int)SaveObject.Get<Progress>().hotPepper];
			} }
	#endregion
	#region duplidog
	private static int[] _duplidogTime = {300,330,360,390,420,450};
		public static int dupliDogTime { get {
				// Indexed by the stickyBall upgrade level, like the sticky ball tables below.
				return _duplidogTime[(int)SaveObject.Get<Progress>().stickyBall];
			} }
	private static float[] _duplidogSpeedAdd = {1.5f,1.8f,2.1f,2.4f,2.7f,3};
		public static float duplidogSpeedAdd { get {
				return _duplidogSpeedAdd[(int)SaveObject.Get<Progress>().stickyBall];
			} }
	#endregion
	#region stickyball
	private static float[] _stickyBallVertical = {17.5f,19.95f,22.4f,24.85f,27.3f,30};
		public static float stickyBallVertical { get {
				return _stickyBallVertical[(int)SaveObject.Get<Progress>().stickyBall];
			} }
	private static float[] _stickyBallHorizontal = {30,30,35,40,45,50};
		public static float stickyBallHorizontal { get {
				return _stickyBallHorizontal[(int)SaveObject.Get<Progress>().stickyBall];
			} }
	#endregion
	#region nyanyanyanyanya
	/// <summary>
	/// Single-entry tables: nyan values ignore saved progress.
	/// </summary>
	private static float[] _nyanVertical = {30};
		public static float nyanVertical { get {
				return _nyanVertical[0];
			} }
	private static float[] _nyanHorizontal = {40};
		public static float nyanHorizontal { get {
				return _nyanHorizontal[0];
			} }
	#endregion
	#region airexplosive
	private static float[] _airExplosiveVertical = { 7.5f,8.1f,8.7f,9.3f,9.9f,10.5f,11.1f,11.7f};
		public static float airExplosiveVertical { get {
				return _airExplosiveVertical[(int)SaveObject.Get<Progress>().explosives];
			} }
		public static float airExplosiveHorizontal { get {
				// Shares _explosiveHorizontal with explosiveHorizontal, so between air and ground
				// explosives only the vertical table differs.
				return _explosiveHorizontal[(int)SaveObject.Get<Progress>().explosives];
			} }
	#endregion
	#region explosives
	private static float[] _explosiveVertical = { 12.5f,13.5f,14.5f,15.5f,16.5f,17.5f,18.5f,19.5f};
		public static float explosiveVertical { get {
				return _explosiveVertical[(int)SaveObject.Get<Progress>().explosives];
			} }
	private static float[] _explosiveHorizontal = {15,16.43f,17.86f,19.29f,20.71f,22.14f,23.57f,25};
		public static float explosiveHorizontal { get {
				return _explosiveHorizontal[(int)SaveObject.Get<Progress>().explosives];
			} }
	#endregion
	#region firework
	private static float[] _fireworkVertical = {7.5f, 8.1f,8.7f,9.3f,9.9f,10.5f,11.1f,11.7f};
		public static float fireworkVertical { get {
				// Firework values are indexed by the balloon upgrade level.
				return _fireworkVertical[(int)SaveObject.Get<Progress>().balloon];
			} }
	private static float[] _fireworkHorizontal = {5,5.71f,6.43f,7.14f,7.86f,8.57f,9.29f,10};
		public static float fireworkHorizontal { get {
				return _fireworkHorizontal[(int)SaveObject.Get<Progress>().balloon];
			} }
	#endregion
	#region cash filled
	private static float[] _cashFilled = {50,100,800,5000,30000,150000,500000,3000000};
	public static float cashGummy { get {
				float cash = _cashFilled[(int)SaveObject.Get<Progress>().cashFilled];
				if (GameHelper.instance.riftLevel == 0) {
					return cash*2;
				} else {
				// This rift bonus has no 1.5 factor, and both paths double the result: cashFilled
				// level 2 at rift 2 gives (800 + 160 × 2) × 2 = 2240.
				cash+=((int)(cash*.2f)*GameHelper.instance.riftLevel);
				return cash*2;
				}
			} }
	public static float airCashGummy { get {
				float cash = _cashFilled[(int)SaveObject.Get<Progress>().cashFilled];
				if (GameHelper.instance.riftLevel == 0) {
					return cash*1.5f*2;
				} else {
				cash+=((int)(cash*.2f)*GameHelper.instance.riftLevel);
				// The 1.5 air factor is applied after the rift bonus and before doubling, so the
				// same case gives 1120 × 1.5 × 2 = 3360.
				cash *=1.5f;
				return cash*2;
				}
			} }
	#endregion
	#region cashGlove
	private static float[] _cashHorizontal = {1.5f,1.7f,1.9f,2.1f,2.3f,2.5f,2.7f,3};
	public static float cashHorizontal { get {
				// Indexed by the pogo upgrade level.
				return _cashHorizontal[(int)SaveObject.Get<Progress>().pogo];
			} }
	#endregion

	#region corrupted cop
	/// <summary>
	/// Eight entries, so the corruptedCop level must stay at 7 or below for this lookup, whereas
	/// the slow-reduction values below clamp instead.
	/// </summary>
	private static int[] _corruptedCop = {1, 2, 2, 3, 3, 4, 4, 5};

	public static int corruptedCop {
		get {
			return _corruptedCop[(int)SaveObject.Get<Progress>().corruptedCop];
		}
	}

	private static float[] _corruptedCopSlowReducePercent = { 0,.05f,.10f,.15f,.20f,.25f,.3f,.35f,.4f,.45f,.5f};
	public static float corruptedCopSlowReducePercent {
		get {
			// i clamps the level to the last index allowed by ShopStats.cops and j counts the
			// levels beyond it; each extra level adds 0.05, so two levels past the clamp add 0.10
			// to the table value at i. ShopStats.cops.Length must not exceed this table's 11
			// entries.
			int i = Mathf.Min((int)SaveObject.Get<Progress>().corruptedCop,ShopStats.cops.Length-1);
			int j = Mathf.Max(0,(int)SaveObject.Get<Progress>().corruptedCop-i);
			return _corruptedCopSlowReducePercent[i]+(.05f*j);
		}
	}
	private static float[] _corruptedCopSlowReduceFlat = { 0,10,15,20,25,30,35,40,45,50,55};
	public static float corruptedCopSlowReduceFlat {
		get {
			int i = Mathf.Min((int)SaveObject.Get<Progress>().corruptedCop,ShopStats.cops.Length-1);
			int j = Mathf.Max(0,(int)SaveObject.Get<Progress>().corruptedCop-i);
			// Same clamping as the percent value, but adds 5 per level past the clamp instead of
			// 0.05.
			return _corruptedCopSlowReduceFlat[i]+(5*j);
		}
	}
	#endregion
	#region oil
	public static float oilSlowReducePercent {
		get {
			// Oil reuses the corrupted cop tables, clamps by ShopStats.pricesMCTier2 instead, and
			// halves the result: oil level 2 within the clamp gives 0.10 × 0.5 = 0.05.
			int i = Mathf.Min((int)SaveObject.Get<Progress>().oil,ShopStats.pricesMCTier2.Length-1);
			int j = Mathf.Max(0,(int)SaveObject.Get<Progress>().oil-i);
			return (_corruptedCopSlowReducePercent[i]+(.05f*j))*.5f;
		}
	}
	public static float oilSlowReduceFlat {
		get {
			int i = Mathf.Min((int)SaveObject.Get<Progress>().oil,ShopStats.pricesMCTier2.Length-1);
			int j = Mathf.Max(0,(int)SaveObject.Get<Progress>().oil-i);
			// The flat value is halved the same way: oil level 2 within the clamp gives 15 × 0.5 =
			// 7.5.
			return (_corruptedCopSlowReduceFlat[i]+(5*j))*.5f;
		}
	}
	#endregion
	
	#region prickly pair
	private static float[] _pricklyPair = {1,7000,30000,150000,250000,500000,1000000};
	public static float pricklyCash { get {
				// Equals cashGummy, so it follows the cashFilled level and its rift bonus.
				return cashGummy;
			} }
	#endregion
	#region manboy
	private static float[] _manboyCashMinor = {100, 200, 800, 4200, 22000, 80000, 300000};
		public static float manboyCashMinor { get {
				// Indexed by the hotPepper upgrade level; the rift bonus uses the same formula as
				// moleCash.
				float cash = _manboyCashMinor[(int)SaveObject.Get<Progress>().hotPepper];
				if(GameHelper.instance.riftLevel==0) return cash;
				cash+=((int)(cash*.2f)*GameHelper.instance.riftLevel*1.5f);
				return cash;
				} }
	private static float[] _manboyCashImportant = {80, 150, 600, 3000, 6000, 9000, 15000};
		public static float manboyCashImportant { get {
				// Builds on cashGummy, which already carries its own rift bonus, then adds a
				// second bonus with factor 2; at rift 0 with cashFilled and hotPepper both 0 this
				// is 100 × 1.2 + 80 = 200.
				float cash = cashGummy*1.2f+_manboyCashImportant[(int)SaveObject.Get<Progress>().hotPepper];
				if(GameHelper.instance.riftLevel==0) return cash;
				cash+=((int)(cash*.2f)*GameHelper.instance.riftLevel*2f);
				return cash;
				} }
	#endregion
}
