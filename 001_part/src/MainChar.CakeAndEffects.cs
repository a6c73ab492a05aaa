/*
 * Handles the character's cake carving, the round endings that follow from it, and its explosion,
 * particle and notification effects. SlowDown is called repeatedly while the character is in cake.
 * It shrinks the combined speed, ends the round through StopInCake once speed is too low, blends
 * vY toward the slowed vector, and starts particles and a looping sound that named delayed
 * callbacks on pup later stop. generalSpeed and vY together form totalSpeed, and the
 * alreadyParticling flags keep effects from restarting every call. Most explosions spawn a pooled
 * prefab just below the collider and in front of it on z.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public partial class MainChar : BasicSimpleEntity
{
    [NonSerialized]
    public float skyPosY = 3800f;
    private List<BasicEnemy> touchedEnems = new List<BasicEnemy>();
    public bool inNormalState = true;
    /// <summary>
    /// Being NonSerialized, neither this nor skyPosY is overwritten by Unity serialization, so the
    /// values set here are the ones used.
    /// </summary>
    [NonSerialized]
    public float fallStompPoint
         = -55f;
    private float minGameSpd = 8f; 
    private List<BasicEnemy> specialGummies = new List<BasicEnemy>();
    public List<int> mixTheFlavourList = new List<int>();
    public Vector2 defaultCamPos = new Vector2(200, 550);
    public float gravity = 1.19f;
    private bool ropePhase1 = true;
    GameState previousState = GameState.None;
    public bool isLaunching = true;
    private int fallStompingMaxSpeed = 45;
    public float regularZoom = 1f;

    /// <summary>
    /// Returns false once the character has stopped and the round has ended, true otherwise. The
    /// isPineapple flag raises drag by 25% and isPollo by 15%, before the cakeRemoveSlow reduction.
    /// </summary>
    internal bool SlowDown(float drag)
    {
        if (this.isPineapple)
            drag *= 1.25f;
        else if (this.isPollo)
            drag *= 1.15f;
            
        // Each call scales drag down by the remaining cakeRemoveSlow, then lowers it by 0.01, so
        // the reduction fades out over later calls. Example: 0.3 gives drag * 0.7 now and drag * 0.71
        // next time.
        if (cakeRemoveSlow > 0)
        {
            drag *= 1f - cakeRemoveSlow;
            cakeRemoveSlow -= 0.01f;
        }
        Vector2 myTotalSpeed = totalSpeed;

        // The squared speed is scaled by 0.016666 / smoothDeltaTime, so a 1/60 s frame compares it
        // unchanged: speed magnitude below 5 stops the character. A longer frame lowers the value,
        // so stopping happens at a higher speed.
        if (myTotalSpeed.sqrMagnitude / Time.smoothDeltaTime * 0.016666f < 25)
        {
            StopInCake();
            return false;
        }


        var maxMovement = myTotalSpeed.magnitude;
        // The speed vector keeps its direction and only its length drops by drag. If drag exceeds the
        // length, the vector flips.
        myTotalSpeed = myTotalSpeed.normalized * (maxMovement - drag);
        // Only x is written back here; the slowed y serves just as the target that vY is blended
        // toward below.
        generalSpeed = myTotalSpeed.x;
        // When falling outside cotton candy, SlowFall is registered as a limited update.
        // slowingFall blocks registering it again until the deferred callback clears the flag.
        if (!slowingFall && !inCottonCandy && vY < 0)
        {
            slowingFall = true;
            pup.SetLimitedUpdate(SlowFall, "slowFallInDoor", 2);
            pup.WaitToDo(() => { slowingFall = false; });
        }

        if (!_inCottonCandy)
        {
            // Below horizontal speed 10, vY only decays by 10% per call. Otherwise the blend
            // factor grows as speed drops, through 50 / x clamped to 1..5. Example: x = 25 gives
            // 2, so a falling vY moves 0.15 of the way and a rising one 0.005, thirty times
            // slower.
            if (myTotalSpeed.x < 10)
                vY *= 0.9f;
            else
            {
                if (vY < 0)
                {
                    vY =
                    Mathf.Lerp(vY, myTotalSpeed.y, 0.075f * Mathf.Clamp(50 / myTotalSpeed.x, 1, 5));
                }
                else
                {
                    vY =
                    Mathf.Lerp(vY, myTotalSpeed.y, 0.0025f * Mathf.Clamp(50 / myTotalSpeed.x, 1, 5));
                }
            }
        }
        stomping = fallStomping = false;
        // alreadyParticling is cleared on the next Update phase, so the spin animation and the
        // stop timer are renewed on later calls. alreadyParticling2 stays set until the
        // "cakeParticles" callback runs, so particles and the loop sound start once per stay in
        // cake.
        if (!alreadyParticling)
        {
            if (!alreadyParticling2)
            {
                // Counts i from 5 down to 0, covering six entries. A riftLevel above 0 selects the
                // _Inf set, and the stop loop below makes the same test, so it stops the set that
                // was started as long as riftLevel has not changed.
                for (int i = 6; i-- > 0;)
                {
                    if (GameHelper.instance.riftLevel <= 0)
                        pPup.PlayOne(arrayOfCakeParticles[i]);
                    else
                        pPup.PlayOne(arrayOfCakeParticles_Inf[i]);
                }
                // The loop sound is created on first use and resumed afterwards; the stop callback
                // pauses it rather than discarding it.
                if (cakeLoop == null)
                    cakeLoop = AudioController.Play("BB3_SFX_Cake_Carving_Loop");
                else
                    cakeLoop.Play();

                alreadyParticling2 = true;
            }
            playAnim("inCakeSpin", false);
            alreadyParticling = true;
            pup.WaitToDo(() => { alreadyParticling = false; }, 0, null, UpdatePhase.Update);
            pup.WaitToDo(() =>
            {
                for (int i = 6; i-- > 0;)
                {
                    if (GameHelper.instance.riftLevel <= 0)
                        pPup.Stop(arrayOfCakeParticles[i]);
                    else
                        pPup.Stop(arrayOfCakeParticles_Inf[i]);
                }
                // cakeLoop is assigned before alreadyParticling2 is first set, so it exists by the
                // time this callback runs.
                cakeLoop.Pause();
                alreadyParticling2 = false;
            }, 2, "cakeParticles");            
        }
        return true;
    }
    /// <summary>
    /// specialness is ((100 - generalSpeed) / 100) squared, which is 0 at speed 100 or more.
    /// Example: speed 50 gives 0.25, so vY is scaled by 0.975 and then raised by 0.315. At speed 0,
    /// vY is scaled by 0.9 and raised by 1.26.
    /// </summary>
    private void SlowFall()
    {
        float specialness = Mathf.Max((100f - generalSpeed) / 100f, 0); specialness *= specialness;
        vY *= 1 + (-specialness * 0.1f);
        vY += (1.2f * specialness) * 1.05f;
    }

    /// <summary>
    /// Builds a new vector on every read and has no setter, so SlowDown writes generalSpeed and vY
    /// separately.
    /// </summary>
    public Vector2 totalSpeed { get { return new Vector2(generalSpeed, vY); } }

    internal void StopInCake()
    {
        endOfRound("cake");
    }

    internal void NewCharCalled()
    {
        called = true;
        BeginBeginGame();
    }

    /// <summary>
    /// Stops listening for "nextDoor" in every case. The static references are cleared, and the
    /// textures unloaded, only when this object is the current instance, so destroying another copy
    /// leaves the live character's references in place.
    /// </summary>
    private void OnDestroy()
    {
        GameMaster.caller.CancelListen("nextDoor", enterDoorState);
        if (instance == this)
        {
            instance = null;
            MainCharState.myChar = null;
            MainCharState.pup = null;
            spr.Collection.UnloadTextures();
        }
    }
    /// <summary>
    /// Spawn point example: radius 50 and groundHeightMod 0 put the explosion 20 below the centre
    /// and 30 toward the camera on z. The Quiet variants use the same placement but play no sound.
    /// </summary>
    public void bigExplosion()
    {
        Debug.Log("Big Explosion");
        AudioController.Play("BB3_SFX_Bomb_Squash");
        Puppet.instantiate("MainCharEffects/ExplosionBig", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30)).GetComponent<Explosion>().init2();
    }

    public void flashExplosion()
    {
        Puppet.instantiate("enemies/99_misc/BigSmackExplosion",transform.position + new Vector3(-50, 0, -250));
        UI.GetPage("WhiteFlash2").Show(false);
    }

    public void bigExplosion(float rotation)
    {
        Debug.Log("Big Explosion");
        AudioController.Play("BB3_SFX_Bomb_Squash");
        var explos = Puppet.instantiate("MainCharEffects/ExplosionBig", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));
        explos.GetComponent<Explosion>().init2();
        explos.transform.rotation = Quaternion.Euler(0, 0, rotation);
    }
    public void bigExplosionQuiet(float rotation)
    {
        var explos = Puppet.instantiate("MainCharEffects/ExplosionBig", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));
        explos.GetComponent<Explosion>().init2();
        explos.transform.rotation = Quaternion.Euler(0, 0, rotation);
    }
    internal void midExplosion()
    {
        Debug.Log("Mid Explosion");
        AudioController.Play("BB3_SFX_Bomb_Squash");
        Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30)).GetComponent<Explosion>().init2();
    }
    internal void midExplosionQuiet()
    {
        Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30)).GetComponent<Explosion>().init2(0f);
    }
    public void cakeSplosionExplosion()
    {
        AudioController.Play("BB3_SFX_Bomb_Squash");
        Puppet.instantiate("MainCharEffects/ExplosionCakeSplosion", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30)).GetComponent<Explosion>().init2();
    }
    internal void midExplosion(float rotation)
    {
        Debug.Log("Mid Explosion");
        AudioController.Play("BB3_SFX_Bomb_Squash");
        var explos = Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));
        explos.GetComponent<Explosion>().init2(0f);
        explos.transform.rotation = Quaternion.Euler(0, 0, rotation);
    }
    /// <summary>
    /// Returns the explosion's transform so the caller can keep moving or rotating it.
    /// </summary>
    internal Transform midExplosionReturn(float rotation)
    {
        AudioController.Play("BB3_SFX_Bomb_Squash");
        var explos = Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));
        explos.GetComponent<Explosion>().init2(0f);
        explos.transform.rotation = Quaternion.Euler(0, 0, rotation);

        return explos.transform;
    }
    /// <summary>
    /// The emitter jumps to the given position, then tweens back to particlerPos over 0.15 s under
    /// the name "splurtTween". Setting time to 0 restarts the emission from the beginning.
    /// </summary>
    internal void SplurtMe(Color color, Vector3 position)
    {
        particler.transform.position = position;
        pup.Tween("splurtTween", particler.transform.DOLocalMove(particlerPos, .15f).SetEase(Ease.OutCirc));
        particler.startColor = color;
        particler.time = 0f;
        particler.Play();
    }
    /// <summary>
    /// Moves the character to layer 9, shows the rift HUD with the saved rift value, leaves both
    /// door modes, and tells missions "startRift".
    /// </summary>
    internal void SwitchRift()
    {
        gameObject.layer = 9;
        StartBestDist();
        UI.Get("fieldRiftLevelHud").gameObject.SetActive(true);
        UI.Get<TMPro.TextMeshPro>("fieldRiftLevelHud").text = SaveObject.Get<Progress>().rift.ToString();
        inDoor2 = inDoorMode = false;
        MissionMaster2.Call("startRift");
    }

    /// <summary>
    /// A positive kick moves x back from initx by the kick; zero or a negative value restores
    /// initx. The camera offset is always a quarter of the kick. Example: a kick of 40 gives x =
    /// initx - 40 and an offset of 10.
    /// </summary>
    public float myKick
    {
        get
        {
            return _myKick;
        }
        set
        {
            _myKick = value;
            if (value > 0)
            {
                x = initx - _myKick;
            }
            else
                x = initx;
            Cameraman.inst.wantedOffset.x = _myKick * 0.25f;
        }
    }

    /// <summary>
    /// Only the first finish sets reachedBag, records FinishedGame, counts "storyCompleted" and
    /// ends the round as "finished". Every later finish ends it as "ground".
    /// </summary>
    internal void GameEndCutscene()
    {
        playAnim("finishOnGround",true);
        finished3 = true;
        if (!SaveObject.Get<Progress>().reachedBag)
        {
            SaveObject.Get<Progress>().reachedBag = true;
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FinishedGame);
            MissionMaster2.Increment("storyCompleted", 1); 
            endOfRound("finished");
        }
        else
            endOfRound("ground");
    }

    public bool BDLastDoorMojoMechAdded { get; private set; }

    internal void DestroyBestDist()
    {
        UnityEngine.Object.Destroy(bestDistanceSymb);
    }

    /// <summary>
    /// Also cancels any pending "checkStompLater" check and zeroes vY, so no stomp resumes after
    /// this call.
    /// </summary>
    internal void StopStomping()
    {
        Unclick(true);
        stomping = false;
        this.pup.CancelUpdate("checkStompLater");
        fallStomping = false;
        vY = 0;
    }

    /// <summary>
    /// Snaps the character to the boss anchor and holds vertical motion for 100000. The round ends
    /// 70 later as "lastBoss" or "lastBossKilled", decided by the killed argument, but only while
    /// LastBoss.instance is not marked killed.
    /// </summary>
    internal void StoppedByLastBoss(LastBoss lastBoss, bool killed)
    {
        onLastBoss = true;
        this.transform.position = lastBoss.charPosTransform.position;
        stopVerticalFor(100000);
        if (!LastBoss.instance.killed)
        {
            pup.WaitToDo(() =>
            {
                endOfRound("lastBoss" + (killed ? "Killed" : ""));
            }, 70, null, UpdatePhase.Update);
            pup.SetUpdate(speedUpdate, "SpeedUpdate", UpdatePhase.Late);
        }
    }

    public void ResumeSpeedUpdate()
    {
        Debug.Log("Resume");
        pup.SetUpdate(speedUpdate, "SpeedUpdate", UpdatePhase.Late);
    }

    private void burstStompBoucane()
    {
        AudioController.Play("BB3_SFX_RocketSlam_Activate");
    }

    /// <summary>
    /// Does nothing on the last boss. An existing effect is stopped and replayed after a delay of
    /// 1, under a wait name built from the current x. A new effect is created at the anchor and
    /// parented to it. Both paths register the watcher that pools the effect once it has no live
    /// particles.
    /// </summary>
    public void activateBoucaneAfterBurn()
    {
        if (onLastBoss)
            return;

        if (isThereBoucaneAfterBurn)
        {
            boucaneAfterBurn.Stop();
            pup.WaitToDo(() =>
            {
                boucaneAfterBurn.Play();
            }, 1, "playBoucaneAfterBurn" + this.x);
        }
        else
        {
            boucaneAfterBurn = Puppet.instantiate("MainCharEffects/boucaneAfterBurn", AnchorBoucaneAfterBurn.position).GetComponent<ParticleSystem>();
            boucaneAfterBurn.transform.rotation = new Quaternion();
            boucaneAfterBurn.transform.parent = AnchorBoucaneAfterBurn;
            boucaneAfterBurn.transform.localPosition = Vector3.zero;
            isThereBoucaneAfterBurn = true;
            boucaneAfterBurn.Play();
        }
        this.pup.SetUpdate(checkParticleBoucaneAfterBurnOver, "waitTillNoMoreParticlesBoucane");
    }
    /// <summary>
    /// Reuses the current effect or creates one, then reparents it to the anchor of the static
    /// instance.
    /// </summary>
    public void activateBoucaneFinishSlide()
    {
        if (boucaneFinishSlide == null)
            boucaneFinishSlide = Puppet.instantiate("MainCharEffects/boucaneFinishSlide", AnchorBoucaneFinishSlide.position).GetComponent<ParticleSystem>();
        boucaneFinishSlide.transform.parent = instance.AnchorBoucaneFinishSlide;
        boucaneFinishSlide.transform.localPosition = Vector3.zero;
        boucaneFinishSlide.Play();
    }
    /// <summary>
    /// Pools the effect 120 later and nulls the field, so the next activation creates a new one.
    /// </summary>
    public void deactivateBoucaneFinishSlide()
    {
        boucaneFinishSlide.Stop();
        pup.WaitToDo(() =>
        {
            boucaneFinishSlide.GetComponent<Puppet>().Pool();
            boucaneFinishSlide = null;
        }, 120);
    }
    
    /// <summary>
    /// Runs every update until the system is no longer alive. It then pools the system, clears the
    /// flag so the next activation builds a new one, and cancels itself.
    /// </summary>
    private void checkParticleBoucaneAfterBurnOver()
    {
        if (!boucaneAfterBurn.IsAlive())
        {
            boucaneAfterBurn.Stop();
            boucaneAfterBurn.GetComponent<ParticlePuppet>().Pool();
            isThereBoucaneAfterBurn = false;
            pup.CancelUpdate("waitTillNoMoreParticlesBoucane");
        }
    }

    /// <summary>
    /// Returns early when the "alreadyPinata" echo is true; otherwise calls ReceiveAd on the static
    /// instance before spawning.
    /// </summary>
    internal void SpawnPinataLikeCashbag(Vector3 position)
    {
        if (GameMaster.caller.Echo("alreadyPinata"))
            return;
        instance.ReceiveAd();
        Puppet.instantiate("MainCharEffects/PinataLikeCashbag", position);
    }

    internal void SpawnCandyWrappedLikeCashbag(Vector3 position)
    {
        Puppet.instantiate("MainCharEffects/CandyWrappedLikeCashbag", position);
    }
    internal void SpawnNotificationRift()
    {
        SpawnNotificationNewMissions();
    }
    internal void SpawnUnlockGlitchShop()
    {
        Puppet.instantiate("ui/notificationStar", base.transform.position).GetComponent<NotificationStar>().TranslateToInterfaceCam();
    }
    public void SpawnNotificationNewMissions()
    {
        var exclam = Puppet.instantiate("ui/notificationMission", base.transform.position).GetComponent<NotificationStar>();
        exclam.delay = 0;
        exclam.TranslateToInterfaceCam();
    }

    /// <summary>
    /// Counts a pop tart every time, then spawns the Easter variant only when the occasion is
    /// "easter".
    /// </summary>
    internal void SpawnNyanHolidayRewardLikeCashbag(Vector3 position)
    {
        SaveObject.Get<Progress>().popTarts++;
        if (Master.occasion == "easter")
            Puppet.instantiate("MainCharEffects/NyanEasterLikeCashbag", position);
        else
            Puppet.instantiate("MainCharEffects/NyanHolidayLikeCashbag", position);
    }

    /// <summary>
    /// Spawned one unit toward the camera on z. The delay is set only for a positive waitFor, so
    /// the prefab's own delay is kept otherwise.
    /// </summary>
    internal NotificationStar GetStar(string nature, int waitFor = 0)
    {

        NotificationStar star = Puppet.instantiate("ui/notificationStar", base.transform.position + new Vector3(0f, 0f, -1f)).GetComponent<NotificationStar>();
        if (waitFor > 0)
            star.delay = waitFor;
        star.ListenToNaturesCall(nature);
        star.TranslateToInterfaceCam();

        return star;
    }

    /// <summary>
    /// Base radius 70, raised to 100 while erika is set.
    /// </summary>
    public float cakeCarveRadius
    {
        get
        {
            var filon = 70f;
            if (erika != null)
                filon += 30;

            return filon;
        }
    }

    /// <summary>
    /// Losing focus pauses the game unless the character is dead or the game is already paused;
    /// regaining focus does nothing here.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (isDead || GameMaster.paused)
            return;
        if (!focus)
            GameMaster.Pause();
    }

    /// <summary>
    /// Polls every update under "checkRift" and calls EndRift once, as soon as the character is in
    /// normal state and outside door 2, rift and both cotton states; the poll then cancels itself.
    /// </summary>
    internal void isNowSupposedToBeInRift()
    {
        pup.SetUpdate(() =>
        {
            if (inNormalState && !inDoor2 && !inRift && !inCotton3 && !inCotton2)
            {
                EndRift();
                pup.CancelUpdate("checkRift");
            }
        }, "checkRift");
    }

    /// <summary>
    /// While dead, with a door present, places the character 100 left of the door.
    /// </summary>
    internal void CheckIfFinishedOnDoor()
    {
        if (isDead && Door.inst != null)
        {
            var posShit = transform.position;
            posShit.x = Door.inst.transform.position.x - 100;
            transform.position = posShit;
        }
    }

    internal void DoStompInDoorExplode()
    {
        if (inRift)
            return;
        if (!slammedInDoor)
        {
            // Adds 10 to vY but never lifts it past 25 and never lowers it. Examples: -5 becomes
            // 5, 20 becomes 25, 30 stays 30.
            vY = Mathf.Max(Mathf.Min(15, vY) + 10, vY);
            // Extra cake travel comes from the fourth root of (stompInDoor - 7) * 4 (0 below level
            // 7), less a fifth of current speed, times 0.4, floored at 0. Example: level 11 gives
            // 2 - 0.2 * speed, then * 0.4.
            float cakeTravel = Mathf.Max(0, (Mathf.Sqrt(Mathf.Sqrt(Mathf.Max(0, (int)SaveObject.Get<Progress>().stompInDoor - 7) * 4)) - (generalSpeed *0.2f)) * 0.4f);
            // Same rule with a cap of 50, plus 1.5 per stompInDoor level above 7. Example: speed
            // 30 at level 9 gives 40 + 3 = 43.
            generalSpeed = Mathf.Max(Mathf.Min(40, generalSpeed) + 10, generalSpeed)
                + Mathf.Max(0, (int)SaveObject.Get<Progress>().stompInDoor - 7) * 1.5f;
            EaseThroughCake2(cakeTravel);
            if (isDead)
                rekindle(true);
        }
        else
        {
            this.centerBurrito();
            if (isDead)
                postPoneDeathForStompInDoor();
        }

        CakePartManager.currentManager.touchChar = false;
        this.pup.CancelWaitToDo("CompileRun23");

        UI.GetPage("pop_youCanClick").Hide();
        cakeSplosionExplosion();
        // Example: a stompInDoor of 5 and a field chance of 0 give 0.05; the result is never below
        // 0.025.
        float chance = Mathf.Max(0.025f, (stompInDoor + FieldStats.chanceOfBlockGettingDestroyed) * 0.01f);

        // The section check runs with isDead false, and the previous death state is put back right
        // after it.
        var wasDead = isDead;
        isDead = false;
        CakePartManager.currentManager.VerifyDistanceSections(this.transform.position, cakeCarveRadius + 370, chance);
        isDead = wasDead;
    }

    /// <summary>
    /// In a rift, the round ends as "rift" after 50. If the character is dead, "doorEnd" is
    /// scheduled under the same wait name and the "CompileRun" wait is cancelled.
    /// </summary>
    private void postPoneDeathForStompInDoor()
    {
        if (inRift)
        {
            pup.WaitToDo(() =>
            {
                endOfRound("rift");
            }, 50, "spacakestai");
        }
        if (!isDead)
            return;
        pup.WaitToDo(() =>
        {
            this.endOfRound("doorEnd");
        }, 50, "spacakestai");
        pup.CancelWaitToDo("CompileRun");
    }
}
