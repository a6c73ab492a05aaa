using UnityEngine;

public class SpecialSpawner {

    /// <summary>
    /// Pity multipliers are static, so every spawner of the same type shares one meter. Each starts
    /// at 1 and resets to 1 on a successful spawn.
    /// </summary>
    static float increaseSpawnChanceBonus = 1, increaseSpawnChanceSpdBoost = 1, increaseSpawnChanceMiniGame1 = 1, increaseSpawnChanceMiniGame2 = 1, increaseSpawnChanceSoRare = 1, increaseSpawnChanceSoRareHoliday = 1;
    public float distForNextSpawn, lastSpawn;
    public Vector2 spawnFrequency;
    public string path;
    public Vector2 spawnHeight;
    float percentAppear;
    public float beginning, ending;
    public string type;
    public bool isSpeedBoost, isMiniGame;
    bool isCookinator;

    //Function that is called by the spawner this object is currently in
    //Since this doesn't derive from monobehaviour (easier to not have it), it needs to be manually updated this way
    public bool updateSpawn() 
    {
        // Rolls happen at most once per stretch of distance. The bookkeeping in DetermineNewSpawn
        // runs whether or not the roll succeeds.
        if (GameHelper.instance.specialSpawnDistance >= (lastSpawn + distForNextSpawn))
        {
            bool spawned = false;
            if (currentlyActive && percentAppear != 0)
            {
                //Specials have different 'pity' meters for spawning - failed catchable specials are super likely to be force-spawned sooner than failed specials of another type
                //All specials have a chance (further boosted by luck) to spawn normally, and if they fail, the pity grows by a set percentage
                if (type == "spdBoost")
                {
                    if (Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceSpdBoost))
                    {
                        increaseSpawnChanceSpdBoost = 1;
                        spawned = spawnTheSpecialGummy();
                    }
                    else
                    {
                        // Each miss raises the multiplier by 0.01 plus 0.02 per average upgrade
                        // level. For example, at an average of 2 levels it grows by 0.05 per miss.
                        increaseSpawnChanceSpdBoost += 0.01f + 0.02f * GameHelper.avgUpgLvlsForSpecialSpawn;
                    }
                }
                else if (type == "miniGame1") 
                {
                    if (Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceMiniGame1))
                    {
                        increaseSpawnChanceMiniGame1 = 1;
                        spawned = spawnTheSpecialGummy();
                    }
                    else
                    {
                        increaseSpawnChanceMiniGame1 += 0.01f + 0.02f * GameHelper.avgUpgLvlsForSpecialSpawn;
                    }
                }
                else if (type == "miniGame2")
                {
                    if (Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceMiniGame2))
                    {
                        increaseSpawnChanceMiniGame2 = 1;
                        spawned = spawnTheSpecialGummy();
                    }
                    else
                    {
                        increaseSpawnChanceMiniGame2 += 0.01f + 0.02f * GameHelper.avgUpgLvlsForSpecialSpawn;
                    }
                }
                else if(type == "bonus")
                {
                    if (Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceBonus))
                    {
                        increaseSpawnChanceBonus = 1;
                        spawned = spawnTheSpecialGummy();
                    }
                    else
                    {
                        // Bonus pity grows by 0.015 plus 0.015 per average upgrade level. At 2
                        // levels that is 0.045 per miss.
                        increaseSpawnChanceBonus += 0.015f + 0.015f * GameHelper.avgUpgLvlsForSpecialSpawn;
                    }
                }
                else if(type == "soRare") 
                {
                    if (Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceSoRare))
                    {
                        increaseSpawnChanceSoRare = 1;
                        spawned = spawnTheSpecialGummy();
                    }
                    else
                    {
                        // Rare pity ignores upgrades and grows by a flat 0.03 per miss.
                        increaseSpawnChanceSoRare += 0.03f;
                    }
                }
                else if (type == "soRareHoliday")
                {
                    if (Random.value < evaluateChanceToSpawn(percentAppear, increaseSpawnChanceSoRareHoliday))
                    {
                        increaseSpawnChanceSoRareHoliday = 1;
                        spawned = spawnTheSpecialGummy();
                    }
                    else
                    {
                        increaseSpawnChanceSoRareHoliday += 0.03f;
                    }
                }
                //Default case - plain chance to spawn
                else if(Random.value < percentAppear && percentAppear != 0)
                {
                    spawned = spawnTheSpecialGummy();
                }
            }
            DetermineNewSpawn(spawned);
            return spawned;
        }
        return false;
    }

    /// <summary>
    /// The result is a probability compared against Random.value. Values of 1 or more always spawn.
    /// </summary>
    float evaluateChanceToSpawn(float baseValue, float boostSpawnOverFailure)
    {
        float luckBonus;

        //Formula for special spawn chance:
        //baseValue * ExtraMultiplierFromFailedSpawns * MultiplierFromLuck

        //Modifier to spawn chance from luck for base specials (i.e. your most common spawns)
        if (GameHelper.instance.riftLevel == 0)
        {
            // Early steps start near 1 and drop by 0.2 per step, floored at 0.4. For example, step
            // 3 gives max(0.4, 0.4) = 0.4.
            luckBonus = Mathf.Max(1 - GameHelper.instance.currentStep * 0.2f, 0.4f);

            // Each luck point adds 0.2 while below 1, then 0.35. Starting from 0.4, luck 5 gives
            // 0.4, 0.6, 0.8, 1.0, then 1.35, 1.70.
            for (int i = CharacterStats.luck; i > 0; i--)
            {
                if (luckBonus < 1)
                {
                    luckBonus += 0.2f;
                }
                else
                {
                    luckBonus += 0.35f;
                }
            }

            //5 = max
            luckBonus = Mathf.Min(luckBonus, 5);
        }
        else
        {
            // In rifts luck scales linearly and is uncapped. Luck 4 gives 0.6 + 0.4 = 1.0.
            luckBonus = 0.6f + CharacterStats.luck * 0.1f;
        }

        //Return final chance boosted by luck
        return (baseValue * boostSpawnOverFailure * luckBonus);
    }

    private bool spawnTheSpecialGummy()
    {
        // A failed attempt returns false, so the caller shortens the next gap as it would for a
        // missed roll. The pity meter has already been reset by then.
        if (GameMaster.caller.Echo(path))
        {
            return false;
        }

        if (GameHelper.instance.hasAlreadyPlayedCookinator && isCookinator)
        {
            return false;
        }

        GameObject special = Puppet.instantiate(path);
        GameHelper.instance.spawnerBasic.Spawn(special, spawnHeight, 0);

        // This lets the basic spawner push back other specials after one is placed.
        GameHelper.instance.spawnerBasic.RetardSpecialsRandom(type, path);

        return true;
    }

    public SpecialSpawner (string toSpawn, Vector2 spawnFrequency, Vector2 spawnHeight, float percentAppear, float beginning = 0, float ending = -1, string whatType = "")
    {
        isCookinator = toSpawn == "enemies/Kirby";
        path = toSpawn;
        this.spawnFrequency = spawnFrequency;
        this.beginning = beginning;
        this.ending = ending;
        this.spawnHeight = spawnHeight;
        this.percentAppear = percentAppear;
        this.type = whatType;

        this.lastSpawn = 0;
        // The first gap is anywhere from 0 to the maximum frequency, so the first special can come
        // right away.
        distForNextSpawn = Random.Range(0, spawnFrequency.y);

        GameMaster.caller.Listen<float>("continueSpawn", onContinueSpawn);
    }

    void onContinueSpawn(float amount) 
    {

    }

    void DetermineNewSpawn(bool hasSpawned)
    {
        // lastSpawn advances by the planned gap rather than to the current distance, so any
        // overshoot is not added to later gaps.
        lastSpawn += distForNextSpawn;
        distForNextSpawn = Random.Range(spawnFrequency.x, spawnFrequency.y);

        if (!hasSpawned)
        {
            //spd boosts are so powerful that we need longer stretches. They are not really rewards for effort, nor is a pain for the player
            if (type == "spdBoost") {
                // A missed speed boost halves the next gap. Other types shrink it to 75%.
                distForNextSpawn *= 0.5f;
            }
            else
            {
                distForNextSpawn *= 0.75f; //the less we spawn, the less distFor next spawn we want
            }
        }
        else if(type == "miniGame1" || type == "miniGame2")
        {
            distForNextSpawn *= 1.3f; //After we spawn, longer cooldown
        }

        //Circuit breaker - special spawns will speed up once 250 spd has been cleared
        if (MainChar.instance.generalSpeed >= 250)
        {
            float distPast250 = MainChar.instance.generalSpeed - 250;
            // Luck above 6 shortens the ramp and luck below 6 lengthens it. The range never goes
            // below 250.
            int luckModifier = (CharacterStats.luck - 6) * 100;
            int luckRaiseRange = Mathf.Max(250 + GameHelper.instance.riftLevel * 30 - luckModifier, 250); // base is 250 (i.e. we'll take 250 points of speed to get from 250 to 500) + 30 per rift (at rift 5 will add 150, so it's 400). Luck 7 removes 100 of this bonus
            // With the default 250 range, speed 375 gives 1 - 0.5 * 125/250 = 0.75. The multiplier
            // reaches its 0.25 floor at 1.5 times the range past 250.
            float toMultiplyDistBy = Mathf.Max(1 - 0.5f * (distPast250 / luckRaiseRange), 0.25f); //Distance to spawn will shrink from 100% (at 250) to 50% (by 250 to 500 - by default), never below 25%
            distForNextSpawn *= toMultiplyDistBy;
        }
    } 

    public bool currentlyActive
    {
        get
        {
            // An ending of -1 means the spawner has no end. The beginning bound is exclusive.
            return ((GameHelper.instance.distance < ending || ending == -1) && GameHelper.instance.distance > beginning);
        }
    }
}
