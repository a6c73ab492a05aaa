/*
 * Spawns the level's stream of basic enemies by distance. Each update advances the special
 * spawners and timed gummy drops, then, while spawnDistance has passed nextSpawn, emits a cluster
 * of ground, flying or police enemies and pushes nextSpawn forward by a random gap. beginSpawn
 * sets a spawn pack's rates, and updateCrowd eases them from start to finish values over 15000
 * distance. percentOne also feeds the enemy type chances and each enemy's init2. Spawn places
 * enemies ahead of the screen, ground enemies on the floor and others in one of three air bands.
 * The update stops on nextDoor and resumes through beginSpawn or Begin2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class NormalSpawner
{
    float nextSpawn;
    Transform spawnContainer;
    int currentSpawnPack = 0;
    private float lowAirPercent;
    private float midAirPercent;
    private float highAirPercent;
    float basicZ;
    private float thisSpawnDistance;
    private float maxSpawnFinish;

    // Spawn rate
    private float minSpawn = 1000;
    private float maxSpawn = 4000;
    public float spawnRatePercent = 1;
    public float fullSpeedPercent = .9f;
    public float policePercent = .025f;
    public float airPercent = 0.1f;
    private float minSpawnStart = 3;
    private float maxSpawnStart = 3;
    private float minSpawnFinish = 3;
    SpecialSpawner[] specials;



    // Clustering
    private float clusterRate = .67f;  // This is the chance there will be more than 1 enemy in a spawn (automatic 25% increase in chance)
    private int clusterSizeMin = 1;      // The min amount of extra enemies in a cluster
    private int clusterSizeMax = 4;      // The max amount of extra enemies in a cluster
    private float clusterProximityMin = 40;   // The min distance of the extra enemies spawned in a cluster
    private float clusterProximityMax = 300;   // The max distance of the extra enemies spawned in a cluster

    private float airPercentMax;
    public static float percentOne;

    private float policePercentEnd;
    Progress prog;
    Times time;

    Stack<GameObject> myStack;
    Stack<GameObject> myFlyingStack;
    Stack<GameObject> curStack;
    Stack<GameObject> policeStack;
    bool na;

    /// <summary>
    /// Extra x added to every spawn, set to 500 when ScaleWithCamera.ratio is below 1.
    /// </summary>
    float offset = 0;

    public NormalSpawner()
    {
        spawnContainer = GameHelper.instance.levelContainer;

        GameMaster.caller.Listen("nextDoor", onNextDoor);
        basicZ = MainChar.instance.transform.position.z;


        if (SaveObject.Get<Progress>().hasLaunched)
        {
            GameMaster.allPlaysPuppet.SetUpdate(update, "spawnUpdate");
            BeginSpecialSpawns();
        }
        prog = SaveObject.Get<Progress>();
        time = SaveObject.Get<Times>();
        na = (bool)SaveObject.Get<KongStats>().na;
        if (ScaleWithCamera.ratio < 1) offset = 500;
    }

    public void Begin2()
    {
        GameMaster.allPlaysPuppet.SetUpdate(update, "spawnUpdate");
        BeginSpecialSpawns();
    }

    public void BeginSpecialSpawns()
    {
        // specials must be set before update runs, since updateSpecials and both RetardSpecials
        // methods index it directly.
        specials = GameHelper.instance.currentLevel.specialSpawns;
    }

    void onNextDoor()
    {
        GameMaster.allPlaysPuppet.SetUpdate(null, "spawnUpdate");
    }

    void update()
    {
        updateSpecials();
        updateCrowd();
        updateadGummy();
        updateCandyWrappedGummy();

        // The loop catches up when spawnDistance passes several gaps in one frame.
        while (GameHelper.instance.spawnDistance >= nextSpawn)
        {
            int extraToSpawn = 1;
            int added = 0;
            // With clusterRate .67 the cluster chance is about .84, and the integer Random.Range
            // excludes its max, so a cluster holds 2 to 4 enemies.
            if (Random.value < clusterRate * 1.25f) added = extraToSpawn = Random.Range(clusterSizeMin, clusterSizeMax) + 1;

            bool hadANonGround = false;
            while (extraToSpawn-- > 0)
            {
                GameObject go = Puppet.instantiate("enemies/01_base/" + getEnemyType(), curStack);

                Spawn(go);
                // The first non-ground enemy in a group adds one more enemy, once per group, and
                // counts toward added.
                if (!hadANonGround && !go.GetComponent<BasicEnemy>().isGroundEnemy)
                {
                    extraToSpawn++;
                    added++;
                    hadANonGround = true;
                }
                nextSpawn += Random.Range(clusterProximityMin, clusterProximityMax);
            }

            // added widens the gap after a cluster, and speed above 200 stretches it further; at
            // generalSpeed 300 that adds 200 to 500.
            float rate = Random.Range(minSpawn * 1.1f, maxSpawn * 1.33f) + added * Random.Range(clusterProximityMin, clusterProximityMax);
            nextSpawn += rate;
            nextSpawn += Mathf.Max(0, (GameHelper.instance.generalSpeed - 200) * Random.Range(2f, 5f));
        }
    }

    void updateadGummy()
    {
        if (!prog.adGummy || MainChar.instance.isDead || GameMaster.playerStats.hadGummyAd || (!na && !Kong.rewardedAdsAvailable)) return;
        if (EnemyPinata.inst) return;

        time.adTime -= Time.deltaTime;

        if (time.adTime <= 0)
        {
            GameObject go = Puppet.instantiate("enemies/AdGummy");
            // The height range starts 500 below the player, but no lower than -350, and ends 200
            // above, clamped to -350..3000; at y 1000 that is 500 to 1200.
            Spawn(go, new Vector2(Mathf.Max(MainChar.instance.y - 500, -350), Mathf.Clamp(MainChar.instance.y + 200, -350, 3000)));
            GameHelper.MissedAdGummySpawnTime();
        }
    }
    void updateCandyWrappedGummy()
    {
        if (!prog.activeMods.Contains("timeCandyShardGummy") || MainChar.instance.isDead) return;
        if (EnemyCandyWrapped.inst) return;

        time.cwTime -= Time.deltaTime;

        if (time.cwTime <= 0)
        {
            GameObject go = Puppet.instantiate("enemies/CandyWrappedGummy");
            Spawn(go, new Vector2(Mathf.Max(MainChar.instance.y - 500, -350), Mathf.Clamp(MainChar.instance.y + 200, -350, 3000)));
            GameHelper.MissedCandyWrappedGummySpawnTime();
        }
    }

    float percentZone
    {
        get
        {
            // Fraction of the way from the last door to the next; with doors at 10000 and 20000
            // and distance 15000 it is 0.5.
            return (GameHelper.instance.distance - GameHelper.instance.monitor.thisDoorDist) / (GameHelper.instance.monitor.nextDoorDist - GameHelper.instance.monitor.thisDoorDist);
        }
    }

    private void updateSpecials()
    {
        int i = specials.Length;

        while (i-- > 0) specials[i].updateSpawn();
    }

    public void Spawn(GameObject go)
    {
        // Passing nextSpawn shifts x by spawnDistance minus nextSpawn: spawnDistance 5000 and
        // nextSpawn 4900 put the enemy at 2100 plus offset.
        Spawn(go, Vector2.zero, nextSpawn);
    }

    public void Spawn(GameObject go, Vector2 spawn, float nextSpawn = 0)
    {
        float distanceFromStart = 2000f;
        // A nextSpawn of exactly 0 means no shift, leaving x at 2000 plus offset.
        if (nextSpawn != 0) distanceFromStart += (GameHelper.instance.spawnDistance - nextSpawn);

        BasicEnemy basic = go.GetComponent<BasicEnemy>();
        float jitter = Random.Range(-.5f, 5.5f);

        // Enemies with priority above 0 get a jitter 3 lower, which lowers their z and ground y.
        if (basic && basic.priority > 0) jitter -= 3;

        Vector3 position = new Vector3(distanceFromStart + offset, 0, jitter * .3f + basicZ);

        go.transform.position = position;
        position = go.transform.localPosition;

        float roll;
        float bandHeight;
        if (basic && basic.isGroundEnemy)
        {
            position.y = -610 + jitter * 2;
        }
        else
        {
            if (spawn == Vector2.zero)
            {
                // The roll is compared against the cumulative percentAirHeights set in beginSpawn.
                roll = Random.value * highAirPercent;
                // The bands split the sky below skyPosY minus 150 into thirds; at skyPosY 4312
                // bandHeight is about 1373, giving heights of 250 to 1623, 1123 to 2997 and 2497
                // to 4120, with neighbouring bands overlapping.
                bandHeight = (MainChar.instance.skyPosY - 150) * .33f;
                if (roll < lowAirPercent)
                {
                    position.y = Random.value * bandHeight + 250;
                }
                else if (roll < midAirPercent)
                {
                    position.y = bandHeight - 250 + Random.value * (bandHeight + 500);
                }
                else
                {
                    position.y = bandHeight * 2 - 250 + Random.value * (bandHeight + 250);
                }
            }
            else
            {
                position.y = Random.Range(spawn.x, spawn.y);
            }
        }

        go.transform.localPosition = position;
        if (basic)
        {
            basic.init2(percentOne);
            return;
        }
        // A prefab without a BasicEnemy on its root is a group: each child is initialised and
        // given one shared speed near 90% of easedSpeed.
        BasicEnemy[] basics = go.GetComponentsInChildren<BasicEnemy>();
        int i = basics.Length;
        float groupSpeed = GameHelper.instance.easedSpeed * .9f + Random.Range(-13f, 3f);
        while (i-- > 0)
        {
            basics[i].init2(percentOne);
            basics[i].resetSpeed(groupSpeed);
        }
    }

    private void updateCrowd()
    {
        // Measures progress over 15000 distance since the pack began, clamped to 0..1.
        percentOne = Mathf.Clamp01((GameHelper.instance.spawnDistance - thisSpawnDistance) / 15000f);

        float local = percentOne;

        // Remaps progress to 0.5..1: values up to 0.5 become 0.5, and above that 0.8 becomes 0.9.
        if (local > .5f) local = .5f + local * .5f;
        else local = .5f;

        percentOne = local;

        minSpawn = Mathf.Lerp(minSpawnStart, minSpawnFinish, local);
        maxSpawn = Mathf.Lerp(maxSpawnStart, maxSpawnFinish, local);
        airPercent = Mathf.Lerp(0, airPercentMax, percentOne);
        // Cluster spacing follows minSpawn, from 2% to 20% of it.
        clusterProximityMin = minSpawn * 0.02f;
        clusterProximityMax = minSpawn * 0.2f;
    }

    string getEnemyType()
    {
        // The flying chance scales with the square of percentOne: airPercent 0.2 gives 0.2 at
        // percentOne 1 and 0.05 at 0.5.
        if (Random.value < airPercent * percentOne * percentOne)
        {
            // curStack names the pool the caller instantiates from, so it must match the returned
            // name.
            curStack = myFlyingStack;
            return "flyingBasic1";
        }

        // Negative steps use a fixed police chance of 0.05 plus 0.05 per copControlSpawnRate;
        // otherwise the chance moves from policePercent to policePercentEnd across the zone, and
        // Mathf.Lerp clamps percentZone to 0..1.
        if (GameHelper.instance.currentStep < 0)
        {
            if (Random.value < 0.05f + 0.05f * CharacterStats.copControlSpawnRate)
            {
                curStack = policeStack;
                return "police";
            }
        }
        else if (Random.value < Mathf.Lerp(policePercent, policePercentEnd, percentZone) * percentOne * percentOne)
        {
            curStack = policeStack;
            return "police";
        }

        curStack = myStack;
        return "basic1";
    }

    internal void beginSpawn(SpawnInfoVO infos, float distance)
    {
        thisSpawnDistance = distance;

        if (SaveObject.Get<Progress>().hasLaunched)
            GameMaster.allPlaysPuppet.SetUpdate(update, "spawnUpdate");

        // Each pack restarts at rates of 80 and 600, and updateCrowd eases them toward the pack's
        // finish rates.
        minSpawn = minSpawnStart = 80;
        maxSpawn = maxSpawnStart = 600;

        airPercent = 0;
        minSpawnFinish = infos.minSpawnRate;
        maxSpawnFinish = infos.maxSpawnRate;
        // These starting proximities hold only until the next updateCrowd overwrites them.
        clusterProximityMin = minSpawn * 0.04f;
        clusterProximityMax = minSpawn * 0.3f;

        // The first pack and any change of pack ease fullSpeedPercent and spawnRatePercent up over
        // 3 or 4 seconds; repeating the same pack leaves them as they are.
        if (currentSpawnPack == 0)
        {

            fullSpeedPercent = .3f;
            spawnRatePercent = .5f;

            GameMaster.allPlaysPuppet.Tween("doSpawn",
                DOTween.To(() => { return fullSpeedPercent; }, x => fullSpeedPercent = x, infos.percentSpeed, 3),
                DOTween.To(() => { return spawnRatePercent; }, x => spawnRatePercent = x, 1, 3)
            );
        }
        else if (currentSpawnPack != infos.spawnPackage)
        {
            fullSpeedPercent = .5f;
            spawnRatePercent = .5f;
            GameMaster.allPlaysPuppet.Tween("doSpawn",
                    DOTween.To(() => { return fullSpeedPercent; }, x => fullSpeedPercent = x, infos.percentSpeed, 4),
                    DOTween.To(() => { return spawnRatePercent; }, x => spawnRatePercent = x, 1, 4));
        }

        airPercentMax = infos.percentAirGummies;
        policePercent = infos.percentCops;
        policePercentEnd = infos.percentCopsEnd;

        // The first spawn happens as soon as spawnDistance reaches the pack's start distance.
        nextSpawn = distance;
        currentSpawnPack = infos.spawnPackage;
        myStack = Puppet.GetStack("enemies/01_base/basic1");
        myFlyingStack = Puppet.GetStack("enemies/01_base/flyingBasic1");
        policeStack = Puppet.GetStack("enemies/01_base/police");

        // The heights are stored cumulatively so Spawn can compare one roll against them; shares
        // of 0.5, 0.3 and 0.2 become 0.5, 0.8 and 1.0.
        lowAirPercent = infos.percentAirHeights[0];
        midAirPercent = lowAirPercent + infos.percentAirHeights[1];
        highAirPercent = midAirPercent + infos.percentAirHeights[2];
    }

    internal void RetardSpecials()
    {
        // Every special's next spawn moves 5000 further, whether it is active or not.
        int i = specials.Length;
        while ( i-- > 0) specials[i].distForNextSpawn += 5000;
    }

    internal void RetardSpecialsRandom(string type, string path)
    {
        int i = specials.Length;
        int min = 5;
        int max = 3500;

        // The base delay is 5 to 3499; speed boosts scale this to 1 to 699 and bonuses to 0 to
        // 349, since the integer Random.Range excludes its max.
        if(type == "spdBoost")
        {
            min = (int)(min * .2f);
            max = (int)(max * .2f);
        }
        else if (type == "bonus")
        {
            min = (int)(min * .1f);
            max = (int)(max * .1f);
        }
        while (i-- > 0)
        {
            var special = specials[i];
            if (special.currentlyActive)
            {
                special.distForNextSpawn += Random.Range(min, max);
                // An active special on the same path gets a further 80% of max: 2800, 560 or 280.
                if (special.path == path) special.distForNextSpawn += (int)(max * .8f);
            }
        }
    }
}
