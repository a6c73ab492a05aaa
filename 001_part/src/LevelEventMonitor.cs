/*
 * Drives a level's scripted events by distance travelled. start sorts the event list by time and
 * hooks update into the play loop. Each update fires every event whose time falls inside a
 * look-ahead window beyond GameHelper.instance.distance, and execute turns doors, step changes and
 * distance rewards into spawned prefabs placed by how far ahead the event lies. A door event holds
 * the queue while Door.inst exists, and the nextDoor0 and midDoor signals switch the update off
 * and back on around each door. In rifts a second, unbounded series of doors is placed whose
 * spacing grows with numDoors, and ChangeRift replaces the list with one distant door.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelEvent
{
    public const string CHANGE_STEP = "changeStep";
    public const string CHANGE_FILLER_SPAWN = "changeFillerSpawn";
    public const string SPAWN_SPECIAL = "spawnSpecial";
    public const string MESSAGE = "message";

    public string type;
    public int time;
    public int id;
    public float strength;

    public LevelEvent(int time, string type = "door", int id = -1, float strength = 0f)
    {
        this.type = type;
        this.time = time;
        this.id = id;
        this.strength = strength;
    }
}

public class LevelEventMonitor
{
    List<LevelEvent> events;
    GameHelper helper;
    public static int numDoors;
    private static int nextInfDoor = 200000;
    public int ending = 1;
    public float thisDoorDist;
    public float nextDoorDist;

    public BGPane CloudSkyPosition;

    public void start(List<LevelEvent> list)
    {
        // ending is read before the special events are appended, so changeStep ends the level on
        // the count of the level's own events only.
        ending = list.Count;
        thisDoorDist = 0;
        numDoors = 0;
        nextInfDoor = 200000;

        if (SaveObject.Get<Progress>().hasLaunched)
        {
            list.AddRange(Level1.specialLevelEvents);
        }

        if (list != null)
        {
            // Sorting by ascending time lets checkEvents look only at the head of the list.
            list.Sort(compare);
            this.events = list;
            // With thisDoorDist at 0, nextDoorDist starts at the first door's time, and the pair
            // bounds the zone fraction that NormalSpawner reads.
            nextDoorDist = findNextDoor().time;
        }

        helper = GameHelper.instance;
        CloudSkyPosition = GameObject.Find("LevelMover/SkyCloudsCottonCandy").transform.GetComponent<BGPane>();

        PuppetMaster.SetUpdate(update, "levelUpdate", GameState.Play, 0);
        GameMaster.caller.Listen("nextDoor0", onNextDoor);
        GameMaster.caller.Listen("midDoor", onDoorBroken);
        GameMaster.caller.Listen("exitFloorSimple", changeZone);
        GameMaster.caller.Listen("exitFloorCutscene", changeZone2);
    }

    private LevelEvent findNextDoor()
    {
        int i = -1;
        while (++i < events.Count)
        {
            if (events[i].type == "door") return events[i];
        }
        return null;
    }

    /// <summary>
    /// A broken door resumes event checks and pushes every special spawner 5000 further out.
    /// </summary>
    void onDoorBroken()
    {
        PuppetMaster.SetUpdate(update, "levelUpdate", GameState.Play, 0);
        GameHelper.instance.spawnerBasic.RetardSpecials();
    }

    void onNextDoor()
    {
        // Passing null clears the levelUpdate slot, pausing all event checks until midDoor or
        // ChangeRift registers update again.
        PuppetMaster.SetUpdate(null, "levelUpdate", GameState.Play, 0);
    }

    void update()
    {
        checkEvents(GameHelper.instance.distance);
        // A rift's floor places its infinite doors.
        if (helper.riftLevel > 0)
            checkEventInfinite(GameHelper.instance.distance);
    }

    /// <summary>
    /// Orders events by ascending time; for example, times 3000 and 1200 give 1800, which puts the
    /// 1200 event first.
    /// </summary>
    int compare(LevelEvent x, LevelEvent y)
    {
        return x.time - y.time;
    }

    internal void checkEvents(float currentDist)
    {
        if (events != null && events.Count > 0)
        {
            LevelEvent evnt = events[0];
            float spawnDist = currentDist;
            // events need to be spawned a little before they appear!
            spawnDist += 3000 + helper.generalSpeed * 30;

            // At distance 10000 and generalSpeed 100 the window reaches 16000, so an event at
            // 15000 fires now and its prefab appears 5000 ahead.
            if (evnt.time <= spawnDist)
            {
                if (evnt.type == "door")
                {
                    // While a door is still live, the door event stays at the head, and because
                    // only the head is checked, every later event waits behind it.
                    if (Door.inst == null)
                    {
                        execute(evnt, currentDist);
                        // Read before removal, this is the time of the door just spawned, which is
                        // where the new zone starts.
                        thisDoorDist = events[0].time;
                        events.RemoveAt(0);
                        // Recursing drains every event that is due in the same frame, one per
                        // call.
                        checkEvents(currentDist);
                        // nextDoorDist becomes the time of the next door still listed, or of
                        // whatever event is now first when no door is left.
                        if (events.Count > 0) nextDoorDist = (findNextDoor() ?? events[0]).time;
                    }
                }
                else
                {
                    execute(evnt, currentDist);
                    events.RemoveAt(0);
                    checkEvents(currentDist);
                }
            }
        }
    }

    void checkEventInfinite(float currentDist)
    {
        // Infinite doors use a much shorter look-ahead of only 1.2 times generalSpeed.
        float spawnDist = currentDist + helper.generalSpeed * 1.2f;

        if (nextInfDoor <= spawnDist)
        {
            execute(new LevelEvent(nextInfDoor), currentDist);
            nextInfDoor = setNextInfDoor(nextInfDoor, numDoors);
        }
    }

    public void changeStep(int step = -1, float distance = 0)
    {
        GameHelper.instance.currentStep++;
        // currentStep advances before this check, so with ending 4 the fourth step change marks
        // the ending and skips starting a new spawn pack.
        if (GameHelper.instance.currentStep == ending)
        {
            GameHelper.instance.isEnding = true;
            MainChar.instance.regularZoom = 1;
            return;
        }

        helper.BeginSpawn(GameHelper.instance.currentStep, distance + 100);
        // The gap since the previous spawnDistance is broadcast before spawnDistance is reset, so
        // these two lines must stay in this order.
        GameMaster.caller.Call<float>("continueSpawn", GameHelper.instance.distance - GameHelper.instance.spawnDistance);
        GameHelper.instance.spawnDistance = GameHelper.instance.distance;
    }

    void execute(LevelEvent evnt, float currentDist)
    {
        // Step-changing events pass their own time, so BeginSpawn starts 100 past the event's
        // position.
        if (evnt.type == "enterBoss" || evnt.type == "changeStep")
        {
            changeStep(-1, evnt.time);
            return;
        }

        if (evnt.type == "door")
        {
            // A dead player gets no door, but checkEvents still removes the event from the list.
            if (!MainChar.instance.isDead)
                spawnDoor(evnt, currentDist, false);
        }
        else
        {
            spawnBonus(evnt, currentDist);
        }
    }

    private void spawnBonus(LevelEvent evnt, float currentDist)
    {
        GameObject reward = Puppet.instantiate("DistanceRewards/" + evnt.type);
        Vector3 position = default(Vector3);

        // x is the event's remaining distance. The world position is set before parenting, which
        // Unity's parent setter preserves, and the local y is then zeroed onto the container's
        // floor.
        float distanceFromStart = evnt.time - currentDist;

        position.x = distanceFromStart;
        position.z = -10;

        reward.transform.position = position;
        reward.transform.parent = helper.levelContainer;
        position = reward.transform.localPosition;
        position.y = 0;
        reward.transform.localPosition = position;
        LevelEventItem item = reward.GetComponent<LevelEventItem>();
        item.id = evnt.id;
        item.strength = evnt.strength;
    }

    private void spawnDoor(LevelEvent evnt, float currentDist, bool isConcrete)
    {
        GameObject newDoor;
        // Door prefabs follow the step and cap at Door6, so step 0 loads Door1 and step 7 loads
        // Door6; every call here passes isConcrete as false.
        if (isConcrete) newDoor = Puppet.instantiate("cageMetal");
        else newDoor = Puppet.instantiate("Doors/Door" + Mathf.Min(GameHelper.instance.currentStep + 1, 6));

        Vector3 position = default(Vector3);

        float distanceFromStart = evnt.time - currentDist;

        position.x = distanceFromStart;
        position.z = -10;

        newDoor.transform.position = position;
        newDoor.transform.parent = helper.levelContainer;
        position = newDoor.transform.localPosition;
        position.y = 0;
        newDoor.transform.localPosition = position;
        Door door = newDoor.GetComponent<Door>();
        door.forceToHave = FieldStats.doorStrength;
        door.money = FieldStats.doorMoney;
    }

    private void spawnRocket()
    {

    }

    public void changeZone()
    {
    }

    void changeZone2()
    {
    }

    private static int setNextInfDoor(int nextInfDoor, int numDoors)
    {
        // Spacing grows by 5000 per door: from 200000 with numDoors 0 the next door is at 215000.
        return nextInfDoor += (15000 + 5000 * numDoors);
    }

    /// <summary>
    /// Lists infinite-door positions from the current nextInfDoor, counting doors from 0, up to p
    /// plus the first door beyond it; nextInfDoor 200000 and p 230000 give 200000, 215000 and
    /// 235000.
    /// </summary>
    internal static float[] simulateDoorsUpTo(int p)
    {
        List<float> doors = new List<float>();
        int door = nextInfDoor;
        int doorCount = 0;
        while (door <= p)
        {
            doors.Add(door);
            door = setNextInfDoor(door, doorCount++);
        }
        doors.Add(door);
        return doors.ToArray();
    }

    internal void ChangeRift(int riftLevel)
    {
        var lvl = GameHelper.instance.currentLevel;
        // Rift level 1 puts the single door at 1000000, and each higher level adds
        // riftLevelMultiplier times 30000.
        var list = new List<LevelEvent>(new LevelEvent[] { new LevelEvent(1000000 + (riftLevel - 1) * GameHelper.riftLevelMultiplier * 30000) });
        events = list;
        // The same list object is shared with the current level, so removals in checkEvents show
        // there too.
        lvl.events = list;
        // totalDistance runs 12000 past the rift door.
        FPI.inst.totalDistance = events[0].time + 12000;
        MissionMaster2.Call("setRiftDistance");
        MainChar.instance.skyPosY = 4312;
        CloudSkyPosition.initialY = MainChar.instance.skyPosY - 200;
        Cameraman.inst.maxY = MainChar.instance.skyPosY - 1200;
        // Re-registering update resumes checks even if a door had switched them off.
        PuppetMaster.SetUpdate(update, "levelUpdate", GameState.Play, 0);
    }

    internal void TurnOff()
    {
        // An empty list makes checkEvents a no-op, while update still places infinite doors
        // whenever riftLevel is above 0.
        events = new List<LevelEvent>();    
    }
}
