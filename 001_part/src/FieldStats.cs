/*
 * Turns the current stage and rift level into field tuning numbers: door strength and reward,
 * block breaking, and gummy, ground and police slowing, bounce, stomp and cash values. Each static
 * property reads GameHelper.instance on every call, so results follow whatever currentStep and
 * riftLevel hold at that moment. With riftLevel 0 the value comes from a private table indexed by
 * currentStep; any other rift level switches to a formula or a constant. Most properties first
 * return a fixed value when currentStep is negative, before any array is touched.
 */
using UnityEngine;

public class FieldStats {
	/// <summary>
	/// Stage tables are indexed directly by currentStep, so currentStep must stay within each
	/// table's length or the lookup throws IndexOutOfRangeException.
	/// </summary>
	private static float[] _doorStrength = { 45, 85, 125, 170, 210 };
	private static float[] _doorMoney={150,1100,7000,39500,195000};
	private static float[] _speedRemovedPerBlock = {0.6f,1f,1.2f,1.35f,1.43f};
	public static float speedNeededToGothroughLastDoor = 120;
	private static float[] _chanceOfBlockGettingDestroyed = {0,-13, -23, -33, -43, -43};
	private static float[] _groundGummyBoost = {-1.85f, -3.95f, -5.9f, -8.05f, -10.5f };
	private static float[] _groundGummyBounce = {2,2,2,2,2};
	private static float[] _groundGummyStomp = {0.1f,0.095f,0.09f,0.085f,0.08f};
	/// <summary>
	/// Stage lookups index this table by currentStep, while the rift branch of groundGummyMoney
	/// reads entries 5 to 8 directly.
	/// </summary>
	public static float[] _groundGummyMoney = {9,45,202,708,1415,4253,12120,33580,75000};
	
	/// <summary>
	/// Created with default zeros, so airGummyBoost returns 0 on every stage as well as in rifts.
	/// </summary>
	private static float[] _airGummyBoost = new float[5];
	private static float[] _airGummyBounce = {3,3,3,3,3};
	private static float[] _airGummyStomp = {0.20f,0.18f,0.16f,0.14f,0.12f};
	
	#region ground things
	private static float[] _groundSlowing = {-4, -8, -12, -16, -20,0 };
	#endregion
	
	#region police
	private static float[] _policeSlowing = {-14,-21,-29,-38,-48};
	private static float[] _policeBounce = {1,1,1,1,1};
	private static float[] _policeStomp = {0.05f,0.045f,0.04f,0.035f,0.03f};
	#endregion

	public static float doorStrength { 
		get { 
			// Rift levels 1 to 9 climb from 210 by 20 per level, so rift 3 gives 250; above 9 the
			// base is 400 plus 16 per level past 12, so rift 14 gives 432.
			if(GameHelper.instance.riftLevel==0)
				return _doorStrength[GameHelper.instance.currentStep];
			else if (GameHelper.instance.riftLevel <= 9)
				return (210+((GameHelper.instance.riftLevel-1)*20));
			else return (400+((GameHelper.instance.riftLevel-12)*16));
		} 
	}
	public static float chanceOfBlockGettingDestroyed { 
		get {
			// Values are negative and fall further with rift level: rift 12 gives -43 - 20.004 =
			// -63.004, rift 13 gives -66 - 2 = -68.
			if(GameHelper.instance.riftLevel==0)
				return _chanceOfBlockGettingDestroyed[GameHelper.instance.currentStep];
			else if (GameHelper.instance.riftLevel <= 12)
				return (-43-GameHelper.instance.riftLevel*1.667f);
			else return (-66-(GameHelper.instance.riftLevel-12)*2);
		} 
	}
	public static float doorMoney {
		get { 
			if(GameHelper.instance.riftLevel==0)
				return _doorMoney[GameHelper.instance.currentStep];
			// always 0 rifts
			else return 0;
		}
	}
	public static float speedRemovedPerBlock {
		get {
			// Rifts 1 to 8 rise from 0.6 by 0.0925 per level (rift 8 gives 1.2475); from rift 9
			// the value starts at 1.34 and adds 0.022 per level, so rift 10 gives 1.362.
			if ( GameHelper.instance.riftLevel == 0)
				return _speedRemovedPerBlock[GameHelper.instance.currentStep];
			else if ( GameHelper.instance.riftLevel < 9)
				return .6f+(GameHelper.instance.riftLevel-1)*.0925f;
			else return 1.34f+(GameHelper.instance.riftLevel-9)*.022f;
		}
	}
	public static float groundGummyBoost {
		// The negative-step check has to run before the table lookup, because a negative
		// currentStep used as an index would throw.
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return -20;
			if(GameHelper.instance.riftLevel==0) {
				return _groundGummyBoost[GameHelper.instance.currentStep];
			}
			// Rift boost falls by 1.2 per level below -10.5, so rift 5 gives -16.5.
			return (-10.5f-(GameHelper.instance.riftLevel*1.2f));
		}
	}
	public static float groundGummyBounce {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 2;
			if(GameHelper.instance.riftLevel==0) {
				return _groundGummyBounce[GameHelper.instance.currentStep];
			}
			return 2;
		}
	}
	public static float groundGummyStomp {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 0.05f;
			if(GameHelper.instance.riftLevel==0) {
				return _groundGummyStomp[GameHelper.instance.currentStep];
			}
			return .06f;
		}
	}
	public static float groundGummyMoney {
		get { 
			// settings
			if (GameHelper.instance.currentStep < 0) return 0;
			if (GameHelper.instance.riftLevel == 0) {
				// settings
				return _groundGummyMoney[GameHelper.instance.currentStep];
			} else {
				// rifts
				if (GameHelper.instance.riftLevel == 1) {
					// Rift levels pair up on entries 5 to 8: each odd level takes the entry and
					// the next even level takes 1.5 times it, so rift 2 gives 4253 × 1.5 = 6379.5.
					return _groundGummyMoney[5];
				} else if (GameHelper.instance.riftLevel == 2) {
					return _groundGummyMoney[5]*1.5f;
				} else if (GameHelper.instance.riftLevel == 3) {
					return _groundGummyMoney[6];
				} else if (GameHelper.instance.riftLevel == 4) {
					return _groundGummyMoney[6]*1.5f;
				} else if (GameHelper.instance.riftLevel == 5) {
					return _groundGummyMoney[7];
				} else if (GameHelper.instance.riftLevel == 6) {
					return _groundGummyMoney[7]*1.5f;
				} else if (GameHelper.instance.riftLevel == 7) {
					return _groundGummyMoney[8];
				} else if (GameHelper.instance.riftLevel == 8) {
					// Past rift 8 the rift 8 value grows by 2000 per extra level: rift 10 gives
					// 112500 + 4000 = 116500.
					return _groundGummyMoney[8]*1.5f;
				} else return _groundGummyMoney[8]*1.5f+(GameHelper.instance.riftLevel - 8)*2000;
			}
		}
	}
	public static float airGummyBoost {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 0;
			if(GameHelper.instance.riftLevel==0) {
				return _airGummyBoost[GameHelper.instance.currentStep];
			}
			return 0;
		}
	}
	public static float airGummyBounce {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 3;
			if(GameHelper.instance.riftLevel==0) {
				// Mathf.Min clamps the index to the table's last entry, and 0.25 is added on top,
				// so every stage gives 3.25 while rifts return a flat 3.
				return _airGummyBounce[Mathf.Min(GameHelper.instance.currentStep,_airGummyBounce.Length-1)]+.25f;
			}
			return 3f;
		}
	}
	public static float airGummyStomp {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 0.1f;
			if(GameHelper.instance.riftLevel==0) {
				return _airGummyStomp[GameHelper.instance.currentStep];
			}
			return 0.1f;
		}
	}
	public static float airGummyMoney {
		get { 
			// settings
			if (GameHelper.instance.currentStep < 0) return 0;
			if (GameHelper.instance.riftLevel == 0) {
				return _groundGummyMoney[GameHelper.instance.currentStep] * 1.5f;
			} else {
				// Reuses groundGummyMoney so the rift mapping applies before the 1.5 factor: rift
				// 1 gives 4253 × 1.5 = 6379.5.
				return groundGummyMoney * 1.5f;
			}
		}
	}

	public static float groundSlowing {
		get { 
			// settings
			if (GameHelper.instance.currentStep < 0) return -100f;
			// Rifts ignore the table and slow by 21 plus 2 per level, so rift 3 gives -27.
			if (GameHelper.instance.riftLevel == 0) {
				return _groundSlowing[GameHelper.instance.currentStep];
			} else {
				// rifts
				return -21-(GameHelper.instance.riftLevel*2);
			}
		}
	}
	public static float policeSlowing {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return -200f;
			if (GameHelper.instance.riftLevel == 0) {
				return _policeSlowing[GameHelper.instance.currentStep];
			} else {
				// Rift police slowing starts at -48 and drops by 3 per level, so rift 2 gives -54.
				return -48-(GameHelper.instance.riftLevel*3);
			}
		}
	}
	public static float policeBounceBoost {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 0f;
			if (GameHelper.instance.riftLevel == 0) {
				return _policeBounce[GameHelper.instance.currentStep];
			} else {
				return 1f;
			}
		}
	}
	public static float policeStomp {
		get {
			// settings
			if (GameHelper.instance.currentStep < 0) return 0f;
			if (GameHelper.instance.riftLevel == 0) {
				return _policeStomp[GameHelper.instance.currentStep];
			} else {
				return 0f;
			}
		}
	}
	public static float policeMoney {
		get { 
			// settings
			if (GameHelper.instance.currentStep < 0) return 0;
			if (GameHelper.instance.riftLevel == 0) {
				return _groundGummyMoney[GameHelper.instance.currentStep] * 0.2f;
			} else {
				// Police pay a fifth of ground gummy money with the same rift mapping: rift 1
				// gives 4253 × 0.2 = 850.6.
				return groundGummyMoney * 0.2f;
			}
		}
	}
}
