/*
 * Runs a timed underground drilling special. The character is hidden and towed by a spawned worm,
 * and it dives below y -575. There the player steers it downward by holding or tapping the mouse
 * while moles stream in from x 3000. OnStart sets up the state, places the first row of moles,
 * starts the self-rescheduling spawn chain and arms a finish timer with a delay of 400. OnUpdate
 * applies underground buoyancy or surface pull each step. Finish only cancels timers and raises
 * the finishing flag; OnUpdate then pushes the character up until it passes -450 and calls
 * QuitSpecial. Success and receiveMole feed the diamond count and the succeeded flag that OnFinish
 * reads.
 */
using UnityEngine;


public class MainCharStateDrill : MainCharState
{
    public bool firstTimeUnderground;
    bool startMoleSpawning;
    bool finishing;
    bool succeeded;
    float previousMoleYPos;
    /// <summary>
    /// Counts down from maxMolesToSpawn through zero into negative values. SpawnTHAMOLES picks its
    /// pacing from this value, so it is never clamped at zero.
    /// </summary>
    int numMolesToSpawn;
    int maxMolesToSpawn;
    bool direction;
    float minMoleY;
    float maxMoleY;
    bool burst;
    Worm worm;
    int numDiamonds;
    int numMoles;
    AudioObject aud;
    bool alreadyIncrementDoorCrashMission;

    public override void OnStart()
    {
        MissionMaster2.Call("startSpecial");
        MissionMaster2.Call("inWormageddon");
        AudioController.Play("PPG_SFX_BroSharks_Entering_Powerup");

        if (GameHelper.instance.riftLevel > 0)
            pup.Listen("doorSpawned", OnDoorSpawned);
        alreadyIncrementDoorCrashMission = false;

        // Drilling happens 100 behind the starting depth, and OnFinish restores initZ.
        myChar.z = myChar.initZ - 100;

        numMoles = 0;
        previousMoleYPos = 0;
        numMolesToSpawn = maxMolesToSpawn = 27;
        canControl = false;
        myChar.wasUnderground = false;
        myChar.immune = true;
        myChar.inNormalState = false;
        firstTimeUnderground = startMoleSpawning = direction = false;

        // minMoleY is the upper, less negative bound and maxMoleY is the lower one.
        // FindNewSpawnY's range checks rely on this ordering.
        minMoleY = -880;
        maxMoleY = -1300;

        myChar.canGoUnder = true;

        if (Random.value < 0.5f)
            direction = true;

        // A missed golden mole ends the drill early through Finish.
        GameMaster.caller.Listen("GoldenMoleMissed", Finish);
        numDiamonds = 0;

        pup.SetUpdate(OnUpdate, "currentUpdate", priority: 1);

        FillUndergroundWithMoles();
        SpawnTHAMOLES();

        // Mouse input stays off for a delay of 10 before RegisterControls installs the drill
        // bindings. If Finish runs first, it cancels the pending registration.
        pup.UnRegisterControl("click");
        pup.WaitToDo(RegisterControls, 10, "registerControls");
        myChar.stopVerticalFor();
        myChar.receiveHorizontalBoost(GummyStats.drillHorizontal * 0.2f, 0.33f, true);
        myChar.vY = Mathf.Max(myChar.vY, 55);

        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/DrillPart", 0, 0, 0, -30);
        WormAppears();

        if (!SaveObject.Get<Progress>().isDrillUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstCactusHit))
        {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstCactusHit);
            pup.WaitToDo(() =>
            {
                UI.GetPage("pop_tutoWorm", true).Show(false);
            }, 15);
            pup.WaitToDo(() =>
            {
                myChar.GetStar("FirstCactusHit");
            }, 20);
        }
        myChar.GetComponent<Renderer>().enabled = false;
        GameHelper.instance.groundCam.SetActive(true);
        // Cancels a ground-camera shutdown still pending from an earlier OnFinish, so re-entering
        // within that delay of 15 keeps groundCam on.
        pup.CancelWaitToDo("removeGround");
        // Hard time limit on the drill. Finish cancels it by name when the drill ends another way.
        pup.WaitToDo(Finish, 400, "finishWorm");
        myChar.ZoomTo(1.01f, 0.55f);
    }

    private void OnDoorSpawned()
    {
        OnDoor();
    }

    void RegisterControls()
    {
        pup.RegisterControl(InputPhase.Button, ControllerButton.MOUSE, GoDown, "click", 30, 15);
        pup.RegisterControl(InputPhase.ButtonDown, ControllerButton.MOUSE, ClickDown, "clickDown", 30, 15);
    }

    private void WormAppears()
    {
        worm = Puppet.instantiate("MainCharEffects/worm", myChar.transform.position).GetComponent<Worm>();
        worm.toFollow = myChar.transform;
        if (myChar.isBeast)
        {
            worm.transform.Find("wormHandle1/bliss_hand").gameObject.SetActive(true);
            worm.transform.Find("wormHandle1/arm").gameObject.SetActive(false);

            worm.transform.Find("wormHandle1/bliss_hair").gameObject.SetActive(true);
            worm.transform.Find("wormHandle1/bliss_arm").gameObject.SetActive(true);
        }
        else
        {
            worm.transform.Find("wormHandle1/bliss_hand").gameObject.SetActive(false);
            worm.transform.Find("wormHandle1/arm").gameObject.SetActive(true);

            worm.transform.Find("wormHandle1/bliss_hair").gameObject.SetActive(false);
            worm.transform.Find("wormHandle1/bliss_arm").gameObject.SetActive(false);
        }
    }

    void Finish()
    {
        // Stops all named timers, the burst and door listening, then sets finishing. The actual
        // exit happens in OnUpdate once the character rises above -450. Since this only cancels
        // and sets flags, OnFinish and Success can call it again.
        pup.CancelWaitToDo("finishWorm");
        pup.CancelUpdate("GoingDownBurst");
        pup.CancelWaitToDo("UnBurst");
        pup.CancelWaitToDo("finishPower");
        pup.CancelWaitToDo("registerControls");
        pup.CancelListen("doorSpawned", OnDoorSpawned);
        finishing = true;
        canControl = false;
        pup.UnRegisterControl("clickDown");
    }

    public override void OnDoor()
    {
        if (GameHelper.instance.riftLevel > 0 
            || GameHelper.instance.currentStep > 4)
        {
            // If the character is still deep, an upward speed of 25 starts the finishing climb at
            // once.
            if (myChar.y < -450)
                myChar.vY = 25;

            Finish();
        }
    }

    void GoDown()
    {
        // Held button: each step pulls down by 3.6 scaled by timeScale. It works only underground
        // and not during a burst, which applies its own pull.
        if (canControl && myChar.y < -575 && !burst)
        {
            myChar.vY -= 3.6f * myChar.time.timeScale;
        }
    }

    void GoDownBurst()
    {
        if (canControl && myChar.y < -575)
        {
            myChar.vY -= 3.6f * myChar.time.timeScale;
        }
    }

    void ClickDown()
    {
        // A press starts a burst only when the character is not already sinking faster than 2. For
        // a delay of 8, GoDownBurst supplies the pull instead of GoDown.
        if (canControl && myChar.y < -575 && myChar.vY > -2)
        {
            burst = true;
            pup.SetLimitedUpdate(GoDownBurst, "GoingDownBurst", 8, phase: UpdatePhase.Update);
            pup.WaitToDo(() => { burst = false; }, 8, "UnBurst");
        }
    }

    public override void receiveVerticalBoost(float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
    {
        // Unforced vertical boosts are dropped while drilling.
        if (forceBoost)
            base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
    }

    public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
    {
        // Horizontal boosts of 5 or less are dropped unless forced.
        if ((horizontalBoost > 5) || forceBoost)
            base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
    }

    public override void OnLandOnGummy(BasicEnemy enem)
    {
    }

    void UndergroundUpdate()
    {
        // Buoyancy of 3.2 per step, scaled by timeScale. Below -1600 the character is pinned at
        // -1599 with a small upward speed.
        myChar.vY += 3.2f * myChar.time.timeScale;
        if (myChar.y < -1600)
        {
            myChar.vY = 1;
            myChar.y = -1599;
        }
        // At timeScale 1, vY is multiplied by 0.9; at timeScale 0, it is multiplied by 1. Lerp
        // clamps its factor, so a faster time still uses 0.9.
        myChar.vY *= Mathf.Lerp(1, 0.9f, myChar.time.timeScale);
    }

    public override void OnUpdate()
    {
        if (myChar.y < -575)
        {
            // Runs once per entry below -575, tracked through wasUnderground.
            if (!myChar.wasUnderground)
            {
                if (aud == null)
                {
                    aud = AudioController.Play("BB3_SFX_Worm_Ground_Eating");
                }
                else
                {
                    aud.Play();
                }
                MissionMaster2.Call("belowGround");

                // On entry the dive is forced to at least 65 downward.
                myChar.vY = Mathf.Min(-65, myChar.vY);

                myChar.wasUnderground = true;

                GameHelper.instance.shaker.Shock(0.75f, new Vector2(30, 30), 9, 0.1f);

                // Only the first entry enables control and softens the dive to 75%, so -65 becomes
                // -48.75.
                if (!firstTimeUnderground)
                {
                    firstTimeUnderground = true;
                    canControl = true;
                    myChar.vY *= 0.75f;
                    priority = 4;
                }
            }

            UndergroundUpdate();
        }
        else if (myChar.wasUnderground)
        {
            if (aud != null)
            {
                aud.Pause();
            }
            myChar.vY = Mathf.Max(35, myChar.vY);
            myChar.wasUnderground = false;
            if (myChar.inDoorMode)
            {
                if(MainChar.instance.inRift)
                {
                    MissionMaster2.Call("doorReached");
                }
                alreadyIncrementDoorCrashMission = true;

                myChar.vY = Mathf.Max(35, myChar.vY);
                pup.WaitToDo(Finish, 4);
            }
        }

        base.OnUpdate();

        // Above ground there is an extra pull of 2.5 when falling or 1 when rising. At exactly
        // -575 neither applies.
        if (myChar.y > -575)
        {
            if (myChar.vY < 0)
                myChar.vY -= 2.5f;
            else
                myChar.vY--;
        }

        // Finishing climb: vY rises by 10 per step, capped at 70, until the character is above
        // -450. Then a horizontal boost is restored and the special is quit.
        if (finishing)
        {
            if (myChar.y > -450)
            {
                myChar.receiveHorizontalBoost(GummyStats.drillHorizontal * 0.2f, 0.33f, true);
                myChar.QuitSpecial();
            }
            else
            {
                myChar.vY += 10 * myChar.time.timeScale;
                myChar.vY = Mathf.Min(myChar.vY, 70);
            }
        }
    }

    private void FillUndergroundWithMoles()
    {
        // Places the opening row of moles 400 to 699 apart in x. The test runs before each step,
        // so the last mole can land past 3000; the count ranges from 5 with steps of 699 to 8 with
        // steps of 400.
        float moleX = 0;
        while (moleX <= 3000)
        {
            moleX += Random.Range(400, 700);

            // A zero previous Y means no mole has been placed yet this run, and OnStart resets it
            // to zero.
            if (previousMoleYPos == 0)
                previousMoleYPos = Random.Range(minMoleY, maxMoleY);
            else
                previousMoleYPos = FindNewSpawnY();

            Puppet.instantiate("enemies/DrillMole", new Vector3(moleX, previousMoleYPos, myChar.transform.position.z + 0.1f)).GetComponent<Mole>();
        }
    }

    private void SpawnTHAMOLES()
    {
        // Self-rescheduling chain under the name SpawnNextMole. From 27, acceleration grows from 0
        // to 3 as the count falls: at 27 the delay is 7 or 8, and at 1 it is 4 or 5. At zero a
        // golden mole spawns, and the next call comes after 2. Then come eleven moles 2 to 4
        // apart, one gap of 25, and a stream 6 to 9 apart until OnFinish cancels it.
        previousMoleYPos = FindNewSpawnY();
        if (numMolesToSpawn > 0)
        {
            int acceleration = (int)((1 - (float)numMolesToSpawn / maxMolesToSpawn) * 4);
            SpawnMole();
            pup.WaitToDo(SpawnTHAMOLES, Random.Range(7 - acceleration, 9 - acceleration), "SpawnNextMole");
        }
        else if (numMolesToSpawn == 0)
        {
            SpawnGoldenMole();
            pup.WaitToDo(SpawnTHAMOLES, 2, "SpawnNextMole");
        }
        else if (numMolesToSpawn > -12)
        {
            SpawnMole();
            pup.WaitToDo(SpawnTHAMOLES, Random.Range(2, 5), "SpawnNextMole");
        }
        else if (numMolesToSpawn == -12)
        {
            SpawnMole();
            pup.WaitToDo(SpawnTHAMOLES, 25, "SpawnNextMole");
        }
        else
        {
            SpawnMole();
            pup.WaitToDo(SpawnTHAMOLES, Random.Range(6, 10), "SpawnNextMole");
        }

        // Decremented after the branch, so each call chooses its case by the count before its own
        // spawn.
        numMolesToSpawn--;
    }

    private void SpawnMole()
    {
        // Each regular mole sits 0.01 further in z than the last, so no two share a depth.
        Puppet.instantiate("enemies/DrillMole", new Vector3(3000, previousMoleYPos, myChar.transform.position.z + 0.1f + ((numMoles++) * 0.01f))).GetComponent<Mole>();
    }

    private void SpawnGoldenMole()
    {
        // The golden mole skips FindNewSpawnY and may take any height in range.
        Puppet.instantiate("enemies/DrillGoldenMole", new Vector3(3000, Random.Range(minMoleY, maxMoleY), myChar.transform.position.z + 0.05f)).GetComponent<Mole>().isGolden = true;
    }

    public override void OnFinish()
    {
        Finish();
        MissionMaster2.Call("specialFinished");
        MissionMaster2.Call("outWormageddon");
        GameMaster.caller.CancelListen("GoldenMoleMissed", Finish);
        pup.CancelWaitToDo("finishPower");
        pup.CancelWaitToDo("SpawnNextMole");
        pup.SetUpdate(null, "moleSpawn");
        myChar.canGoUnder = false;

        myChar.transform.rotation = new Quaternion();

        MainChar.instance.ResetCenterBurrito(0.3f);

        base.OnFinish();
        // A success withholds control for 10, while any other ending returns control at once. The
        // flag is then cleared for the next run.
        if (succeeded)
            StopControlFor(10);
        else
            canControl = true;
        succeeded = false;
        worm.Explode();
        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/DrillWormNoBoardPart");
        EnemyVictim victim = Puppet.instantiate("enemies/02_particles/drillPartGummySuccess", myChar.transform.position).GetComponent<EnemyVictim>();
        victim.Start2(false);
        victim.vY = MainChar.instance.vY + 4;

        myChar.GetComponent<Renderer>().enabled = true;

        myChar.z = myChar.initZ;

        // groundCam stays on for a delay of 15. OnStart cancels this by name if the drill restarts
        // first.
        pup.WaitToDo(() =>
        {
            GameHelper.instance.groundCam.SetActive(false);
        }, 15, "removeGround");

        if (aud != null)
        {
            // The loop is paused now and again after 2, then the reference is dropped.
            aud.Pause();
            pup.WaitToDo(aud.Pause, 2);
            aud = null;
        }

        // Immunity lasts for a delay of 5 after leaving.
        myChar.immune = true;

        pup.WaitToDo(() =>
        {
            myChar.immune = false;
        }, 5);
    }

    void SpawnBigDiamond()
    {
        WormDiamond diamond = Puppet.instantiate("MainCharEffects/WormDiamondLikeCashbag", myChar.transform.position + new Vector3(25, 0, 0)).GetComponent<WormDiamond>();
        // The diamond carries the count gathered through receiveMole.
        diamond.numDiamonds = numDiamonds;
        diamond.posToGo = new Vector2();
        diamond.Go();
    }

    void FinishUpdateRaise()
    {
        if (myChar.vY < 20)
            myChar.vY = 20;
    }

    private float FindNewSpawnY()
    {
        // Draws a height and, if it lies within 55 of the previous one, moves it to exactly 55
        // away on whichever side stays in range. Example: previous -900 and draw -890; -900+55 =
        // -845 is above -880, so the result is -955.
        float offsetY = 55;

        float newSpawnY = Random.Range(minMoleY, maxMoleY);

        if (newSpawnY <= previousMoleYPos + offsetY && newSpawnY >= previousMoleYPos)
        {
            if (previousMoleYPos + offsetY > minMoleY)
                newSpawnY = previousMoleYPos - offsetY;
            else
                newSpawnY = previousMoleYPos + offsetY;
        }
        else if (newSpawnY <= previousMoleYPos && newSpawnY >= previousMoleYPos - offsetY)
        {
            // Mirror case near the bottom: previous -1280 and draw -1300; -1335 is below -1300, so
            // the result is -1225.
            if (previousMoleYPos - offsetY < maxMoleY)
                newSpawnY = previousMoleYPos + offsetY;
            else
                newSpawnY = previousMoleYPos - offsetY;
        }

        return newSpawnY;
    }

    public override void Success()
    {
        base.Success();
        MissionMaster2.Call("wormageddonSuccess");
        MissionMaster2.Call("diamondBlast");
        // Success hands off to Finish, so the rise and exit follow in OnUpdate. succeeded makes
        // OnFinish withhold control for 10.
        receiveHorizontalBoost(GummyStats.drillHorizontal * 0.06f, 0.75f, true);
        SpawnBigDiamond();
        AudioController.Play("PPG_SFX_BroSharks_Hit_Packrat");
        MainChar.instance.SlowMoInstant(0.9f, 1, 0.1f);
        myChar.UnFocusOnBurrito();
        succeeded = true;
        Finish();
    }

    internal void receiveMole()
    {
        // Each collected mole gives a small forced push and raises the sound pitch by 0.02, so the
        // 5th plays at 0.95 and the 10th at 1.05.
        receiveHorizontalBoost(GummyStats.drillHorizontal * 0.018f, 0.75f, true);
        numDiamonds++;
        AudioObject incrementSound = AudioController.Play("BB3_SFX_Worm_Gummy_Increment_01");
        if (incrementSound != null)
            incrementSound.pitch = 0.85f + numDiamonds * 0.02f;
    }
}
