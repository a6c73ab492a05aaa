/*
 * Maps saved upgrade levels to spawn settings for gummy items. Each static property reads one
 * value, a Progress field from SaveObject.Get<Progress>(), GameHelper.genieHave or the holiday
 * flag, and uses it as an index into one of the fixed SO tables, so the result follows the current
 * save on every read. The properties return the shared table objects rather than copies, so
 * changing a returned SO's fields changes it for every later caller.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpawnStats : MonoBehaviour {

    /// <summary>
    /// Static fields initialize in textual order, so these bounds must stay above the tables that
    /// use them; if they were moved below, the tables would be built with zeros.
    /// </summary>
    static int miniGameMin = 8000;
    static int miniGameMax = 47000;
    static int soRareMin = 40000;
    static int soRareMax = 135000;

    static int spdBoostMin = 6000;
    static int spdBoostMax = 31000;

    static int bonusMin = 4500;
    static int bonusMax = 26000;

    // This is Doug facing right in the old Game Over screen
    static int nyanMin = 22000;
    static int nyanMax = 85000;

    /// <summary>
    /// Eight entries, so the levels that index it run from 0 to 7; level 0 has percentSpawn 0, and
    /// each later level adds 0.01 starting from 0.60.
    /// </summary>
    static SO[] _gummyMiniGameSpawns = new SO[]{
		new SO(miniGameMin, miniGameMax, 0.0f),
		new SO(miniGameMin, miniGameMax, 0.6f),
		new SO(miniGameMin, miniGameMax, 0.61f),
		new SO(miniGameMin, miniGameMax, 0.62f),
		new SO(miniGameMin, miniGameMax, 0.63f),
		new SO(miniGameMin, miniGameMax, 0.64f),
		new SO(miniGameMin, miniGameMax, 0.65f),
		new SO(miniGameMin, miniGameMax, 0.66f)
	};



    // Prickly Pear has slightly increased pace
    static float pricklyMult = 1.2f;

    /// <summary>
    /// The bounds are the mini-game bounds times pricklyMult, which is declared above and so
    /// already holds 1.2 here: 8000 × 1.2 = 9600 and 47000 × 1.2 = 56400.
    /// </summary>
    static SO[] _gummyMiniGameSpawns2 = new SO[]{
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.0f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.55f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.56f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.57f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.58f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.59f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.60f),
		new SO(miniGameMin*pricklyMult, miniGameMax*pricklyMult, 0.61f)
	};


    //used for walker and flier
    static SO[] _gummyKirbySpawns = new SO[]{
		new SO(soRareMin, soRareMax, 0f),
		new SO(soRareMin, soRareMax, 0.7f)
	};

    /// <summary>
    /// Level 0 gives 0, then 0.6 at level 1, rising by 0.0125 per level to 0.675 at level 7.
    /// </summary>
    static SO[] _gummySoRareSpawns = new SO[]{
		new SO(soRareMin, soRareMax, 0f),
		new SO(soRareMin, soRareMax, 0.6f),
		new SO(soRareMin, soRareMax, 0.6125f),
		new SO(soRareMin, soRareMax, 0.625f),
		new SO(soRareMin, soRareMax, 0.6375f),
		new SO(soRareMin, soRareMax, 0.65f),
		new SO(soRareMin, soRareMax, 0.6625f),
		new SO(soRareMin, soRareMax, 0.675f)
	};

    /// <summary>
    /// Index 1 is used only during the holiday event, which raises percentSpawn from 0.15 to 0.60.
    /// </summary>
    static SO[] _gummyNyanSpawns = new SO[] {
        new SO(nyanMin, nyanMax, 0.15f),
        new SO(nyanMin, nyanMax, 0.60f)
    };

    /// <summary>
    /// Unlike the mini-game tables, level 0 here already has a nonzero value, 0.45.
    /// </summary>
    static SO[] _gummySpdBoostSpawn = new SO[]{
		new SO(spdBoostMin, spdBoostMax, 0.45f),
		new SO(spdBoostMin, spdBoostMax, 0.46f),
		new SO(spdBoostMin, spdBoostMax, 0.47f),
		new SO(spdBoostMin, spdBoostMax, 0.48f),
		new SO(spdBoostMin, spdBoostMax, 0.49f),
		new SO(spdBoostMin, spdBoostMax, 0.50f),
		new SO(spdBoostMin, spdBoostMax, 0.51f),
		new SO(spdBoostMin, spdBoostMax, 0.52f)
	};

    static SO[] _gummyBonusSpawns = new SO[]{
		new SO(bonusMin, bonusMax, 0.33f),
		new SO(bonusMin, bonusMax, 0.34f),
		new SO(bonusMin, bonusMax, 0.35f),
		new SO(bonusMin, bonusMax, 0.36f),
		new SO(bonusMin, bonusMax, 0.37f),
		new SO(bonusMin, bonusMax, 0.38f),
		new SO(bonusMin, bonusMax, 0.39f),
		new SO(bonusMin, bonusMax, 0.40f)
	};

    public static SO pogoSpawn
    {
        get { return _gummyMiniGameSpawns [(int)SaveObject.Get<Progress> ().pogo]; }
    }

    public static SO barrelSpawn
    {
        get { return _gummyMiniGameSpawns [(int)SaveObject.Get<Progress> ().barrel]; }
    }

    public static SO flappySpawn
    {
        get { return _gummyMiniGameSpawns [(int)SaveObject.Get<Progress> ().flappy]; }
    }

    public static SO drillSpawn
    {
        get { return _gummyMiniGameSpawns [(int)SaveObject.Get<Progress> ().drill]; }
    }

    public static SO hotPepperSpawn
    {
        get { return _gummyMiniGameSpawns2 [(int)SaveObject.Get<Progress> ().hotPepper]; }
    }

    public static SO policeGoodSpawn{
        get { return _gummyMiniGameSpawns [(int)SaveObject.Get<Progress> ().corruptedCop]; }
    }

    public static SO honeyPotSpawn
    {
        get { return _gummySoRareSpawns [(int)SaveObject.Get<Progress> ().stickyBall]; } 
    }

    public static SO genieSpawn
    {
        // Indexed by GameHelper.genieHave rather than a saved Progress field, on the same
        // eight-entry table as honeyPotSpawn.
        get { return _gummySoRareSpawns [GameHelper.genieHave]; }
    }

    public static SO kirbySpawn
    {
        get { return _gummyKirbySpawns[(int)SaveObject.Get<Progress> ().kirbyLevel]; }
    }

    public static SO nyanSpawn
    {
        get { 
            if (Master.isHolidayEvent)
               return _gummyNyanSpawns[1];
            else
                return _gummyNyanSpawns[0];
        }
    }

    /// <summary>
    /// explosiveWalker and explosiveFlyer return the same object for a given level, and so do
    /// cashWalker and cashFlyer.
    /// </summary>
    public static SO explosiveWalker
    {
        get { return _gummySpdBoostSpawn[(int)SaveObject.Get<Progress>().explosives]; }
    }

    public static SO explosiveFlyer
    {
        get { return _gummySpdBoostSpawn[(int)SaveObject.Get<Progress>().explosives]; }
    }

    public static SO cashWalker
    {
        get { return _gummyBonusSpawns [(int)SaveObject.Get<Progress>().cashFilled]; }
    }

    public static SO cashFlyer
    {
        get { return _gummyBonusSpawns[(int)SaveObject.Get<Progress>().cashFilled]; }
    }

    public static SO balloonSpawn
    {
        get { return _gummyBonusSpawns[(int)SaveObject.Get<Progress>().balloon]; }
    }

};
/// <summary>
/// A plain holder of two spawn bounds and a fraction; in this file the values are set only by the
/// constructor.
/// </summary>
public class SO
{
    public float minSpawn;
    public float maxSpawn;
    public float percentSpawn;

    public SO(float minSpawn, float maxSpawn, float percentSpawn)
    {
        this.minSpawn = minSpawn;
        this.maxSpawn = maxSpawn;
        this.percentSpawn = percentSpawn;
    }
}
