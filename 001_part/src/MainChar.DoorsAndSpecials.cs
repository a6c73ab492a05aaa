/*
 * Handles the hero's contact with doors, rift ends and special gummies, and runs the per-tick
 * vertical physics for the part of MainChar shown here. Door handling runs in three steps:
 * CanBreakDoor decides whether current speed beats the door's force, SlowDueToBreakDoor takes its
 * toll, and beginThroughDoor or SlamIntoDoor runs the passing or crashing outcome. Gummy hits
 * enter through QueueSpecialEffect, which either defers a group of types to pickSpecial or goes
 * straight to EnterSpecial. EnterSpecial swaps currentState by priority and feeds missions, gold
 * and boosts. QuitSpecial returns to MainCharStateNormal and clears the echo listener that
 * StartListenEchoToBlockSpawning keeps at most one of.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Chronos;

public partial class MainChar : BasicSimpleEntity
{
    /// <summary>
    /// Ends the round after a rift. It drops time to slow motion at once and tweens the clock back
    /// to normal over two seconds, and endOfRound("rift") only fires when that tween completes.
    /// Meanwhile HUDs are hidden, control is cut and inRift is set, so the hero drifts during the
    /// fade.
    /// </summary>
    private void EndRift()
    {
        SpawnNotificationRift();

        CheckIfNewUnlock();

        SlowMoInstant();

        // The clock is fetched lazily here because the tween below needs it.
        if (clock == null)
        {
            clock = GlobalClock.theClock;
        }

        // Cancelling first keeps a single "time" tween, so an earlier one cannot end the round
        // too, nor a slow motion's pending fade back replace this one.
        GameMaster.allPlaysPuppet.CancelTween("time");
        GameMaster.allPlaysPuppet.CancelWaitToDo("time");

        GameMaster.allPlaysPuppet.Tween("time", clock.DOTimeScale(1f, 2f).OnComplete(delegate
        {
            endOfRound("rift");
        }));

        UI.HideGroup("hud");

        UI.HideGroup("distanceBarHud");

        UI.HideGroup("pauseHud");

        GameMaster.canControl = false;

        inRift = true;

        GameHelper.instance.camera.tk2dCam.minZoom = 1f;

        GameMaster.caller.Call("noGravity");

        // Outside cotton candy the hero is frozen vertically and set spinning at vR 0.2, with
        // HurtUpdate taking over "displayUpdate". Inside cotton candy only the spin is zeroed, so
        // that state's own motion is kept.
        if (!inCottonCandy)
        {
            vY = 0f;

            gravity = 0f;

            vR = 0.2f;

            pup.SetUpdate(HurtUpdate, "displayUpdate");
        }
        else
        {
            vR = 0f;
        }

        shadow.disable();

        FindObjectOfType<SpeedLinesGen>().enabled = false;

        UnityParticleExplosion.allColliders.Clear();

        centerBurritoForCake();
    }

    /// <summary>
    /// Grants the time-travel star when a rift ends while progress records Rift2. New-game-plus
    /// runs (ngp &gt; 0) are skipped.
    /// </summary>
    private void CheckIfNewUnlock()
    {
        if (SaveObject.Get<Progress>().ngp > 0)
            return;

        if (SaveObject.Get<Progress>().rift == Rift.Rift2)
        {
            GetStar("TimeTravel", 120);

            GameMaster.playerStats.specialEvents.Add(SpecialEvent.TimeTravelUnlocked);
        }
    }

    /// <summary>
    /// Launch-time counterpart of CheckIfNewUnlock. It fires only on Rift0, outside new-game-plus,
    /// and only while timeDasherLocated is still false.
    /// </summary>
    private void CheckIfNewUnlockStartLaunch()
    {
        if (SaveObject.Get<Progress>().ngp > 0)
            return;

        if (SaveObject.Get<Progress>().rift == Rift.Rift0 && !SaveObject.Get<Progress>().timeDasherLocated)
        {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.TimeDasherLocated);
            // Located once: later launches don't bring the star again.
            SaveObject.Get<Progress>().timeDasherLocated = true;

            GetStar("TimeDasher", 0);
        }
    }

    private void exitDoor2()
    {
        if (!isDead)
        {
            switchAttack();
        }
    }

    /// <summary>
    /// Crash into a door the hero could not break. exit tells whether this is the leaving side of
    /// the door. The chili rescue branch runs before isDead is set below, so it can only be
    /// scheduled on the first slam of a life, and only while bombs remain and no chili save was
    /// used yet.
    /// </summary>
    internal void SlamIntoDoor(bool exit)
    {
        if (dashLine != null)
        {
            dashLine.EndDash();

            dashLine = null;
        }

        if (exit)
        {
            stopVerticalFor(250);
        }

        // In this branch isDeadDefinitive is raised and a "justToBeSure" update keeps the cake
        // manager's fixedUpdate ticking while the hero is down. Twenty ticks later the bomb is
        // used. For an entry slam inDoorMode is cleared and UseChiliBomb(true) runs before
        // UseChiliBomb(false).
        if (!isDead && SaveObject.Get<Progress>().chiliBomb > 0 && !alreadySavedByChili)
        {
            isDeadDefinitive = true;

            PuppetMaster.SetUpdate(delegate
            {
                if (CakePartManager.currentManager != null)
                {
                    CakePartManager.currentManager.fixedUpdate();
                }
            }, "justToBeSure");

            instance.FocusOnBurritoNoSlomo(1f);

            pup.WaitToDo(delegate
            {
                if (!exit)
                {
                    inDoorMode = false;

                    UseChiliBomb(true);
                }

                UseChiliBomb(false);
            }, 20);
        }

        AudioController.Play("BB3_SFX_Crash_Into_Door");

        isDead = true;

        if (isPollo || isBeast)
        {
            Unclick(true);
        }

        if (isPineapple || isBeast)
        {
            HookFinish();
        }

        finishHookUpdates();

        vY = 0f;

        // The collider is turned off so the door and enemies stop registering hits during the
        // crash animation.
        myColl.enabled = false;

        inDoorMode = true;

        attackedSomeone = false;

        GameHelper.instance.shaker.Shock(0.25f, new Vector2(50f, 5f), 18, 0.1f);

        QuitSpecial();

        // An entry slam only holds vertical motion briefly, for 25. An exit slam ends the round
        // with "doorEnd" unless a chili save or doNotDie applies, and then holds vertical motion
        // for 100000, which pins the hero in place.
        if (!exit)
        {
            stopVerticalFor(25);
        }
        else if (!savedByChili && !doNotDie)
        {
            endOfRound("doorEnd");

            slammedInDoor = true;

            stopVerticalFor(100000);
        }

        hurted = false;

        generalSpeed = 0f;

        playAnim("doorHurt");
    }

    /// <summary>
    /// Starts a successful pass through a door. inDoor2 is set first because updateGravity reads it
    /// to nudge vY upward while inside. Underground doors stop after ending any dash, so they get
    /// no sound, no shake, no special exit and no centering.
    /// </summary>
    internal void beginThroughDoor(bool isUnderground)
    {
        if (erikaBounce2)
        {
            GetOffErika(true, vY);
        }

        inDoor2 = true;

        if (dashLine != null)
        {
            dashLine.EndDash();

            dashLine = null;
        }

        if (isUnderground)
        {
            return;
        }

        AudioController.Play("BB3_SFX_Crash_Through_Door_Impact");

        GameHelper.instance.shaker.Shock(0.25f, new Vector2(30f, 5f), 18, 0.1f);

        QuitSpecial();

        if (isPollo || isBeast)
        {
            Unclick(true);

            myTrans.rotation = default(Quaternion);
        }

        if (canStompInDoor)
        {
            MainCharState.canControl = true;
        }

        if (isPineapple || isBeast)
        {
            if (hooking)
            {
                HookFinish();
            }
        }

        centerBurritoForCake();
    }

    /// <summary>
    /// Decides if the hero breaks a door. Drill state, a chili save or cotton candy always break
    /// it. Otherwise speed must reach forceToHave minus strength, but never less than minSpeed.
    /// Example entering: force 80, strength 30 gives max(50, 35) = 50. Exiting at riftLevel 0
    /// scales force to 76, so the threshold becomes max(46, 30) = 46.
    /// </summary>
    internal bool CanBreakDoor(float forceToHave, bool exiting = false)
    {
        if (currentState is MainCharStateDrill || savedByChili || inCottonCandy)
        {
            if (exiting && inCottonCandy) MissionMaster2.Call("doorCottonCrash");
            return true;
        }

        int minSpeed = 35;

        if (exiting)
        {
            minSpeed = 30;

            if (GameHelper.instance.riftLevel == 0)
            {
                forceToHave *= 0.95f;
            }
            else
            {
                forceToHave *= 0.85f;
            }

            // In the ending sequence the exit check ignores force and strength and compares only
            // against the fixed last-door speed.
            if (GameHelper.instance.isEnding)
            {
                return generalSpeed >= FieldStats.speedNeededToGothroughLastDoor;
            }
        }

        // With four doors passed and the last door never reached, the door cannot be broken. The
        // first such meeting records the event and sets reachedLastDoor, so later runs fall
        // through to the normal speed test.
        if (LevelEventMonitor.numDoors == 4 && !SaveObject.Get<Progress>().reachedLastDoor)
        {
            if (!BDLastDoorMojoMechAdded)
            {
                BDLastDoorMojoMechAdded = true;

                GameMaster.playerStats.specialEvents.Add(SpecialEvent.BDLastDoorMojoMech);
                // Met once: the next run's hero can break the last door.
                SaveObject.Get<Progress>().reachedLastDoor = true;
            }

            return false;
        }

        return generalSpeed >= Mathf.Max(forceToHave - strength, minSpeed);
    }

    /// <summary>
    /// Subtracts the speed cost of breaking a door. On entry at riftLevel 0 the loss scales with
    /// the step: force 80, strength 30, step 0 gives 50 * 0.3 = 15. Exiting halves the factor, so
    /// step 1 gives 50 * 0.5 * 0.4 = 10. The loss never drops below 5 on entry or 2.5 on exit, even
    /// when strength exceeds force, and speed never ends under 20.
    /// </summary>
    internal void SlowDueToBreakDoor(float forceToHave, bool exiting = false)
    {
        float speedLoss;

        float factor;

        float stepFactor = 0f;

        if (!exiting)
        {
            factor = 1f;

            if (GameHelper.instance.riftLevel != 0)
            {
                speedLoss = forceToHave - strength;
            }
            else
            {
                speedLoss = (forceToHave - strength) * (0.3f + GameHelper.instance.currentStep / 8);
            }
        }
        else
        {
            factor = 0.5f;

            if (GameHelper.instance.riftLevel == 0)
            {
                stepFactor = 0.11f;
            }

            speedLoss = (forceToHave - strength) * factor * (0.4f + stepFactor * (GameHelper.instance.currentStep - 1));
        }

        // A chili used on entry cuts this one loss to 5 percent, for example 50 down to 2.5, which
        // the floor then lifts to 5. The flag is consumed here.
        if (usedChiliOnDoorEntry)
        {
            speedLoss *= 0.05f;

            usedChiliOnDoorEntry = false;
        }

        generalSpeed -= Mathf.Max(speedLoss, 5f * factor);

        generalSpeed = Mathf.Max(generalSpeed, 20f);
    }

    /// <summary>
    /// Filters animation requests before the base class plays them. The current state can veto
    /// unless playAnyway is set. While hooking in normal state, only "stompGo" and "doorHurt" get
    /// through. The result is true only when the base played the animation and it was not
    /// "stompGo", so "stompGo" always reports false.
    /// </summary>
    public override bool playAnim(string animation, bool playAnyway = false)
    {
        if (currentState != null && !currentState.IsAnimOk(animation) && !playAnyway)
        {
            return false;
        }

        // "attackDoor" becomes the cake spin while rolling; otherwise rotation is reset so the
        // door attack plays upright.
        if (animation == "attackDoor")
        {
            if (rolling)
            {
                animation = "inCakeSpin";
            }
            else
            {
                myTrans.rotation = default(Quaternion);
            }

            hurted = false;
        }

        if ((hooking && animation != "stompGo" && inNormalState) && animation != "doorHurt")
        {
            return false;
        }

        // Leaving the police hurt animation for anything except itself or "copEnd" spawns the
        // leftover police particles.
        if (currentAnim == "hurtPolice" && animation != "hurtPolice" && animation != "copEnd")
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/PolicePartDeadOnlyPlant", 0f, 30f, -10f, 0f, false, 0f);
        }

        if (base.playAnim(animation, playAnyway) && animation != "stompGo")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Routes a gummy hit. Barrel, barrel2, drill, infinite stomp, pogo and police gummies are
    /// collected and resolved by pickSpecial on a zero-delay wait, so hits landing together can be
    /// compared by priority. Every other special goes straight to EnterSpecial, and plain gummies
    /// only pay gold.
    /// </summary>
    internal void QueueSpecialEffect(BasicEnemy enemy)
    {
        if (enemy.specialEffect != SpecialEnemyType.none)
        {
            if (enemy.specialEffect == SpecialEnemyType.barrel || enemy.specialEffect == SpecialEnemyType.barrel2
                || enemy.specialEffect == SpecialEnemyType.drill || enemy.specialEffect == SpecialEnemyType.infiniteStomp
                || enemy.specialEffect == SpecialEnemyType.pogo || enemy.specialEffect == SpecialEnemyType.police)
            {
                specialGummies.Add(enemy);

                pup.WaitToDo(pickSpecial, 0, "pickSpecial");

                return;
            }

            EnterSpecial(enemy);
        }
        else
        {
            receiveGolds(enemy.cashToGive);
        }
    }

    /// <summary>
    /// Picks the collected gummy with the highest priority and enters it, then empties the list.
    /// The scan runs from the end and uses a strict comparison, so on a tie the gummy added last
    /// wins.
    /// </summary>
    private void pickSpecial()
    {
        int index = specialGummies.Count;

        int bestPriority = -1;

        BasicEnemy best = null;

        while (index-- > 0)
        {
            BasicEnemy candidate = specialGummies[index];

            if (candidate.priority > bestPriority)
            {
                bestPriority = candidate.priority;

                best = candidate;
            }
        }

        EnterSpecial(best);

        specialGummies.Clear();
    }

    /// <summary>
    /// Applies a gummy's special effect. Both hasGivenSpecial and alreadyGiven are set on the first
    /// call, so an enemy is only processed once. State-granting types switch currentState only when
    /// the enemy's priority is higher than the current state's and the hero is not too far away.
    /// The new state takes the enemy's priority, so equal or lower gummies cannot replace it. Gold
    /// is paid at the end unless a branch set noGolds.
    /// </summary>
    public void EnterSpecial(BasicEnemy enemy)
    {
        if (enemy.hasGivenSpecial)
        {
            return;
        }

        enemy.hasGivenSpecial = true;

        if (enemy.alreadyGiven)
        {
            return;
        }

        enemy.alreadyGiven = true;

        prepareForSpecial();

        bool noGolds = false;

        // tooFar uses the nearer of the enemy's position and its hook point, measured in 2D. With
        // a collider radius of 20, anything within 220 units (squared 48400) counts as close.
        bool tooFar = Mathf.Min(((Vector2)(enemy.transform.position - transform.position)).sqrMagnitude, ((Vector2)(enemy.hookMeTransform.position - transform.position)).sqrMagnitude) > (200f + col.radius) * (200f + col.radius);

        // Police and mole types do not count as touching a special for missions.
        if (enemy.specialEffect != SpecialEnemyType.police && enemy.specialEffect != SpecialEnemyType.mole && enemy.specialEffect != SpecialEnemyType.goldenMole)
        {
            MissionMaster2.Call("touchAnySpecial");
        }

        if (enemy.specialEffect == SpecialEnemyType.pogo)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                currentState = new MainCharStatePogo();

                // The number passed identifies the flavour for the mix-the-flavours mission.
                // Barrel, barrel2 and chipmunk all share 2, so they count once between them.
                IncrementMixTheFlavour(1);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.morbucks)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                currentState = new MainCharStateMorbucks();

                IncrementMixTheFlavour(1);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.barrel2)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateChipmunk2();

                IncrementMixTheFlavour(2);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.barrel)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateBarrel();

                IncrementMixTheFlavour(2);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.chipmunk)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateChipmunk();

                IncrementMixTheFlavour(2);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.flappy)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateFlappy();

                IncrementMixTheFlavour(3);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.bianca)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateBianca();

                IncrementMixTheFlavour(3);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.kirby)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateKirby();

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.drill)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                receiveVerticalBoost(12f, UnityEngine.Random.Range(34, 37));

                currentState = new MainCharStateDrill();

                IncrementMixTheFlavour(4);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.mole)
        {
            // A mole only matters during the drill state and never pays gold.
            if (currentState is MainCharStateDrill)
            {
                ((MainCharStateDrill)currentState).receiveMole();
            }

            noGolds = true;
        }
        else if (enemy.specialEffect == SpecialEnemyType.goldenMole)
        {
            // A golden mole completes whatever state is current, with no priority or distance
            // check.
            currentState.Success();

            noGolds = true;
        }
        else if (enemy.specialEffect == SpecialEnemyType.infiniteStomp)
        {
            if (currentState.priority < enemy.priority && !tooFar && !(currentState is MainCharStateInfiniteStomp))
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                currentState = new MainCharStateInfiniteStomp();

                IncrementMixTheFlavour(5);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.dupliDog)
        {
            Debug.Log($"{currentState.priority} < {enemy.priority}");
            if (currentState.priority < enemy.priority && !tooFar && !(currentState is MainCharStateDupliDog))
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                currentState = new MainCharStateDupliDog();

                IncrementMixTheFlavour(6);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.manboy)
        {
            if (currentState.priority < enemy.priority && !tooFar && !(currentState is MainCharStateManboy))
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                currentState = new MainCharStateManboy();

                IncrementMixTheFlavour(5);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                EnemyManboy enemyManboy = enemy as EnemyManboy;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);

                ((MainCharStateManboy)instance.currentState).InstantiateLog(enemyManboy.myRotationClip, enemyManboy.myvR);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.stompGoal)
        {
            if (!tooFar)
            {
                currentState.Success();
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.honeyPot)
        {
            // A honey pot also replaces a pinata state whatever that state's priority is.
            if ((currentState.priority < enemy.priority || currentState is MainCharStatePinata) && !tooFar)
            {
                currentState = new MainCharStateHoneyPot();

                IncrementMixTheFlavour(6);

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.airCash)
        {
            // Cash gummies only bounce the hero when close, but the bag, the horizontal push and
            // the sound happen at any distance. The ground version spawns its bag 160 units above
            // the enemy.
            if (!tooFar)
            {
                receiveVerticalBoost(6f, UnityEngine.Random.Range(22, 28));
            }

            receiveCashBag(enemy.transform, GummyStats.airCashGummy);

            receiveHorizontalBoost(GummyStats.cashHorizontal * 1.5f);

            noGolds = true;

            AudioController.Play("BB3_SFX_Cash_Squash");
        }
        else if (enemy.specialEffect == SpecialEnemyType.cash)
        {
            if (!tooFar)
            {
                receiveVerticalBoost(4f, UnityEngine.Random.Range(22, 28));
            }

            receiveCashBag(enemy.transform, GummyStats.cashGummy, new Vector3(0f, 160f, 0f));

            receiveHorizontalBoost(GummyStats.cashHorizontal * 1.5f);

            noGolds = true;

            AudioController.Play("BB3_SFX_Cash_Squash");
        }
        else if (enemy.specialEffect == SpecialEnemyType.explosive)
        {
            if (!tooFar)
            {
                ZoomTo(0.8f, 0.55f, 1.2f, Ease.OutQuad);

                receiveVerticalBoost(GummyStats.explosiveVertical, UnityEngine.Random.Range(34, 37), isExplosive: true);

                receiveHorizontalBoost(GummyStats.explosiveHorizontal, 0.33f, true);

                activateBoucaneAfterBurn();

                MissionMaster2.Increment("killBombCarrier", 1f);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.airExplosive)
        {
            if (!tooFar)
            {
                ZoomTo(0.85f, 0.55f, 1.2f, Ease.OutQuad);

                receiveVerticalBoost(GummyStats.airExplosiveVertical, UnityEngine.Random.Range(34, 37), isExplosive: true);

                receiveHorizontalBoost(GummyStats.airExplosiveHorizontal, 0.33f, true);

                activateBoucaneAfterBurn();

                MissionMaster2.Increment("killBombCarrier", 1f);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.balloon)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                ZoomTo(0.8f, 0.55f, 1.2f, Ease.OutQuad);

                // Control of the old state is suspended before it is replaced by the firework
                // state.
                currentState.StopControlFor(2);

                currentState = new MainCharStateFirework();

                currentState.priority = enemy.priority;

                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.genie)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                currentState = new MainCharStateGenie();

                currentState.priority = enemy.priority;

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.glide)
        {
            if (inNormalState)
            {
                receiveVerticalBoost(40f);
            }

            receiveStompBoost(1f);
        }
        else if (enemy.specialEffect == SpecialEnemyType.police)
        {
            // These conditions match TouchPolice's own guard, plus immunity and distance, so a
            // stomping or immune hero passes through.
            if (inNormalState && (!wasStomping || fallStomping) && !immune && !tooFar)
            {
                receiveVerticalBoost(2f, UnityEngine.Random.Range(27, 30));

                TouchPolice(enemy);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.goodPolice)
        {
            if (currentState is MainCharStateNormal && !tooFar)
            {
                // The bounce is stronger when the hero is already rising (vY of 2 or more). The
                // delayed step then makes sure vY is at least 25 after the boosts settle.
                if (vY < 2f)
                {
                    receiveVerticalBoost(2f, UnityEngine.Random.Range(35, 36), isExplosive: true);
                }
                else
                {
                    receiveVerticalBoost(2f, UnityEngine.Random.Range(42, 43), isExplosive: true);
                }

                receiveHorizontalBoost(2.5f, 0.5f, true);

                pup.WaitToDo(delegate
                {
                    vY = Mathf.Max(25f, vY);
                });
            }

            if (enemy is EnemyEscalatorIndividual && ((EnemyEscalatorIndividual)enemy).isLast)
            {
                AudioController.Play("yay2");
            }
            else
            {
                AudioController.Play("yay");
            }

            receiveStompBoost(1f, enemy);

            MissionMaster2.Call("wannabearKilled");

            // The first corrupted-cop hit of a run, before flappy is unlocked, grants a star 20
            // ticks later. The event list stops repeats within the run.
            if (!SaveObject.Get<Progress>().isFlappyUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstCorruptedCopHit))
            {
                GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstCorruptedCopHit);

                pup.WaitToDo(delegate
                {
                    GetStar("FirstCorruptedCopHit", 0);
                }, 20);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.advertisement)
        {
            // Advertisement gummies compare against a fixed priority of 3, not the enemy's
            // priority. Above that a pinata-like cash bag is spawned instead.
            if (currentState.priority < 3)
            {
                currentState = new MainCharStatePinata();

                currentState.priority = enemy.priority;

                enemy.caught = true;
            }
            else
            {
                SpawnPinataLikeCashbag(transform.position);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.candyWrapped)
        {
            AudioController.Play("BB3_SFX_Announcer_Hit2");

            instance.SpawnCandyWrappedLikeCashbag(transform.position);

            receiveVerticalBoost(2.5f, UnityEngine.Random.Range(34, 37), isExplosive: true);

            receiveHorizontalBoost(5f, 0.75f, true);

            enemy.caught = true;

            GameHelper.instance.spawnParticles(this, "enemies/02_particles/CandyWrappedPartGummy", 0f, 0f, 0f, 5f, false, 0f);
        }
        else if (enemy.specialEffect == SpecialEnemyType.nyan)
        {
            if (currentState.priority < enemy.priority && !tooFar)
            {
                currentState = new MainCharStateNyan();

                enemy.caught = true;

                StartListenEchoToBlockSpawning(enemy.GetComponent<Puppet>().poolPath);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.genieCard)
        {
            ((GenieCard)enemy).Discover();
            // Discovering a genie card ends an active genie state.
            if (currentState is MainCharStateGenie) QuitSpecial();
        }

        if (!noGolds)
        {
            receiveGolds(enemy.cashToGive);
        }
    }

    /// <summary>
    /// Keeps at most one echo listener from this code. The previous one is always disabled first. A
    /// null path, as QuitSpecial passes, only clears it. The listener is tied to the caught enemy's
    /// pool path and answers with ReturnYes.
    /// </summary>
    private void StartListenEchoToBlockSpawning(string poolPath = null)
    {
        if (lastEcho != null)
        {
            lastEcho.Disable();
        }

        if (poolPath == null)
        {
            return;
        }

        lastEcho = GameMaster.caller.ListenEcho(poolPath, ReturnYes);
    }

    /// <summary>
    /// Callback handed to ListenEcho; it answers true to every echo.
    /// </summary>
    private bool ReturnYes()
    {
        return true;
    }

    /// <summary>
    /// Reaction to a bomb blast. A stomp is ended according to the character type, and a dead hero
    /// is revived at speed 70 and eased through the cake before the explosive zoom and boosts
    /// apply.
    /// </summary>
    public void BombExplode()
    {
        midExplosion();

        activateBoucaneAfterBurn();

        if (stomping)
        {
            if (isPollo)
            {
                Unclick();
            }
            else if (isPineapple)
            {
                HookFinish(true);
            }
            else if (isBeast)
            {
                Unclick();

                HookFinish(true);
            }

            LandStomp();
        }

        if (isDead)
        {
            generalSpeed = 70f;

            rekindle(false);

            EaseThroughCake();
        }

        ZoomTo(0.85f, 0.55f, 1.2f, Ease.OutQuad);

        receiveVerticalBoost(GummyStats.airExplosiveVertical, UnityEngine.Random.Range(34, 37), isExplosive: true);

        receiveHorizontalBoost(GummyStats.airExplosiveHorizontal, 0.33f, true);

        activateBoucaneAfterBurn();
    }

    /// <summary>
    /// Counts each flavour id once per list. For example barrel (2) followed by chipmunk (2) raises
    /// the mission only once.
    /// </summary>
    private void IncrementMixTheFlavour(int whichOne)
    {
        if (!mixTheFlavourList.Contains(whichOne))
        {
            mixTheFlavourList.Add(whichOne);

            MissionMaster2.Increment("mixTheFlavours", 1f);
        }
    }

    /// <summary>
    /// Spawns a cash bag carrying money at source plus diff; diff defaults to no offset.
    /// </summary>
    public void receiveCashBag(Transform source, float money, Vector3 diff = default(Vector3))
    {
        Puppet.instantiate("MainCharEffects/CashBag", source.position + diff).GetComponent<CashBag>().money = money;
    }

    public void receiveCashChest(BasicEnemy enemy, float money, Vector3 diff)
    {
        activateBoucaneAfterBurn();

        Puppet.instantiate("MainCharEffects/CashChest", enemy.transform.position + diff).GetComponent<CashChest>().money = money;
    }

    /// <summary>
    /// Records that an ad gummy was received and resets its spawn timing through GameHelper.
    /// </summary>
    public void ReceiveAd()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.Ad);

        GameHelper.SetAddGummySpawnTime();

        GameMaster.playerStats.hadGummyAd = true;
    }

    /// <summary>
    /// Scales a speed bonus by how far current speed is below the target, measured above
    /// minGameSpd. Example: base 10, target 60, current 30, minGameSpd 20, percentMod 0.5 gives
    /// ratio 1 - 10/40 = 0.75 and a result of 13.75. Because Abs(base) is used, a negative base
    /// becomes less negative. Speeds at or above the target return base unchanged.
    /// </summary>
    public float calcSpeedBonusBasedOnStrugglSpd(float baseSpdBoost, float targetHelpSpdBoost, float currentSpd, float percentMod)
    {
        currentSpd = Mathf.Min(currentSpd, targetHelpSpdBoost);

        targetHelpSpdBoost -= minGameSpd;

        currentSpd -= minGameSpd;

        float missingRatio = 1f - (currentSpd / targetHelpSpdBoost);

        return baseSpdBoost + (Mathf.Abs(baseSpdBoost) * percentMod * missingRatio);
    }

    /// <summary>
    /// Clears the hurt flag and any float before a new special state starts.
    /// </summary>
    private void prepareForSpecial()
    {
        hurted = false;

        cancelFloat();
    }

    /// <summary>
    /// Per-tick vertical physics; the order of the steps matters. A pending wantedSpeed is applied
    /// once. Inside a door, vY is pushed up by generalSpeed * 0.001 while below 5. Cotton candy
    /// pulls down by 1 per call, capped at -150. The cotton flags then advance before gravity
    /// applies.
    /// </summary>
    internal void updateGravity()
    {
        if (setWantedSpeed)
        {
            generalSpeed = wantedSpeed;

            setWantedSpeed = false;
        }

        if (inDoor2 && vY < 5f)
        {
            vY += generalSpeed * 0.001f;
        }

        if (inCottonCandy)
        {
            vY--;

            if (vY < -150f)
            {
                vY = -150f;
            }
        }

        if (erikaBounce2)
        {
            vY -= 0.5f * tm.timeScale;
        }

        // inCotton2 becomes inCotton3 once the hero starts falling, or at once inside a door with
        // vY forced to -10. inCotton3 clears again as soon as vY turns positive.
        if (inCotton2)
        {
            if (vY < 0f)
            {
                inCotton2 = false;

                inCotton3 = true;
            }
            else if (inDoor2)
            {
                vY = -10f;

                inCotton2 = false;

                inCotton3 = true;
            }
        }

        if (inCotton3 && vY > 0f)
        {
            inCotton3 = false;
        }

        // Gravity is halved while launching, and both cases scale by the clock's timeScale.
        if (!isLaunching)
        {
            vY -= gravity * tm.timeScale;
        }
        else
        {
            vY -= gravity * 0.5f * tm.timeScale;
        }

        // Acts as fall drag below -70 outside cotton and doors. Each call keeps 98.8 percent, so
        // -100 becomes -98.8.
        if (vY < -70f && !inCotton2 && !inCotton3 && !inDoor2)
        {
            vY *= 0.988f;
        }
    }

    /// <summary>
    /// Gives the same per-tick gravity that updateGravity subtracts outside launches.
    /// </summary>
    public float calcGravityForParticules()
    {
        return gravity * tm.timeScale;
    }

    /// <summary>
    /// Returns to normal state and drops the echo listener. Stomping is read before the switch, so
    /// the stance is only changed when the hero was not mid-stomp. Mission calls follow 2 and 20
    /// ticks later under fixed keys.
    /// </summary>
    internal void QuitSpecial()
    {
        if (currentState is MainCharStateNormal)
        {
            return;
        }

        bool wasStompingBefore = stomping;

        currentState = new MainCharStateNormal();

        StartListenEchoToBlockSpawning();

        inNormalState = true;

        if (!wasStompingBefore)
        {
            ChangeNormalStance();
        }

        pup.WaitToDo(delegate
        {
            MissionMaster2.Call("noMoreSpecial");
        }, 2, "delayedOutSpecialForMission");

        pup.WaitToDo(delegate
        {
            MissionMaster2.Call("noMoreSpecialExtended");
        }, 20, "delayedOutSpecialForMission2");
    }

    /// <summary>
    /// Speed penalty for a police hit. First speed is multiplied by a factor, then a flat loss is
    /// subtracted. Example at riftLevel 0, step 2, no gummy reductions: the factor 0.85 clamps to
    /// 0.88, so 100 becomes 88, and the loss of 27 leaves 61. The final clamp lets speed keep at
    /// most the midpoint between that result and previousSpeed - 20, and never more than
    /// previousSpeed - 10 (70.5 here). It also never drops below 8.
    /// </summary>
    internal void LoseSpeedOnPolice()
    {
        GameHelper.instance.shaker.Shock(0.15f, new Vector2(0f, 30f), 20, 0.5f);

        float previousSpeed = generalSpeed;

        float speedFactor;

        if (GameHelper.instance.riftLevel == 0)
        {
            speedFactor = Mathf.Clamp(0.98f - GameHelper.instance.currentStep * 0.065f + GummyStats.corruptedCopSlowReducePercent, 0.88f, 0.98f);
        }
        else
        {
            // In rifts the factor starts lower: riftLevel 1 gives 0.685, which clamps to 0.8. The
            // flat loss there is 41.
            speedFactor = Mathf.Clamp(0.72f - GameHelper.instance.riftLevel * 0.035f + GummyStats.corruptedCopSlowReducePercent, 0.8f, 0.98f);
        }

        generalSpeed *= speedFactor;

        float speedLoss;

        if (GameHelper.instance.riftLevel == 0)
        {
            speedLoss = 15 + 6 * GameHelper.instance.currentStep - GummyStats.corruptedCopSlowReduceFlat;
        }
        else
        {
            speedLoss = 39 + GameHelper.instance.riftLevel * 2 - GummyStats.corruptedCopSlowReduceFlat;
        }

        generalSpeed -= speedLoss;

        generalSpeed = Mathf.Clamp(generalSpeed, 8f, Mathf.Min(Mathf.Lerp(previousSpeed - 20f, generalSpeed, 0.5f), previousSpeed - 10f));
    }

    private float calcSpdLostOnPolice(float baseSpdLost, float currentSpd)
    {
        return baseSpdLost;
    }

    /// <summary>
    /// Applies a police hit in normal, non-stomping state. The hero loses speed, is hurt and
    /// bounced with vY held between 38 and 55. The collider is off until the next waited tick, so
    /// the same contact cannot hit again straight away.
    /// </summary>
    internal void TouchPolice(BasicEnemy enem)
    {
        if (!inNormalState || wasStomping || fallStomping)
        {
            return;
        }

        stoppedByPolice = false;

        AudioController.Play("BB3_SFX_Bear_Trap");

        LoseSpeedOnPolice();

        OnHurt(true);

        enem.caught = true;

        vY = Mathf.Clamp(vY, 38f, 55f);

        myColl.enabled = false;

        pup.WaitToDo(delegate
        {
            myColl.enabled = true;
        });
    }
}
