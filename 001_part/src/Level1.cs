/*
 * Builds the configuration of one level: a ladder of distance thresholds, a table of one-off
 * special events placed between them, and the door, spawn-rate, special-spawner and door-art
 * tables that setTimeline writes into fields inherited from BasicLevel. The specialLevelEvents
 * property reads the saved Progress, walks the special events from earliest to latest, and hands
 * back only the first one the player has not yet caught. While it walks, it also takes caught ids
 * back out of the save when the matching unlock flag is still off, so those events can come up
 * again later. setTimeline must build specialSpawns before the troublemaker cheat appends to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The five thresholds dLvl1 to dLvl5 must stay in ascending order, because the special events,
/// doors and spawner bands are all computed from them or from their differences. The largest value,
/// 1,600,000, and dLvlInf, 999,999,999, both fit comfortably in an int.
/// </summary>
public class Level1 : BasicLevel {
	//Luckless
	public static int dLvl1 = 80000;
	//Meh
	public static int dLvl2 = 220000;
	//Lucky
	public static int dLvl3 = 450000;
	//Very lucky
	public static int dLvl4 = 900000;
	//Super lucky
	public static int dLvl5 = 1600000;

	//Infinity
	public static int dLvlInf = 999999999;

	/// <summary>
	/// Each event except the doors' neighbours sits a fraction of the way through a threshold gap,
	/// as (upper - lower) * fraction + lower, truncated to int. For example, the luck unlock is
	/// (220000 - 80000) * 0.3 + 80000 = 122000, and the pinata is 80000 * 0.66 = 52800. In time
	/// order the ids are 1, 2, 3, 4, 5, 66, 6, 9 and 7.
	/// </summary>
	private static LevelEvent[] allSpecialEvents = new LevelEvent[] {
		//Pinata
		new LevelEvent((int)(dLvl1*0.66f), "UnlockPinata", 1, 0f),
		//Pineapple
		new LevelEvent(dLvl1 + 4300, "NewCharPineapple", 2, 0f),
		//Luck stat
		new LevelEvent((int)((dLvl2 - dLvl1)*0.3f + dLvl1), "UnlockLuck", 3, 0f),
		//Cop control stat
		new LevelEvent((int)((dLvl2 - dLvl1)*0.6f + dLvl1), "UnlockCopControl", 4, 0f),
		//Strength stat
		new LevelEvent((int)((dLvl2 - dLvl1)*0.9f + dLvl1), "UnlockStrength", 5, 0f),
		//Rating flow beginning
		new LevelEvent(dLvl2 + 5300, "RatingFlowBeginning", 66, 0f),
		//Pollo
		new LevelEvent(dLvl3 + 6300, "NewCharPollo", 6, 0f),
		//Third Door passed
		new LevelEvent((int)((dLvl4 - dLvl3)*0.5f + dLvl3), "ThirdDoorPassed", 9, 0f),
		//Lucky Gummy
		new LevelEvent((int)((dLvl5 - dLvl4)*0.66f + dLvl4), "UnlockLuckyGummy", 7, 0f),
	};

	/// <summary>
	/// Returns a list with at most one event: the earliest-timed special whose id is missing from
	/// progress.listOfCaughtSpecials, or an empty list once every id is caught. It builds a new
	/// list on each read but changes the saved Progress as it goes.
	/// </summary>
	public static List<LevelEvent> specialLevelEvents{ get {
		// The Progress object from SaveObject.Get supplies both the caught-id list and the unlock
		// flags checked below. Every removal in this getter is made on that object.
		Progress progress=SaveObject.Get<Progress>();
		List<LevelEvent> events=new List<LevelEvent>();

		//Agregar los que no se han logrado hasta ahora
		Array.Sort(allSpecialEvents, compare);

		// compare sorts the shared static array from latest to earliest time, so reading it from
		// the last index down visits the events from earliest to latest. The sort happens in place
		// on every read, but the order it produces is always the same.
		int c=allSpecialEvents.Length;
		// Because of the post-decrement, c starts at the length of 9 and the body sees indices 8
		// down to 0. An empty array would skip the loop and fall through to the empty return.
		while(c-- > 0){
			LevelEvent evtA=allSpecialEvents[c];
			// The first uncaught event in time order ends the search. Later events stay hidden
			// until this one has been caught.
			if(!progress.listOfCaughtSpecials.Contains(evtA.id)){
				events.Add(evtA);
				// Returning here means the list never holds more than one event, and it also skips
				// the cleanup for any later events.
				return events;
			}else{
				//Quitar algunos items de la lista si son bloqueadores por niveles
				if(!progress.isLuckyGummyUnlocked && evtA.id==7){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.consumablesAvailable && evtA.id==9){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.characters.Contains("pollo") && evtA.id==6){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.isRatingFlowUnlocked && evtA.id==66){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.isStrengthUnlocked && evtA.id==5){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.isCopControlUnlocked && evtA.id==4){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.isLuckUnlocked && evtA.id==3){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.characters.Contains("pineapple") && evtA.id==2){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}else if(!progress.adGummy && evtA.id==1){
					progress.listOfCaughtSpecials.Remove(evtA.id);
				}
			}
		}

		// This line is reached only when every event was already in the caught list at the moment
		// it was visited, so the list comes back empty.
		return events;
	}}

	/// <summary>
	/// Sorts in descending order of time. For x = 52800 and y = 84300 it returns 31500, which is
	/// positive, so x is placed after y. The times stay far below the int range, so the subtraction
	/// cannot overflow.
	/// </summary>
	private static int compare(LevelEvent x, LevelEvent y){
		// Swapping the operands to x.time - y.time would sort ascending, and the reverse walk in
		// specialLevelEvents would then return the latest event first instead of the earliest.
		return y.time-x.time;
	}

	/// <summary>
	/// Replaces the inherited events, SpawnInfos, specialSpawns and doorAssets with fresh objects.
	/// CharacterStats and SpawnStats values are read at the moment this method runs, so changes
	/// made to them afterwards do not reach these tables.
	/// </summary>
	protected override void setTimeline (){
		// Places one door event, with id -1, exactly at each of the five thresholds. This keeps
		// the doors apart from the positive ids used by the special events.
		events=new List<LevelEvent>{
			//Doors
			new LevelEvent(dLvl1, "door", -1, 0f),
			new LevelEvent(dLvl2, "door", -1, 0f),
			new LevelEvent(dLvl3, "door", -1, 0f),
			new LevelEvent(dLvl4, "door", -1, 0f),
			new LevelEvent(dLvl5, "door", -1, 0f),
		};

		// Five rows, numbered 1 to 5, whose numbers grow from row to row. The fifth and sixth
		// arguments are scaled by copControlSpawnRate, except the first row's fifth argument,
		// which is 0 and stays 0 whatever the rate. Each three-number array sums to 100: for
		// example 62 + 32 + 6, or 42 + 40 + 18.
		SpawnInfos=new SpawnInfoVO[]{
			new SpawnInfoVO(1, 240f, 480f, 0.15f, 0f, 0.0125f*CharacterStats.copControlSpawnRate, new float[]{62f, 32f, 6f}),
			new SpawnInfoVO(2, 260f, 510f, 0.15f, 0.010f*CharacterStats.copControlSpawnRate, 0.0275f*CharacterStats.copControlSpawnRate, new float[]{57f, 34f, 9f}),
			new SpawnInfoVO(3, 290f, 560f, 0.15f, 0.0225f*CharacterStats.copControlSpawnRate, 0.045f*CharacterStats.copControlSpawnRate, new float[]{52f, 36f, 12f}),
			new SpawnInfoVO(4, 330f, 630f, 0.15f, 0.0375f*CharacterStats.copControlSpawnRate, 0.065f*CharacterStats.copControlSpawnRate, new float[]{47f, 38f, 15f}),
			new SpawnInfoVO(5, 380f, 720f, 0.15f, 0.055f*CharacterStats.copControlSpawnRate, 0.09f*CharacterStats.copControlSpawnRate, new float[]{42f, 40f, 18f}),
		};

		// The Nyan asset name defaults to NyanNormal. It changes only when Master.occasion is
		// exactly "easter" or "holiday", because == on strings is an ordinal, case-sensitive
		// comparison, so any other value, including null, keeps the default.
		string nyan="NyanNormal";
		if(Master.occasion=="easter"){
			nyan="NyanEaster";
		}else if(Master.occasion=="holiday"){
			nyan="NyanHoliday";
		}

		// Most enemies come as five spawners whose fifth and sixth arguments are consecutive
		// threshold pairs: (0, dLvl1), (dLvl1, dLvl2) and so on up to dLvl5. The third argument's
		// y value grows with each band. For example, cashFlying runs 550, 1025, 1500, 1975 and
		// 2450, a step of 475, while Drill runs 500 to 1700 in steps of 300. Single entries
		// spanning 0 or a fraction of dLvl1 up to dLvl5 cover the whole run. The Genie and Kirby
		// entries pass -1 as the sixth argument instead of a threshold.
		specialSpawns=new SpecialSpawner[]{
			//Explosive walker
			new SpecialSpawner(
				"enemies/01_base/explosiveWalker",
				new Vector2(250, 20000),
				Vector2.zero,
				SpawnStats.explosiveWalker.percentSpawn,
				0f,
				dLvl1*0.15f,
				"spdBoost"
			),
			//Cash walker
			new SpecialSpawner(
				"enemies/01_base/cashWalker",
				new Vector2(SpawnStats.cashWalker.minSpawn*0.5f, SpawnStats.cashWalker.maxSpawn*0.5f),
				Vector2.zero,
				SpawnStats.cashWalker.percentSpawn,
				0f,
				dLvl1*0.25f,
				"bonus"
			),
			//Cash flying
			new SpecialSpawner(
				"enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn, SpawnStats.cashFlyer.maxSpawn), new Vector2(225, 550+00),
				SpawnStats.cashFlyer.percentSpawn*1.25f,
				0f, dLvl1, "bonus"
			),
			new SpecialSpawner(
				"enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn, SpawnStats.cashFlyer.maxSpawn), new Vector2(250, 1025+00),
				SpawnStats.cashFlyer.percentSpawn*1.25f,
				dLvl1, dLvl2, "bonus"
			),
			new SpecialSpawner(
				"enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn, SpawnStats.cashFlyer.maxSpawn), new Vector2(275, 1500+00),
				SpawnStats.cashFlyer.percentSpawn*1.25f,
				dLvl2, dLvl3, "bonus"
			),
			new SpecialSpawner(
				"enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn, SpawnStats.cashFlyer.maxSpawn), new Vector2(300, 1975+00),
				SpawnStats.cashFlyer.percentSpawn*1.25f,
				dLvl3, dLvl4, "bonus"
			),
			new SpecialSpawner(
				"enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn, SpawnStats.cashFlyer.maxSpawn), new Vector2(325, 2450+00),
				SpawnStats.cashFlyer.percentSpawn*1.25f,
				dLvl4, dLvl5, "bonus"
			),
			//explosiveFlying
			new SpecialSpawner(
				"enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn, SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225, 375+00),
				SpawnStats.explosiveFlyer.percentSpawn*1.15f,
				0f, dLvl1, "spdBoost"
			),
			new SpecialSpawner(
				"enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn, SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225, 756.25f+00),
				SpawnStats.explosiveFlyer.percentSpawn*1.15f,
				dLvl1, dLvl2, "spdBoost"
			),
			new SpecialSpawner(
				"enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn, SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225, 1137.5f+00),
				SpawnStats.explosiveFlyer.percentSpawn*1.15f,
				dLvl2, dLvl3, "spdBoost"
			),
			new SpecialSpawner(
				"enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn, SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225, 1518.75f+00),
				SpawnStats.explosiveFlyer.percentSpawn*1.15f,
				dLvl3, dLvl4, "spdBoost"
			),
			new SpecialSpawner(
				"enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn, SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225, 1900+00),
				SpawnStats.explosiveFlyer.percentSpawn*1.15f,
				dLvl4, dLvl5, "spdBoost"
			),
			//CashWalker
			new SpecialSpawner(
				"enemies/01_base/cashWalker", new Vector2(SpawnStats.cashWalker.minSpawn, SpawnStats.cashWalker.maxSpawn), Vector2.zero,
				SpawnStats.cashWalker.percentSpawn,
				dLvl1*0.35f, dLvl5, "bonus"
			),
			//Explosive walker
			new SpecialSpawner(
				"enemies/01_base/explosiveWalker", new Vector2(SpawnStats.explosiveWalker.minSpawn, SpawnStats.explosiveWalker.maxSpawn), Vector2.zero,
				SpawnStats.explosiveWalker.percentSpawn,
				dLvl1*0.35f, dLvl5, "spdBoost"
			),
			//Jetpacker
			new SpecialSpawner(
				"enemies/01_base/jetpacker", new Vector2(SpawnStats.balloonSpawn.minSpawn, SpawnStats.balloonSpawn.maxSpawn), new Vector2(-625, -600+00),
				SpawnStats.balloonSpawn.percentSpawn,
				dLvl1*0.35f, dLvl5, "spdBoost"
			),
			//Escalator
			new SpecialSpawner(
				"enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn, SpawnStats.policeGoodSpawn.maxSpawn), new Vector2(-250, 0+00),
				SpawnStats.policeGoodSpawn.percentSpawn,
				0f, dLvl1, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn, SpawnStats.policeGoodSpawn.maxSpawn), new Vector2(-250, 187.5f+00),
				SpawnStats.policeGoodSpawn.percentSpawn,
				dLvl1, dLvl2, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn, SpawnStats.policeGoodSpawn.maxSpawn), new Vector2(-250, 375+00),
				SpawnStats.policeGoodSpawn.percentSpawn,
				dLvl2, dLvl3, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn, SpawnStats.policeGoodSpawn.maxSpawn), new Vector2(-250, 565.5f+00),
				SpawnStats.policeGoodSpawn.percentSpawn,
				dLvl3, dLvl4, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn, SpawnStats.policeGoodSpawn.maxSpawn), new Vector2(-250, 750+00),
				SpawnStats.policeGoodSpawn.percentSpawn,
				dLvl4, dLvl5, "miniGame2"
			),
			//Morbucks
			new SpecialSpawner(
				"enemies/Morbucks", new Vector2(SpawnStats.pogoSpawn.minSpawn, SpawnStats.pogoSpawn.maxSpawn), Vector2.zero,
				SpawnStats.pogoSpawn.percentSpawn,
				0f, dLvl5, "miniGame1"
			),
			//Barrel
			new SpecialSpawner(
				"enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn, SpawnStats.barrelSpawn.maxSpawn), new Vector2(-200, 200+00),
				SpawnStats.barrelSpawn.percentSpawn,
				0f, dLvl1, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn, SpawnStats.barrelSpawn.maxSpawn), new Vector2(-200, 478.75f+00),
				SpawnStats.barrelSpawn.percentSpawn,
				dLvl1, dLvl2, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn, SpawnStats.barrelSpawn.maxSpawn), new Vector2(-200, 757.5f+00),
				SpawnStats.barrelSpawn.percentSpawn,
				dLvl2, dLvl3, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn, SpawnStats.barrelSpawn.maxSpawn), new Vector2(-200, 1036.25f+00),
				SpawnStats.barrelSpawn.percentSpawn,
				dLvl3, dLvl4, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn, SpawnStats.barrelSpawn.maxSpawn), new Vector2(-200, 1315+00),
				SpawnStats.barrelSpawn.percentSpawn,
				dLvl4, dLvl5, "miniGame2"
			),
			//Bianca
			new SpecialSpawner(
				"enemies/Bianca", new Vector2(SpawnStats.flappySpawn.minSpawn, SpawnStats.flappySpawn.maxSpawn), new Vector2(-175, 350+00),
				SpawnStats.flappySpawn.percentSpawn,
				0f, dLvl1, "miniGame1"
			),
			new SpecialSpawner(
				"enemies/Bianca", new Vector2(SpawnStats.flappySpawn.minSpawn, SpawnStats.flappySpawn.maxSpawn), new Vector2(-175, 641.75f+00),
				SpawnStats.flappySpawn.percentSpawn,
				dLvl1, dLvl2, "miniGame1"
			),
			new SpecialSpawner(
				"enemies/Bianca", new Vector2(SpawnStats.flappySpawn.minSpawn, SpawnStats.flappySpawn.maxSpawn), new Vector2(-175, 932.5f+00),
				SpawnStats.flappySpawn.percentSpawn,
				dLvl2, dLvl3, "miniGame1"
			),
			new SpecialSpawner(
				"enemies/Bianca", new Vector2(SpawnStats.flappySpawn.minSpawn, SpawnStats.flappySpawn.maxSpawn), new Vector2(-175, 1223.75f+00),
				SpawnStats.flappySpawn.percentSpawn,
				dLvl3, dLvl4, "miniGame1"
			),
			new SpecialSpawner(
				"enemies/Bianca", new Vector2(SpawnStats.flappySpawn.minSpawn, SpawnStats.flappySpawn.maxSpawn), new Vector2(-175, 1515+00),
				SpawnStats.flappySpawn.percentSpawn,
				dLvl4, dLvl5, "miniGame1"
			),

			//Drill
			new SpecialSpawner(
				"enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn, SpawnStats.drillSpawn.maxSpawn), new Vector2(-150, 500+00),
				SpawnStats.drillSpawn.percentSpawn,
				0f, dLvl1, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn, SpawnStats.drillSpawn.maxSpawn), new Vector2(-150, 800+00),
				SpawnStats.drillSpawn.percentSpawn,
				dLvl1, dLvl2, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn, SpawnStats.drillSpawn.maxSpawn), new Vector2(-150, 1100+00),
				SpawnStats.drillSpawn.percentSpawn,
				dLvl2, dLvl3, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn, SpawnStats.drillSpawn.maxSpawn), new Vector2(-150, 1400+00),
				SpawnStats.drillSpawn.percentSpawn,
				dLvl3, dLvl4, "miniGame2"
			),
			new SpecialSpawner(
				"enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn, SpawnStats.drillSpawn.maxSpawn), new Vector2(-150, 1700+00),
				SpawnStats.drillSpawn.percentSpawn,
				dLvl4, dLvl5, "miniGame2"
			),
			//Manboy
			new SpecialSpawner(
				"enemies/Manboy", new Vector2(SpawnStats.hotPepperSpawn.minSpawn, SpawnStats.hotPepperSpawn.maxSpawn), new Vector2(150, 150+00),
				SpawnStats.hotPepperSpawn.percentSpawn,
				0f, dLvl5, "miniGame1"
			),
			//DupliDog
			new SpecialSpawner(
				"enemies/DupliDog", new Vector2(SpawnStats.honeyPotSpawn.minSpawn, SpawnStats.honeyPotSpawn.maxSpawn), new Vector2(0, 400+00),
				SpawnStats.honeyPotSpawn.percentSpawn,
				0f, dLvl1, "soRare"
		),
			new SpecialSpawner(
				"enemies/DupliDog", new Vector2(SpawnStats.honeyPotSpawn.minSpawn, SpawnStats.honeyPotSpawn.maxSpawn), new Vector2(15, 818.75f+00),
				SpawnStats.honeyPotSpawn.percentSpawn,
				dLvl1, dLvl2, "soRare"
		),
			new SpecialSpawner(
				"enemies/DupliDog", new Vector2(SpawnStats.honeyPotSpawn.minSpawn, SpawnStats.honeyPotSpawn.maxSpawn), new Vector2(30, 1237.5f+00),
				SpawnStats.honeyPotSpawn.percentSpawn,
				dLvl2, dLvl3, "soRare"
		),
			new SpecialSpawner(
				"enemies/DupliDog", new Vector2(SpawnStats.honeyPotSpawn.minSpawn, SpawnStats.honeyPotSpawn.maxSpawn), new Vector2(45, 1656.25f+00),
				SpawnStats.honeyPotSpawn.percentSpawn,
				dLvl3, dLvl4, "soRare"
		),
			new SpecialSpawner(
				"enemies/DupliDog", new Vector2(SpawnStats.honeyPotSpawn.minSpawn, SpawnStats.honeyPotSpawn.maxSpawn), new Vector2(60, 2075+00),
				SpawnStats.honeyPotSpawn.percentSpawn,
				dLvl4, dLvl5, "soRare"
		),
			//Genie
			new SpecialSpawner(
				"enemies/Genie", new Vector2(SpawnStats.honeyPotSpawn.minSpawn*0.8f, SpawnStats.honeyPotSpawn.maxSpawn*0.8f), new Vector2(0, 2050+00),
				SpawnStats.genieSpawn.percentSpawn,
				0f, -1f, "soRare"
			),
			//Cookinator: once a run (SpecialSpawner's isCookinator rule)
			new SpecialSpawner(
				"enemies/Kirby", new Vector2(SpawnStats.kirbySpawn.minSpawn, SpawnStats.kirbySpawn.maxSpawn), Vector2.zero,
				SpawnStats.kirbySpawn.percentSpawn,
				0f, -1f
			),
			//Nyan
			new SpecialSpawner(
				"enemies/"+nyan, new Vector2(SpawnStats.nyanSpawn.minSpawn, SpawnStats.nyanSpawn.maxSpawn), new Vector2(-150, 0f+1800),
				SpawnStats.nyanSpawn.percentSpawn,
				dLvl1*0.1f, dLvl5, "soRareHoliday"
			),
		};

		// Runs only when Master.cheatTroublemaker is non-empty. It must follow the specialSpawns
		// assignment above, because rebuilding that array afterwards would drop the extra spawner.
		if(!String.IsNullOrEmpty(Master.cheatTroublemaker)){
			// Arrays have a fixed size, so the spawners are copied into a list to append one more
			// entry. The existing spawner objects are shared between the old array and the list,
			// not cloned.
			List<SpecialSpawner> specialSpawnerList=new List<SpecialSpawner>(specialSpawns);
			// The extra spawner loads "enemies/" followed by the cheat value and passes 1 as the
			// fourth argument, where the regular spawners use a SpawnStats percentSpawn value. Its
			// 0 and -1 pair matches the Genie and Kirby entries.
			specialSpawnerList.Add(new SpecialSpawner(
				"enemies/"+Master.cheatTroublemaker, new Vector2(500, 1000), new Vector2(-200, 0f+300),
				1, 0f, -1f
			));

			// Swapping in the new array leaves every original spawner in its place, in the same
			// order, with the cheat spawner last.
			specialSpawns=specialSpawnerList.ToArray();
		}

		// Six groups, labelled Level 0 to Level 4 plus an Inf. level, one for each stretch bounded
		// by the five door thresholds. They hold 13, 14, 16, 18, 22 and 22 entries. Each entry
		// pairs a 0 or 1 with two Vector2 values whose coordinates are fractions between 0 and 1.
		// In the Inf. group, the summed literals work out to (0.027, 0.019) and (0.61, 0.691) for
		// the ten identical type-0 entries, which are followed by twelve identical type-1 entries.
		doorAssets = new DoorAsset[][]{
			new DoorAsset[]{ //Level 0
				new DoorAsset(0, new Vector2(0.034f, 0.665f), new Vector2(0.267f, 0.793f)),
				new DoorAsset(1, new Vector2(0.068f, 0.492f), new Vector2(0.243f, 0.623f)),
				new DoorAsset(0, new Vector2(0.052f, 0.303f), new Vector2(0.275f, 0.475f)),
				new DoorAsset(0, new Vector2(0.143f, 0.045f), new Vector2(0.433f, 0.200f)),
				new DoorAsset(0, new Vector2(0.182f, 0.451f), new Vector2(0.415f, 0.579f)),
				new DoorAsset(1, new Vector2(0.175f, 0.166f), new Vector2(0.536f, 0.333f)),
				new DoorAsset(1, new Vector2(0.330f, 0.722f), new Vector2(0.504f, 0.853f)),
				new DoorAsset(0, new Vector2(0.372f, 0.281f), new Vector2(0.633f, 0.401f)),
				new DoorAsset(0, new Vector2(0.479f, 0.136f), new Vector2(0.718f, 0.314f)),
				new DoorAsset(1, new Vector2(0.558f, 0.511f), new Vector2(0.841f, 0.683f)),
				new DoorAsset(1, new Vector2(0.632f, 0.033f), new Vector2(0.941f, 0.225f)),
				new DoorAsset(1, new Vector2(0.772f, 0.732f),new Vector2(0.920f, 0.821f)),
				new DoorAsset(1, new Vector2(0.772f, 0.732f),new Vector2(0.920f, 0.821f)),
			},new DoorAsset[]{ //Level 1
				new DoorAsset(1, new Vector2(0.050f, 0.597f), new Vector2(0.223f, 0.711f)),
				new DoorAsset(1, new Vector2(0.050f, 0.697f), new Vector2(0.223f, 0.783f)),
				new DoorAsset(0, new Vector2(0.024f, 0.347f), new Vector2(0.272f, 0.625f)),
				new DoorAsset(1, new Vector2(0.064f, 0.181f), new Vector2(0.301f, 0.387f)),
				new DoorAsset(0, new Vector2(0.118f, 0.022f), new Vector2(0.378f, 0.204f)),
				new DoorAsset(0, new Vector2(0.270f, 0.683f), new Vector2(0.547f, 0.873f)),
				new DoorAsset(1, new Vector2(0.301f, 0.429f), new Vector2(0.561f, 0.615f)),
				new DoorAsset(0, new Vector2(0.350f, 0.245f), new Vector2(0.547f, 0.368f)),
				new DoorAsset(0, new Vector2(0.467f, 0.567f), new Vector2(0.715f, 0.684f)),
				new DoorAsset(0, new Vector2(0.521f, 0.347f), new Vector2(0.686f, 0.509f)),
				new DoorAsset(1, new Vector2(0.598f, 0.202f), new Vector2(0.947f, 0.485f)),
				new DoorAsset(1, new Vector2(0.598f, 0.021f), new Vector2(0.947f, 0.305f)),
				new DoorAsset(1, new Vector2(0.819f, 0.662f), new Vector2(0.946f, 0.751f)),
				new DoorAsset(1, new Vector2(0.819f, 0.662f), new Vector2(0.946f, 0.751f)),
			},new DoorAsset[]{ //Level 2
				new DoorAsset(0, new Vector2(0.011f, 0.009f), new Vector2(0.207f, 0.249f)),
				new DoorAsset(1, new Vector2(0.036f, 0.291f), new Vector2(0.200f, 0.557f)),
				new DoorAsset(1, new Vector2(0.036f, 0.571f), new Vector2(0.344f, 0.809f)),
				new DoorAsset(0, new Vector2(0.185f, 0.009f), new Vector2(0.398f, 0.251f)),
				new DoorAsset(1, new Vector2(0.286f, 0.456f), new Vector2(0.443f, 0.545f)),
				new DoorAsset(0, new Vector2(0.226f, 0.735f), new Vector2(0.617f, 0.883f)),
				new DoorAsset(0, new Vector2(0.235f, 0.544f), new Vector2(0.616f, 0.698f)),
				new DoorAsset(0, new Vector2(0.241f, 0.306f), new Vector2(0.617f, 0.452f)),
				new DoorAsset(0, new Vector2(0.373f, 0.009f), new Vector2(0.568f, 0.251f)),
				new DoorAsset(1, new Vector2(0.442f, 0.456f), new Vector2(0.553f, 0.545f)),
				new DoorAsset(0, new Vector2(0.540f, 0.009f), new Vector2(0.736f, 0.251f)),
				new DoorAsset(1, new Vector2(0.546f, 0.456f), new Vector2(0.736f, 0.545f)),
				new DoorAsset(1, new Vector2(0.753f, 0.663f), new Vector2(0.864f, 0.752f)),
				new DoorAsset(1, new Vector2(0.753f, 0.663f), new Vector2(0.864f, 0.752f)),
				new DoorAsset(1, new Vector2(0.789f, 0.016f), new Vector2(0.938f, 0.442f)),
				new DoorAsset(1, new Vector2(0.836f, 0.168f), new Vector2(0.985f, 0.594f)),
			},new DoorAsset[]{ //Level 3
				new DoorAsset(1, new Vector2(0.014f, 0.415f), new Vector2(0.213f, 0.671f)),
				new DoorAsset(0, new Vector2(0.040f, 0.250f), new Vector2(0.188f, 0.331f)),
				new DoorAsset(1, new Vector2(0.014f, 0.037f), new Vector2(0.241f, 0.222f)),
				new DoorAsset(0, new Vector2(0.186f, 0.434f), new Vector2(0.329f, 0.568f)),
				new DoorAsset(0, new Vector2(0.159f, 0.701f), new Vector2(0.396f, 0.859f)),
				new DoorAsset(0, new Vector2(0.226f, 0.293f), new Vector2(0.395f, 0.387f)),
				new DoorAsset(1, new Vector2(0.215f, 0.527f), new Vector2(0.413f, 0.785f)),
				new DoorAsset(0, new Vector2(0.214f, 0.037f), new Vector2(0.555f, 0.192f)),
				new DoorAsset(0, new Vector2(0.394f, 0.583f), new Vector2(0.537f, 0.717f)),
				new DoorAsset(0, new Vector2(0.430f, 0.352f), new Vector2(0.585f, 0.437f)),
				new DoorAsset(1, new Vector2(0.411f, 0.682f), new Vector2(0.610f, 0.907f)),
				new DoorAsset(1, new Vector2(0.472f, 0.142f), new Vector2(0.730f, 0.332f)),
				new DoorAsset(1, new Vector2(0.433f, 0.433f), new Vector2(0.787f, 0.651f)),
				new DoorAsset(0, new Vector2(0.621f, 0.398f), new Vector2(0.788f, 0.49f)),
				new DoorAsset(1, new Vector2(0.592f, 0.061f), new Vector2(0.850f, 0.251f)),
				new DoorAsset(1, new Vector2(0.784f, 0.263f), new Vector2(0.943f, 0.435f)),
				new DoorAsset(1, new Vector2(0.848f, 0.595f), new Vector2(0.947f, 0.684f)),
				new DoorAsset(1, new Vector2(0.848f, 0.595f), new Vector2(0.947f, 0.684f)),
			},new DoorAsset[]{ //Level 4
				new DoorAsset(0, new Vector2(0.015f, 0.263f), new Vector2(0.196f, 0.410f)),
				new DoorAsset(1, new Vector2(0.015f, 0.013f), new Vector2(0.209f, 0.168f)),
				new DoorAsset(1, new Vector2(0.027f, 0.517f), new Vector2(0.221f, 0.671f)),
				new DoorAsset(1, new Vector2(0.027f, 0.698f), new Vector2(0.231f, 0.792f)),
				new DoorAsset(0, new Vector2(0.166f, 0.137f), new Vector2(0.347f, 0.285f)),
				new DoorAsset(0, new Vector2(0.174f, 0.388f), new Vector2(0.355f, 0.536f)),
				new DoorAsset(1, new Vector2(0.194f, 0.746f), new Vector2(0.398f, 0.840f)),
				new DoorAsset(0, new Vector2(0.317f, 0.013f), new Vector2(0.498f, 0.161f)),
				new DoorAsset(1, new Vector2(0.317f, 0.263f), new Vector2(0.511f, 0.418f)),
				new DoorAsset(0, new Vector2(0.325f, 0.517f), new Vector2(0.506f, 0.664f)),
				new DoorAsset(1, new Vector2(0.351f, 0.698f), new Vector2(0.555f, 0.792f)),
				new DoorAsset(0, new Vector2(0.476f, 0.263f), new Vector2(0.657f, 0.410f)),
				new DoorAsset(0, new Vector2(0.476f, 0.387f), new Vector2(0.657f, 0.534f)),
				new DoorAsset(0, new Vector2(0.476f, 0.139f), new Vector2(0.657f, 0.286f)),
				new DoorAsset(0, new Vector2(0.476f, 0.517f), new Vector2(0.657f, 0.664f)),
				new DoorAsset(1, new Vector2(0.518f, 0.746f), new Vector2(0.722f, 0.840f)),
				new DoorAsset(1, new Vector2(0.655f, 0.013f), new Vector2(0.849f, 0.203f)),
				new DoorAsset(1, new Vector2(0.655f, 0.320f), new Vector2(0.849f, 0.510f)),
				new DoorAsset(1, new Vector2(0.655f, 0.165f), new Vector2(0.849f, 0.356f)),
				new DoorAsset(1, new Vector2(0.655f, 0.474f), new Vector2(0.849f, 0.664f)),
				new DoorAsset(1, new Vector2(0.816f, 0.710f), new Vector2(0.905f, 0.784f)),
				new DoorAsset(1, new Vector2(0.816f, 0.710f), new Vector2(0.905f, 0.784f)),
			},new DoorAsset[]{ //Inf. level
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				new DoorAsset(0, new Vector2(0.015f+0.012f, -0.001f+0.02f), new Vector2(0.247f+0.363f, 0.731f-0.04f)),
				
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
				new DoorAsset(1, new Vector2(0.025f, 0.018f), new Vector2(0.968f, 0.846f)),
			}
		};
	}
}
