/*
 * Holds fixed price tables for upgrades, power-ups, opponents and chests, plus formulas for
 * time-attack points, overclock cost and candy dust. The arrays are public static and mutable, so
 * any write to one changes it for the whole game. nextChest and dustNeeded read the saved Progress
 * through SaveObject.Get<Progress>() on each call, so they follow the current save; the other
 * formulas depend only on their argument. Overclock cost starts at 3,000,000,000 and adds
 * 500,000,000 per level; the L literal keeps the product in long.
 */
using System;
using UnityEngine;

/// <summary>
/// Has only static members, so it is used without an instance.
/// </summary>
public class ShopStats {

	//Base prices of Upgrades Per Tier
	public static long[] pricesMCTier1 = { 1500, 12750, 95000, 595000, 3250000, 15500000, 82250000, 375500000, 1500000000 }; // Bounciness, launchPower
	public static long[] pricesMCTier2 = { 1350, 11500, 85000, 535000, 2950000, 14000000, 75000000, 340000000, 1350000000 }; // Luck
	/// <summary>
	/// Equals pricesMCTier2 without its first entry, starting at 11500; a price change in a tier
	/// table needs the same change in its Minus1 copy, and likewise for tiers 3, 4 and 5.
	/// </summary>
	public static long[] pricesMCTier2Minus1 = { 11500, 85000, 535000, 2950000, 14000000, 75000000, 340000000, 1350000000 }; // MaxStomp, Pickpocket, oil
	public static long[] pricesMCTier3 = { 1200, 10000, 75000, 475000, 2600000, 12250000, 65500000, 300000000, 1200000000 }; // copControl
	public static long[] pricesMCTier3Minus1 = { 10000, 75000, 475000, 2600000, 12250000, 65500000, 300000000, 1200000000 }; // BodyBuilding, CakeCarver 
	public static long[] pricesMCTier4 = { 1050, 8750, 65500, 415000, 2250000, 10500000, 57500000, 265500000, 1000000000 }; // Aerodynamics
    public static long[] pricesGummyBoost = { 2000000000 }; // BCDB ticket 
    public static long[] pricesMCTier4Minus1 = { 8750, 65500, 415000, 2250000, 10500000, 57500000, 265500000, 1000000000}; // ExtractorHoney, Strength
	public static long[] pricesMCTier5 = { 900, 7500, 56000, 350000, 1950000, 9250000, 49500000, 225700000, 900000000 }; // Speedometer
	public static long[] pricesMCTier5Minus1 = { 7500, 56000, 350000, 1950000, 9250000, 49500000, 225700000, 900000000 }; // StompInDoor
	public static long[] pricesElasticCables = { 400, 6100, 50500, 355000, 2155000, 11150000, 64000000, 300000000, 1200000000 };
	public static long[] pricesRocketSlam = { 200, 7150, 59000, 415000, 2500000, 12750000, 74000000, 340000000, 1350000000 };
	public static long[] pricesSpeedometer = { 2000, 14000, 100000, 635000, 3500000, 17000000, 87250000, 400000000, 1575000000 };
	public static long[] pricesCakeCarver = { 2500, 15500, 110000, 675000, 3750000, 18500000, 92500000, 417750000, 1650000000 };
	public static long[] pricesAerodynamics = { 4000000, 20000000, 100000000, 450000000, 1750000000 };
	/// <summary>
	/// Holds the same eight values as pricesMCTier3Minus1 but is a separate array, so editing one
	/// leaves the other unchanged.
	/// </summary>
	public static long[] pricesStompInDoor = { 10000, 75000, 475000, 2600000, 12250000, 65500000, 300000000, 1200000000 };
	/// <summary>
	/// Each price is 100,000 above the previous one.
	/// </summary>
	public static long[] pantsOnFire = { 5199999, 5299999, 5399999, 5499999, 5599999, 5699999, 5799999, 5899999, 5999999 };
	/// <summary>
	/// Power-up tables differ in length (seven here, six for flappy and drill, five for boot and
	/// honey), so an index that is valid for one can be past the end of another.
	/// </summary>
	public static long[] punch = { 300, 16500, 209000, 2250000, 20250000, 155000000, 1000000000 };
	public static long[] barrel = { 5000, 42500, 350000, 2750000, 21000000, 155000000, 1100000000 };
	public static long[] flappy = { 22500, 270000, 2800000, 25000000, 185250000, 1200000000 };
	public static long[] drill = { 225000, 1700000, 11150000, 65000000, 310000000, 1300000000 };
	public static long[] boot = { 1250000, 7500000, 45000000, 250000000, 1400000000 };
	public static long[] honey = { 4500000, 22500000, 100000000, 415000000, 1500000000 };
	public static long[] explosives = { 4000, 48000, 485000, 4125000, 29500000, 175000000, 900000000 };
	public static long[] cops = { 12500, 127500, 1000000, 7500000, 45000000, 210000000, 850000000 };
	public static long[] jetpack = { 3000, 39000, 415000, 3500000, 27000000, 160000000, 800000000 };

	public static long[] cash = { 2000, 28000, 320000, 3000000, 23150000, 145500000, 750000000};
	/// <summary>
	/// Opponent tables shrink from eight entries to one, and each ends at 1,750,000,000.
	/// </summary>
	public static long[] opponent1 = { 666, 2000, 20000, 200000, 2000000, 35000000, 335000000, 1750000000 };
	public static long[] opponent2 = { 100, 17500, 175000, 1775000, 38750000, 385000000, 1750000000 };
    public static long[] opponent3 = { 15000, 150000, 1550000, 42500000, 450000000, 1750000000 };
    public static long[] opponent4 = { 125000, 1250000, 46250000, 515000000, 1750000000};
    public static long[] opponent5 = {50000000, 600000000, 1750000000};
    public static long[] opponent6 = {1750000000};
    /// <summary>
    /// Each extra-upgrade table has three prices; the base tables below it have one.
    /// </summary>
    public static long[] chiliBombUpgrade = { 600000, 40000000, 2000000000 };
    public static long[] chili = { 500000000 };
    public static long[] fuelFajitaUpgrade = { 500000, 35000000, 1900000000 };
    public static long[] fuel = { 375000000 };
    public static long[] paparazziPepperUpgrade = { 400000, 30000000, 1800000000 };
    public static long[] paparazzi = { 250000000 };
    public static long[] cashDoubleUpgrade = { 750000, 47500000, 2100000000 };
    public static long[] doubleMoney = { 250000000 };


    // Candy stuff
    public static int[] keysForChest = new int[] {0, 0, 14, 34, 54 ,77, 104, 126, 147, 177, 224};
    /// <summary>
    /// Eleven rows of three amounts, the same row count as keysForChest and chestGraph; in every
    /// row the first two amounts match and the third is larger.
    /// </summary>
    public static long[][] chestCash = new long[][]{
               new long[]{150, 150, 500},
               new long[]{150, 150, 500},
               new long[]{1000, 1000, 3000},
               new long[]{6000, 6000, 20000},
               new long[]{30000, 30000, 100000},
               new long[]{150000, 150000, 500000},
               new long[]{500000, 500000, 2500000},
               new long[]{2000000, 2000000, 10000000},
               new long[]{10000000, 10000000, 40000000},
               new long[]{25000000, 25000000, 100000000},
               new long[]{100000000, 100000000, 500000000},
               };
    /// <summary>
    /// Every row lists the same three icon names, and nextChest reads only a row's last name.
    /// </summary>
    public static string[][] chestGraph = new string[][]{
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"},
        new string[]{"ui_icon_pinata_chest_01", "ui_icon_pinata_chest_02", "ui_icon_pinata_chest_03"}
    };

    //Points needed for a time attack level: doubles up to level 5, then grows linearly
    internal static long PointsNeededTimeAttack(int level){
        // Level 0 needs 5,000 and level 5 needs 5,000 × 32 = 160,000.
        if(level < 6) return (long)(5000d * Math.Pow(2d, level));
        // From level 6 on, each level past 5 adds 5,000 × 64 = 320,000: level 6 needs 320,000,
        // level 7 needs 640,000 and level 8 needs 960,000.
        return (long)(5000d * Math.Pow(2d, 6d) * (level - 5));
    }

     //Overclock cost is money only
     public static long overclockCosts(int level){ return 3000000000 + level * 500000000L; }
     public static string nextChest(){
        // Reads one row past the saved chest level, so chestLevel 2 reads row 3; with eleven rows,
        // chestLevel must be at most 9.
        int curLevel = (int) SaveObject.Get<Progress>().chestLevel + 1;
        string[] chestCurLevel = chestGraph[curLevel];
        int length = chestGraph[curLevel].Length -1;
        return chestCurLevel[length];
    }
    /// <summary>
    /// These four return a fixed value whatever level is.
    /// </summary>
    public static int newGameMaxMult(int level){ return 1; }
    public static float newGameGoldMult(int level){ return 1.0f; }
    public static int newGameOverclock(int level){ return 1; }
    public static long newGameStartGolds(int level){ return 1; }
    /// <summary>
    /// Uses the saved candiesTotal as the level and reads it again on each access.
    /// </summary>
    public static long dustNeeded { get { return DustNeeded((int)SaveObject.Get<Progress>().candiesTotal); } }
    public static long DustNeeded(int level){
        // The float is truncated to long before rounding: level 1 gives 4 + 50 + 50 = 104, which
        // rounds to 100; level 3 gives 36 + 150 + 50 = 236, whose remainder 6 rounds it up to 240.
        return RoundNearestTen((long) (4f * Mathf.Pow(level, 2f) + 50 * level + 50f) );
    }
    /// <summary>
    /// Rounds halves up: 45 becomes 50 and 44 becomes 40. A negative value leaves a negative
    /// remainder and always rounds toward zero.
    /// </summary>
    private static long RoundNearestTen(long value){
        long remainder = value % 10;
        // Remainders 0 to 4 drop to the lower multiple and 5 to 9 go to the next one, so 105
        // becomes 110.
        if(remainder < 5) return value-remainder;
        else return (value-remainder) + 10;
    }
}
