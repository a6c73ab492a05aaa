using System;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
//Probably the most important script. This has player's stats for their gameplay
public class Progress : MonoBehaviour
{
	//These are variables that just need to be stored to disk, some are stored as non-obscured because they are large numbers, are stored as strings, or just shouldn't be obscured for some reason

	//Level data
	public long bestDistance = 0;
	/// <summary>
	/// Read by the time attack code rather than worked out again from the door data each time.
	/// </summary>
	public ObscuredInt timeAttackTotalLevel; //precalculated total levels in time attack

	public ObscuredInt rift;
	
    //Upgrade data
	public ObscuredLong golds; //in game currency

	//Basic upgrades
	public ObscuredInt bounciness;
	/// <summary>
	/// Basic upgrade levels; each level indexes the price table for that upgrade in ShopStats.
	/// </summary>
	public ObscuredInt launchPower;
	public ObscuredInt maxStomp;
	public ObscuredInt oil;
	public ObscuredInt pickpocket;

	//Door upgrades
	public ObscuredInt strength;
	public ObscuredInt speedometer;
	public ObscuredInt bodybuilding;
	public ObscuredInt cakecarver;
	public ObscuredInt extractor;
	public ObscuredInt copControl;
	public ObscuredInt luck;
	public ObscuredInt aerodynamics;
	public ObscuredInt stompInDoor;

	//Opponent unlocks
	public ObscuredInt opponent1 = 1;
	/// <summary>
	/// Opponent unlock levels start at zero, except opponent1, which starts at 1 so the first
	/// opponent is always there.
	/// </summary>
	public ObscuredInt opponent2;
	public ObscuredInt opponent3;
	public ObscuredInt opponent4;
	public ObscuredInt opponent5;
	public ObscuredInt opponent6;

	//Mini-game unlocks (on bag page)
	public bool isStrengthUnlocked = false;
	public bool isCakeCarverUnlocked = false;
	public bool isCopControlUnlocked = false;
	public bool isCorruptedCopsUnlocked = false;
	public bool isLuckyGummyUnlocked = false;
	public bool isBodyBuildingUnlocked = false;
	public bool isLuckUnlocked = false;
	public bool isRatingFlowUnlocked = false;
	public bool isAerodynamicsUnlocked = false;
	public bool isStompInDoorUnlocked = false;
	public bool isBarrelUnlocked = false;
	public bool isFlappyUnlocked = false;
	public bool isDrillUnlocked = false;
	public bool isCactusUnlocked = false;

	//Power up upgrades (tacos, fajita, chili)
	public ObscuredInt pogo;
	public ObscuredInt barrel;
	public ObscuredInt flappy;
	public ObscuredInt drill;
	public ObscuredInt hotPepper;
	public ObscuredInt kirbyLevel;
	public ObscuredInt stickyBall;
	public ObscuredInt explosives;
	public ObscuredInt cashFilled;
	public ObscuredInt balloon;
	public ObscuredInt corruptedCop;
	/// <summary>
	/// Plain bool rather than an obscured level, so this gummy is either owned or not.
	/// </summary>
	public bool adGummy = false;
	//Some power ups have an extra upgrade!
	public ObscuredInt paparazziPepperUpgrade;
	public ObscuredInt cashDoubleUpgrade;
	public ObscuredInt fuelFajitaUpgrade;
	public ObscuredInt chiliBombUpgrade;

	public ObscuredInt paparazziPepper;
	public ObscuredInt fuelFajita;
	public ObscuredInt chiliBomb;

	//These booleans (are set to trues once you get them the first time) are for triggering the unlock quips from doug when playing
	public bool firstTimeTaco = false;
	public bool firstTimeFajita = false;
	public bool firstTimeChili = false;
	public bool firstTimeMoneyachi = false;
	/// <summary>
	/// One entry per level; which special a value refers to depends on the spawn code that fills
	/// it.
	/// </summary>
	public List<int> listOfCaughtSpecials; //stores which trigger spawns you got for each level

	//stores how much health the opponent had
	public float curOpponentHealth;

	//These variables are for gummy specific items but don't affect odds directly.
	//only exist here to simplify maitenance between levels
	public List<float> bonusPercentAppear1;
	/// <summary>
	/// Kept here so every level reads the same gummy bonus values from one place.
	/// </summary>
	public List<float> bonusPercentAppear2;
	public int curOpponent;
	public ObscuredInt gummyBoost;

	public int newOpponent = 0;
	public bool opponentsAvailable = false;
	public bool opponents3Available = false;
	public bool opponents4Available = false;
	public bool opponents5Available = false;
	public bool opponents6Available = false;
	public bool consumablesAvailable = false;
	public bool reachedBag = false;
	public bool portalOpenedOnce = false;
	public bool portalOpen = false;
	public bool newRift = false;
	public int numDoors = 0; //controls the basic levels component of level timeattacks
	public int numKeys = 0; //controls the keys that appear after x amount of doors opened

	/// <summary>
	/// Indexed as doors[floor][levelOnFloor], each inner array holding the current level and the
	/// max level of that door.
	/// </summary>
	public List<long[][]> doors = new List<long[][]>(); //a list of long[][]s, where it's a list that represents each floor of the office, then a list for each level of that floor the curLevel and maxlevel

	/// <summary>
	/// Starts with the default character so a new save always has one playable character.
	/// </summary>
	public List<string> characters = new List<string>() { "burritoBison" }; //This list stores all characters bought

	/// <summary>
	/// Keyed by item name, each entry holding a list of discount values.
	/// </summary>
	public Dictionary<string, List<float>> discounts = new Dictionary<string, List<float>>();

	/// <summary>
	/// Each inner list pairs a door type with the texture set used to draw it.
	/// </summary>
	public List<List<int>> doorAssets = new List<List<int>>(); //These lists control which variations of a single door is used. [doorID = door type, ,avataarVariationID = set of textures used to render it]

	//Leaderboard timetrial related
	public List<int> opponentQueue = new List<int>();
	public List<int> kodOpponents = new List<int>();

	/// <summary>
	/// Seed leaderboard rows; scores and names are matched by index, so both lists must stay the
	/// same length.
	/// </summary>
	public List<int> highScores = new List<int>() { 30, 20, 10 };
	public List<string> highScoresNames = new List<string>() { "MIH", "PUG", "VAN" };
	/// <summary>
	/// Ids of loading tips that can still be shown; gaps in the numbers are tips that are left out.
	/// </summary>
	public List<int> tipsAvailable = new List<int>() { 2, 5, 7, 8, 10, 11, 12, 13, 14, 16, 17, 18, 19, 20, 21, 22, 23, 24, 27, 31, 32, 33, 34, 37, 38, 39, 41, 42, 43, 45, 46, 47, 48, 49, 50 };


	//SALE THINGS
	public string currentSale;
	public bool wasInSale = false;

	public bool flashUnlocked = false;
	//REMAKE THINGS
	//bool in alphabetical order
	public bool isBodyBuildingUnlockedNew = false;
	/// <summary>
	/// The "New" flags mark an unlock the player has not seen yet, and each one pairs with the flag
	/// above of the same name.
	/// </summary>
	public bool isBarrelUnlockedNew = false;
	public bool isCorruptedCopsUnlockedNew = false;
	public bool isFlappyUnlockedNew = false;
	public bool isDrillUnlockedNew = false;
	public bool isCactusUnlockedNew = false;

	public bool isCakeCarverUnlockedNew = false;
	public bool isCopControlUnlockedNew = false;
	public bool isLuckyGummyUnlockedNew = false;
	public bool isStrengthUnlockedNew = false;
	public bool isRatingFlowUnlockedNew = false;
	public bool isAerodynamicsUnlockedNew = false;
	public bool isStompInDoorUnlockedNew = false;
	public bool isLuckUnlockedNew = false;
	/// <summary>
	/// Obscured float, unlike bestDistance, which is a plain long.
	/// </summary>
	public ObscuredFloat bestDistanceRift;
	public ObscuredInt twiceMoney;
	public bool jemmicaHit = false;
	public bool dupliDogsHit = false;
	public float lastBossHealth = LastBoss.bossHealth;
	public bool polloPlayed = false;

	//RIFT SHUFFLE
	public ObscuredFloat bestDistanceCumulated;
	public int riftGummyColor1;
	public int riftGummyColor2;
	public int riftGummyColor3;

	public ObscuredInt willDoubleMoney;
	public ObscuredInt recipePieces;
	public bool firstTimedPinata = false;
	public bool hasLaunched = false;

	//  BEAT ATLANTIS
	public ObscuredInt overclockLevel;
	public ObscuredInt tokenMultiplierLevel;
	public ObscuredInt cashMultFromNewGameLevel;
	public ObscuredInt startingCashLevel;
	public ObscuredInt chestLevel;
	public ObscuredInt candiesTotal;
	public ObscuredLong candyDust;
	public int ngp = 0;
	/// <summary>
	/// Dust earned in the current run only; candyDust holds the saved total.
	/// </summary>
	public long candyDustThisGame = 0;
	public bool buffedOut = false;
	/// <summary>
	/// Stored price of the next overclock; ShopStats.overclockCosts computes the formula.
	/// </summary>
	public ObscuredInt overclockPrice;
	public ObscuredInt popTarts;
	public bool showNyan = false;
	public List<string> unlockedMods = new List<string>();
	public List<string> activeMods = new List<string>();
	public bool clickedMissions = false; // to show notification under boss messages

	public bool glitchUnlocked = false;
	public bool timeDasherLocated = false;
	public bool glitchSeen = false;
	public bool timeTravelUnlocked = false;
	public bool timeTravelSeen = false;

	//Misc - other player data
	public bool hadTuto = false;
	/// <summary>
	/// Tutorial step to resume from when the tutorial was left unfinished.
	/// </summary>
	public int lastStep = 0; 
	public bool checkedGlitchForStuff = false;
	public bool reachedLastDoor = false;
	public bool shownRiftReset = false;
	public bool justFinishedRift = false;
	public bool gumblerDone = false;
	public bool gummyBoostAvailable = false;
	public bool sawKirby = false;
	public bool hasLaunchedInInfinite = false;
}
