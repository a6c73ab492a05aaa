/*
 * Runs the main character's per-frame physics hooks and its responses to collisions in a
 * side-scrolling run. forcesUpdate applies gravity, then uses the vertical velocity to pick stomp,
 * door-attack and rolling visuals; negative vY means falling. Attack routes each contact by
 * collider type and identity string to enemy, ring-opponent or pickup handlers, and most of these
 * hand off to the active currentState object. Global time scale goes through a shared clock and
 * the "time" tween key. endOfRound tears the run down, choosing camera moves and the delay before
 * CompileRun from a reason string. Timing is scheduled through pup's keyed WaitToDo and SetUpdate
 * slots, so a later step can cancel a pending one by key, as the chili-bomb path does with
 * "CompileRun".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public partial class MainChar : BasicSimpleEntity
{
    public void forcesUpdate()
    {
        // Gravity is applied first, so every check below sees this frame's vertical velocity.
        updateGravity();

        // Free-fall stomp starts only for bison or beast forms, only in the normal state, and only
        // once vY drops below fallStompPoint; the flags keep it from restarting during an ongoing
        // stomp.
        if (vY < fallStompPoint)
        {
            if (!stomping && !fallStomping)
            {
                if (isBison || isBeast)
                {
                    if (inNormalState)
                    {
                        fallStomping = true;
                    }
                }
            }
        }



        // Below 25 the door attack animation is requested again on each call while in door mode,
        // with false passed as the second argument.
        if (vY < 25f)
        {
            if (inDoorMode)
            {
                if (!isDead && !stomping)
                {
                    if (inNormalState)
                    {
                        playAnim("attackDoor", false);
                    }
                }
            }
        }

        if (inDoorMode)
        {
            if (inNormalState)
            {
                if (!isDead)
                {
                    // While alreadyParticling2 is set, each call pushes the spin 2.5 further
                    // negative, so rolling keeps being fed.
                    if (alreadyParticling2)
                    {
                        rolling = true;
                        vR -= 2.5f;
                    }
                    // Cotton candy overrides rolling entirely and snaps rotation back to identity
                    // each frame.
                    if (inCottonCandy)
                    {
                        vR = 0;
                        myTrans.rotation = default(Quaternion);
                        rolling = false;
                    }
                    else if (rolling)
                    {
                        // Rotation is applied before the stop check. From vR = -10 the decay gives
                        // -8.4, -7.06 … -2.95, then -2.48; that last step is still rotated and
                        // then passes the > -2.5 test, which ends the roll and resets rotation.
                        myTrans.Rotate(new Vector3(0f, 0f, vR));
                        if (vR > -2.5f)
                        {
                            vR = 0;
                            rolling = false;
                            myTrans.rotation = default(Quaternion);
                        }
                        vR *= 0.84f;
                    }
                    else
                    {
                        vR = 0;
                        myTrans.rotation = default(Quaternion);
                    }
                }
            }
        }

        if (vY < 0f)
        {
            // switchedAttack makes the door-mode branch a one-shot per descent; the non-door
            // branch calls goDown and ChangeNormalStance instead.
            if (!switchedAttack)
            {
                if (!stomping)
                {
                    if (!isDead)
                    {
                        if (!hurted)
                        {
                            if (inNormalState)
                            {
                                if (inDoorMode)
                                {
                                    playAnim("attackDoor", false);
                                    switchedAttack = true;
                                }
                                else
                                {
                                    MissionMaster2.Call("goDown");
                                    ChangeNormalStance();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Animation-completion callback that keeps the free-fall stomp effect looping by restarting
    /// its "loop" clip.
    /// </summary>
    private void LoopFreeFallStompAnim(
        tk2dSpriteAnimator animator,
        tk2dSpriteAnimationClip clip
    ) => freeFallStompAnimator.Play("loop");

    /// <summary>
    /// Adds upward velocity scaled by the time manager's scale and smoothed frame time, offsetting
    /// gravity while a sustain is active.
    /// </summary>
    private void sustainAirUpdate() => vY += 9.2f * tm.timeScale * Time.smoothDeltaTime;

    private void unSustainAir()
    {
        sustainingAir = false;
        // Installs a watcher under "polloFlap" instead of switching stance at once;
        // playPreviousAttStance cancels it itself.
        pup.SetUpdate(playPreviousAttStance, "polloFlap");
    }

    private void playPreviousAttStance()
    {
        // Waits until the character stops rising. Then it restores the "att" clip for
        // currentAttack, e.g. "att2", and removes its own update.
        if (vY <= 0f)
        {
            playAnim("att" + currentAttack);
            pup.CancelUpdate("polloFlap");
        }
    }

    protected override void Attack(Base colliding, string colIdentity)
    {
        var die = false;

        // Enemies come first. A ground enemy is skipped while stomping unless the form is pollo or
        // beast, and hooked or dead enemies are skipped; a skipped enemy falls through with no
        // other handler.
        if (colliding is BasicEnemy enem)
        {
            if (!enem.hooked)
            {
                if (!stomping || !enem.isGroundEnemy || isPollo || isBeast)
                {
                    if (!enem.isDead)
                    {
                        currentState.OnCollideWithEnemy(enem, colIdentity, die);
                        return;
                    }
                }
            }
        }
        else if (colliding is BasicRingOpponent opponent)
        {
            // Only the first contact with a ring opponent is processed; once touchedOpponent is
            // set, later contacts here do nothing.
            if (!touchedOpponent)
            {
                touchedOpponent = true;

                TouchOpponent(opponent, colIdentity);
                return;
            }
        }
        else
        {
            // Non-enemy contacts are told apart only by the identity string, and each handler
            // casts the collider to the type it expects.
            if (colIdentity == "barrel")
            {
                TouchedABarrel(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "barrelChipmunk")
            {
                TouchedABarrelChipmunk(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "bonusChipmunk")
            {
                TouchedABonusChipmunk(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "bonusChipmunkGot")
            {
                TouchedABonusChipmunkGot(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "cashbag")
            {
                TouchACashbag(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "manboyTotem")
            {
                TouchAManboyTotem(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "manboyImportant")
            {
                TouchAManboyImportant(colliding as BasicSimpleEntity);
                return;
            }

            if (colIdentity == "manboyMinor")
            {
                TouchAManboyMinor(colliding as BasicSimpleEntity);
            }
        }
    }

    private void TouchAManboyMinor(BasicSimpleEntity diamond)
    {
        // Manboy state keeps its own gold tally, so the reward goes there instead of the general
        // receiveGolds.
        if (currentState is MainCharStateManboy state)
        {
            state.ReceiveGolds(GummyStats.manboyCashMinor);
        }
        else
        {
            receiveGolds(GummyStats.manboyCashMinor);
        }
        MissionMaster2.Call("jemmicaDiamondCaught");
        var audio = AudioController.Play("PPG_SFX_Jemmica_CollectDiamond");
        if (audio != null)
        {
            // Pitch rises 0.005 per diamond already caught and is capped at 1.7. With 100 diamonds
            // it is 0.8 + 0.5 = 1.3, and the cap is reached at 180.
            audio.pitch = Mathf.Min(0.8f + numDiamonds * 0.005f, 1.7f);
            audio.volume *= 0.5f;
        }

        // The counter is bumped after the sound, so the first diamond plays at pitch 0.8.
        numDiamonds++;
        diamond.GetComponent<ManboyBonus>().GetDestroyed();
    }

    private void TouchAManboyImportant(BasicSimpleEntity bonus)
    {
        spawnStompPuck();
        AudioController.Play("BB3_SFX_Wizard_Activate");
        bonus.GetComponent<ManboyBonus>().GetDestroyed();
    }

    private void TouchAManboyTotem(BasicSimpleEntity totemPiece)
    {
        // Totem pieces only count inside the Manboy state; in any other state the contact is
        // ignored.
        if (currentState is MainCharStateManboy state)
        {
            state.AcquireTotemPiece(totemPiece as ManboySpilledItem);
        }
    }

    private void TouchedABonusChipmunkGot(BasicSimpleEntity crate)
    {
        // The crate reacts only once it is succeeding and no longer preparing.
        if (((ChipmunkCrateGot)crate).succeeding
            && !((ChipmunkCrateGot)crate).preparing)
        {
            // Debounce: justTouchedOne blocks repeat hits until the scheduled reset runs, so one
            // crate cannot launch the character several times.
            if (justTouchedOne)
            {
                return;
            }

            justTouchedOne = true;

            pup.WaitToDo(() =>
            {
                justTouchedOne = false;
            });
            ((ChipmunkCrateGot)crate).GetExploded();
            // Half the barrel boosts. The minimum bounce comes from the integer Random.Range,
            // whose upper bound is exclusive, so it is 22, 23 or 24.
            receiveVerticalBoost(
                GummyStats.barrelVertical * 0.5f,
                UnityEngine.Random.Range(22, 25),
                false,
                true
            );
            receiveHorizontalBoost(GummyStats.barrelHorizontal * 0.5f, 0.5f, true);
            activateBoucaneAfterBurn();
        }
    }

    private void TouchedABonusChipmunk(BasicSimpleEntity chipBonus)
    {
        // The bonus only explodes and reports the smash in the chipmunk state; elsewhere the
        // contact is ignored.
        if (currentState is MainCharStateChipmunk state)
        {
            state.TouchBonus(chipBonus as CrateForChipmunkBonus);
            ((CrateForChipmunkBonus)chipBonus).GetExploded();
            MissionMaster2.Call("jelEBoomSmash");
        }
    }

    public void TouchACashbag(BasicSimpleEntity cashbag)
    {
        AudioController.Play("BB3_SFX_Cash_Squash");
        MissionMaster2.Call("PricklyCashCaught");
        // If a "quitSpecial" timer is pending, each cashbag adds 30 to its time value.
        if (pup.GetWaitToDo("quitSpecial") != null)
        {
            pup.GetWaitToDo("quitSpecial").time += 30;
        }

        receiveCashBag(cashbag.transform, GummyStats.pricklyCash);
        cashbag.GetComponent<PricklyCash>().GetDestroyed();
    }

    private void TouchedABarrelChipmunk(BasicSimpleEntity barrel)
    {
        if (currentState is MainCharStateChipmunk state)
        {
            state.TouchBarrel(barrel as ChipmunkBonus);
        }
    }

    private void TouchedABarrel(BasicSimpleEntity barrel)
    {
        // Barrels are accepted by two different states, each with its own TouchBarrel; any other
        // state ignores them.
        if (currentState is MainCharStateBarrel state)
        {
            state.TouchBarrel(barrel as BarrelBonus);
        }
        else if (currentState is MainCharStateChipmunk2 state1)
        {
            state1.TouchBarrel(barrel as BarrelBonus);
        }
    }

    private void TouchOpponent(BasicRingOpponent opponent, string colIdentity)
    {
        // The music handle is kept only when PlayMusic returned one, so a failed call leaves the
        // previous reference in place.
        var music = AudioController.PlayMusic("gameplay1");
        if (music != null)
        {
            this.music = music;
        }

        playAnim("launchHit");
        if (ropePhase1)
        {
            FinishRopePhase1();
        }

        // A fake stance takes the hit animation but deals no damage and gives no launch; the
        // perfect-launch mission fails.
        if (opponent.curStance == "fake")
        {
            opponent.GetHit();
            MissionMaster2.Call("failPerfectLaunch");
            return;
        }

        // Damage is the bodybuilding stat, multiplied for the paparazzi variant. An open stance
        // takes 2.5x (e.g. 10 becomes 25), defend takes nothing, and any other stance takes the
        // base amount.
        float damage = bodybuilding;
        if (isPaparazzi)
        {
            damage *= CharacterStats.pepperHurtMult;
        }

        if (opponent.curStance == "open")
        {
            GameHelper.instance.hurtOpponent(damage * 2.5f);
        }
        else if (opponent.curStance != "defend")
        {
            GameHelper.instance.hurtOpponent(damage);
        }

        if (opponent.clip != null)
        {
            // Clip sounds are muted for every stance except open, and the generic PinataHit sound
            // plays in their place.
            opponent.clip.dontDoSounds = opponent.curStance != "open";
            if (opponent.clip.dontDoSounds)
            {
                AudioController.Play("PinataHit");
            }
        }

        // Open stance is the perfect launch: brief slow motion and a crit popup unless the
        // opponent is already KO, then the camera tween under "centerMe" moves toward a point 1000
        // right and 600 up over 0.7.
        if (opponent.curStance == "open")
        {
            MissionMaster2.Call("touchOpponent");
            if (!BasicRingOpponent.inst.isKO)
            {
                SlowMoInstant(0.05f, 4, 0.05f);
                ShowCrit();
            }

            pup.Tween("centerMe",
                GameHelper.instance.camera.transform.DOMoveX(transform.position.x + 1000f, 0.7f),
                GameHelper.instance.camera.transform.DOMoveY(transform.position.y + 600f, 0.7f));
            OnLaunch(CharacterStats.opponentPerfectLaunch, "open");
            MissionMaster2.Call("perfectLaunch");
            perfectLaunch = true;
            // The delayed zoom-out happens only once Progress records an earlier launch.
            if (SaveObject
                .Get<Progress>()
                .hasLaunched)
            {
                pup.WaitToDo(() => ZoomTo(0.7f, 0.55f, 1.2f, Ease.OutQuad));
            }

            opponent.GetHit();
            return;
        }

        // Defend gives the weaker defend launch, fails both launch missions and stops the
        // opponent's clip without calling GetHit.
        if (opponent.curStance == "defend")
        {
            MissionMaster2.Call("failLaunch");
            MissionMaster2.Call("failPerfectLaunch");
            OnLaunch(CharacterStats.opponentDefendLaunch, "defend");
            opponent.clip.Stop();
            return;
        }

        // Any remaining stance gives the normal launch. A zoom back to 1 is scheduled only if this
        // hit leaves the opponent KO.
        MissionMaster2.Call("touchOpponent");
        MissionMaster2.Call("failPerfectLaunch");
        OnLaunch(CharacterStats.opponentNormalLaunch, "normal");
        opponent.GetHit();
        if (BasicRingOpponent.inst.isKO)
        {
            pup.WaitToDo(() => ZoomTo(1f, 0.55f, 0f, Ease.OutQuad));
        }
    }

    private void ShowCrit()
    {
        AudioController.Play("PPG_SFX_Crit");
        // The popup is scheduled on the static Play puppet, not pup, with a delay of 1, and is
        // parented to the camera so it stays in view as the camera moves.
        PuppetMaster.GetStaticPuppet(GameState.Play).WaitToDo(() =>
            {
                Puppet.instantiate("ui/crit",
                    transform.position + new Vector3(125, -25, .1f)).transform.parent =
                    Cameraman.inst.transform;
            }, 1
        );
    }

    public void SlowMoInstant(
        float timeScale = 0.1f,
        int timeSustain = 4,
        float timeFade = 0.1f
    )
    {
        // The global clock is fetched lazily here; SlowMoFade and changeTimeScale use clock
        // without fetching it, so they rely on it already being set.
        if (clock == null)
        {
            clock = Chronos.GlobalClock.theClock;
        }

        // Any running "time" tween is cancelled first so an earlier fade back to 1 cannot
        // overwrite the instant scale set next.
        GameMaster.allPlaysPuppet.CancelTween("time");
        clock.localTimeScale = timeScale;
        // The scale holds for timeSustain, then tweens back to 1 over timeFade; the wait uses the
        // same "time" key.
        GameMaster.allPlaysPuppet.WaitToDo(
            () =>
            {
                GameMaster.allPlaysPuppet.Tween(
                    "time",
                    clock.DOTimeScale(1f, timeFade)
                );
            },
            timeSustain,
            "time"
        );
    }

    public void SlowMoFade(
        float timeScale,
        int timeSustain,
        float timeFadeIn,
        float timeFadeOut
    )
    {
        // Fading to zero is treated as a freeze: nothing restores the scale, and on completion the
        // puppet game state switches to Generic.
        if (timeScale == 0f)
        {
            GameMaster.allPlaysPuppet.Tween(
                "time",
                clock.DOTimeScale(timeScale, timeFadeIn)
                    .OnComplete(() => PuppetMaster.gameState = GameState.Generic)
            );
            return;
        }
        else
        {
            GameMaster.allPlaysPuppet.Tween(
                "time",
                clock.DOTimeScale(timeScale, timeFadeIn)
            );
        }

        // For nonzero scales the restore to 1 is scheduled after timeSustain. The delay counts
        // from this call, so it overlaps the fade-in rather than following it.
        GameMaster.allPlaysPuppet.WaitToDo(
            () =>
            {
                GameMaster.allPlaysPuppet.Tween(
                    "time",
                    clock.DOTimeScale(1f, timeFadeOut)
                );
            },
            timeSustain,
            "time"
        );
    }

    public void changeTimeScale(
        float timeScale,
        float timeFade
    )
    {
        // A zero fade sets the scale directly; otherwise the change goes through the shared "time"
        // tween key.
        if (timeFade == 0f)
        {
            clock.localTimeScale = timeScale;
        }
        else
        {
            GameMaster.allPlaysPuppet.Tween(
                "time",
                clock.DOTimeScale(timeScale, timeFade)
            );
        }
    }

    public void AttackEnemy(
        BasicEnemy enem,
        string colIdentity,
        bool victimProxy = false
    )
    {
        // A pollo or beast stomp that is being held back on a ground enemy turns it via getPollod.
        // Police enemies are excluded from EnterSpecial but still get getPollod.
        if (isPollo || isBeast)
        {
            if (stomping)
            {
                if (enem.isGroundEnemy)
                {
                    if (holdingBackStomp1)
                    {
                        if (enem.specialEffect != SpecialEnemyType.police)
                        {
                            EnterSpecial(enem);
                        }

                        enem.getPollod();
                        return;
                    }
                }
            }
        }

        // Filter for ground enemies: in ordinary states, while not falling (vY >= 0) and not
        // sliding, contact is ignored. The exceptions are the listed special enemy types,
        // canGoUnder and the honey pot.
        if (!(currentState is MainCharStatePogo)
            && !(currentState is MainCharStateMorbucks)
            && !(currentState is MainCharStateInfiniteStomp)
            && !(currentState is MainCharStateDupliDog)
            && !(currentState is MainCharStateManboy)
            && vY >= 0f
            && !GameHelper.instance.sliding
            && enem.isGroundEnemy
            && (enem.specialEffect != SpecialEnemyType.police || !(vY < 0f))
            && enem.specialEffect != SpecialEnemyType.goodPolice
            && enem.specialEffect != SpecialEnemyType.cash
            && enem.specialEffect != SpecialEnemyType.explosive
            && !canGoUnder
            && !inHoneyPot)
        {
            return;
        }

        // Cotton candy kills any enemy that gets past the filter outright, before the
        // invincibility check.
        if (inCottonCandy)
        {
            MissionMaster2.Call("gummyKilledBySweetImpact");
            enem.getSmashed();
            enem.die();
            return;
        }

        if (enem.invincible)
        {
            return;
        }

        touchedEnemy = enem;
        var die = 0;

        // Every accepted contact starts the stomp cooldown and marks attackedSomeone, even when
        // the landing path below picks no target.
        inStompCooldownSteppedOnGummy = true;
        StompCooldown(2);
        attackedSomeone = true;
        if (die == 0)
        {
            if (!victimProxy)
            {
                // With an enemy already hooked, pineapple and a non-held beast land on the
                // newcomer only if its priority is strictly higher. Otherwise it is smashed on the
                // spot, either entering its special effect or paying its cash.
                if (hookEnem != null)
                {
                    if (isPineapple
                        || isBeast && !holdingBackStomp1)
                    {
                        if (enem.priority > hookEnem.priority)
                        {
                            EffectivelyLandOnEnemy(enem);
                        }
                        else
                        {
                            if (enem.specialEffect == SpecialEnemyType.goodPolice
                                || enem.specialEffect == SpecialEnemyType.cash
                                || enem.specialEffect == SpecialEnemyType.airCash
                                || enem.specialEffect == SpecialEnemyType.explosive
                                || enem.specialEffect == SpecialEnemyType.airExplosive)
                            {
                                EnterSpecial(enem);
                            }
                            else
                            {
                                receiveGolds(enem.cashToGive);
                            }

                            enem.getSmashed();
                        }
                    }
                    else
                    {
                        EffectivelyLandOnEnemy(enem);
                    }
                }
                else
                {
                    EffectivelyLandOnEnemy(enem);
                }
            }
        }

        // Infinite-stomp and dupli-dog states also trigger the special effect of any non-plain
        // enemy hit while stomping.
        if (currentState is MainCharStateInfiniteStomp
            || currentState is MainCharStateDupliDog)
        {
            if (stomping)
            {
                if (enem.specialEffect != SpecialEnemyType.none)
                {
                    EnterSpecial(enem);
                }
            }
        }

        // touchedEnemy is cleared under the "nullTouchEnem" key after a delay of 8.
        pup.WaitToDo(() => touchedEnemy = null, 8, "nullTouchEnem");
    }

    private void EffectivelyLandOnEnemy(BasicEnemy enem)
    {
        // In the Manboy state a ground enemy more than 250 units away in the x-y plane is exploded
        // instead of landed on, e.g. one 300 units ahead.
        if (currentState is MainCharStateManboy && enem.isGroundEnemy)
        {
            if (((Vector2)(enem.transform.position - transform.position)).magnitude > 250f)
            {
                enem.getExploded(false);
                return;
            }
        }

        if (enem.isGroundEnemy
            && !GameHelper.instance.sliding)
        {
            // Ground landings are deferred: touched enemies pile up in touchedEnems, and a
            // zero-delay job under "checkEnemyToKill" lands on the highest-priority one. Enemies
            // added before that job runs are all weighed together.
            if (!stomping
                && !fallStomping)
            {
                // A held-back stomp is released before landing on the enemy.
                if (holdingBackStomp1)
                {
                    Unclick(true);
                }

                touchedEnems.Add(enem);
                pup.WaitToDo(() => landOnGummy(checkEnemyToKill()), 0, "checkEnemyToKill");
            }
        }
        else if (!enem.isDead)
        {
            // Air enemies, or ground enemies while sliding, are landed on at once if still alive.
            landOnGummy(enem);
        }
    }

    public void StompOnEnemy(BasicEnemy enem)
    {
        if (fallStomping)
        {
            if (!isBeast)
            {
                MissionMaster2.Call("freeFallStomp");
            }
        }

        hurted = false;
        wasStomping = true;
        playAnim("att1");
        // Pineapple and non-held beast with an active hook either drop the hook for a strictly
        // higher-priority enemy, or nudge the hooked enemy by its own vX. Either way the stomp
        // handling stops there.
        if (isPineapple || isBeast && !holdingBackStomp1)
        {
            if (enem && !(currentState is MainCharStateInfiniteStomp)
                && !(currentState is MainCharStateDupliDog)
                && hookEnem != null
               )
            {
                if (hookEnem == null || enem.priority > hookEnem.priority)
                {
                    if (hookEnem != null)
                    {
                        hookEnem.StopHooked();
                    }

                    hookEnem = null;
                    HookFinish(false);
                    stomping = false;
                    hooking = false;
                    playAnim("att1");
                }
                else
                {
                    if (hookEnem == enem)
                    {
                        enem.x += enem.vX;
                    }
                }

                return;
            }
        }

        // Air enemies become the explosion origin and end the stomp at once. Ground enemies are
        // only recorded, and the shared list is reset by a later WaitToDo.
        if (!enem.isGroundEnemy)
        {
            Explosion.enemsTouched.Add(enem);
            Explosion.origEnem = enem;
            LandStomp();
            return;
        }

        stompedOnSomeone = true;
        Explosion.enemsTouched.Add(enem);
        pup.WaitToDo(Explosion.resetEnemsTouched);
    }

    /// <summary>
    /// Mass attacks skip every state and priority rule and explode the enemy outright.
    /// </summary>
    public void AttackEnemyMass(
        BasicEnemy enem,
        string colIdentity
    ) => enem.getExploded(false);

    private void enterDoorState2()
    {
    }

    private void enterDoorState()
    {
        inDoorMode = true;
        hurted = false;
        if (!stomping)
        {
            if (inNormalState)
            {
                playAnim("attackDoor", false);
            }
        }

        // Entering the door zooms the camera to 1.2 over 0.6 with no delay.
        ZoomTo(1.2f, 0.6f, 0f, Ease.OutQuad);
    }

    private void onGoldenMolePop()
    {
        midExplosion();
        // A third of the drill's horizontal boost, plus a forced big vertical boost whose minimum
        // bounce is 34, 35 or 36.
        receiveHorizontalBoost(GummyStats.drillHorizontal * 0.33f);
        receiveVerticalBoost(
            GummyStats.drillVertical,
            UnityEngine.Random.Range(34, 37),
            true,
            true
        );

        activateBoucaneAfterBurn();
        ZoomTo(0.75f, 0.55f, 1.2f, Ease.OutQuad);
        // Each form ends its stomp its own way: pollo releases the click, pineapple finishes the
        // hook, beast does both. LandStomp always follows.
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

        // The pop revives a dead character: speed is set to 70 before rekindle and the cake
        // ease-through.
        if (isDead)
        {
            generalSpeed = 70f;
            rekindle(false);
            EaseThroughCake();
        }
    }

    private void ResetStateMaybe()
    {
        // Only the pogo and Morbucks states are quit here; other states are left running.
        if (currentState is MainCharStatePogo || currentState is MainCharStateMorbucks)
        {
            QuitSpecial();
        }
    }

    private Vector2 aim(
        Vector3 origin,
        Vector3 target,
        float gravity,
        int time
    )
    {
        // Solves a launch for a fixed number of steps. The gravity term g*t*t/2 - g*t/2 equals
        // g*t*(t-1)/2, the drop when velocity loses g after each of t moves. time must be nonzero;
        // float division by 0 gives infinity or NaN.
        float dx = target.x - origin.x;
        float dy =
            -(target.y - (origin.y - gravity * time * time * .5f + gravity * time * .5f));
        // Example: origin (0,0), target (100,-50), gravity 2, time 10 gives a predicted y of -90,
        // dy = -(-50 + 90) = -40, and a result of (10, -4); the y part comes out negated.
        float vx = dx / time;
        float vy = dy / time;
        return new Vector2(vx, vy);
    }

    public void speedUpdate()
    {
        GameHelper.instance.UpdateDistance();
        var force = particler.forceOverLifetime;
        // Particles are pushed left at 40 times the speed, e.g. -2800 at speed 70, so they trail
        // the run.
        force.x = new ParticleSystem.MinMaxCurve(-generalSpeed * 40);
        if (CakePartManager.currentManager != null)
        {
            CakePartManager.currentManager.fixedUpdate();
        }

        // The dash line drifts left 10 per call, scaled by the local timeline's scale.
        if (dashLine != null)
        {
            dashLine.transform.Translate(-10f * time.timeScale, 0f, 0f, null);
        }
    }

    private void speedUpdate2()
    {
        x += GameHelper.instance.generalSpeed;
        // Position advances by the global speed until willRebound. There it is clamped once, and
        // rebounded stops the door slam from repeating.
        if (x >= willRebound && !rebounded)
        {
            x = willRebound;
            rebounded = true;
            SlamIntoDoor(false);
        }
    }

    private void switchAttack()
    {
        currentAttack = GetNewAtt();
        if (inNormalState && inDoorMode)
        {
            playAnim("attackDoor", false);
        }
    }

    /// <summary>
    /// Picks the touched enemy with the strictly highest priority; on ties the first one added
    /// wins. An empty list returns null, which landOnGummy ignores.
    /// </summary>
    private BasicEnemy checkEnemyToKill()
    {
        BasicEnemy best = null;
        foreach (var touched in touchedEnems)
        {
            if (best)
            {
                if (touched.priority > best.priority)
                {
                    best = touched;
                }
            }
            else
            {
                best = touched;
            }
        }

        // The list is replaced after every check, so each deferred landing only weighs enemies
        // touched since the previous one.
        touchedEnems = new List<BasicEnemy>();
        touchedEnemy = best;
        return best;
    }

    public void receiveVerticalBoost(
        float boost,
        float minBounce = 18f,
        bool isBigBoost = false,
        bool forceBoost = false,
        float bounceAbsorb = 0f,
        bool isExplosive = false
    )
    {
        // For a dead character, stopVerticalFor(-1) restores the vertical updates at once rather
        // than freezing them.
        if (isDead)
        {
            stopVerticalFor(-1);
        }

        // A big boost clears immunity and reports a bounce after a delay of 3. This is scheduled
        // before the cotton-candy return, so it still runs there.
        if (isBigBoost)
        {
            pup.WaitToDo(() =>
                {
                    immune = false;
                    MissionMaster2.Call("bounce");
                }, 3
            );
        }

        if (inCottonCandy)
        {
            return;
        }


        // The actual boost math lives in the current state; isExplosive is not passed on.
        currentState.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
    }

    internal void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = .5f, bool forceBoost = false)
    {
        if (inCottonCandy)
        {
            // In cotton candy, small horizontal boosts (under 5) are dropped unless forced; larger
            // ones still go through.
            if (horizontalBoost < 5 && !forceBoost)
            {
                return;
            }
        }

        if (isDead)
        {
            return;
        }

        currentState.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
    }

    public void landOnGummy(BasicEnemy enem)
    {
        if (enem == null)
        {
            return;
        }

        if (inCottonCandy)
        {
            enem.getSmashed();
            return;
        }

        currentState.OnLandOnGummy(enem);
        // The enemy's special effect is queued only for plain landings, not while stomping or
        // fall-stomping.
        if (!stomping && !fallStomping)
        {
            QueueSpecialEffect(enem);
        }

        enem.getSmashed();
        // A police landing leaves hurted as it was; any other landing clears it.
        if (!enem.isPolice)
        {
            hurted = false;
        }
    }

    public void dieOnPolice(BasicEnemy enem)
    {
        // Police capture: collision and speed are cut first, then endOfRound("police") runs. Its
        // general update cancel is repeated afterwards.
        myColl.enabled = false;
        enem.caught = true;
        generalSpeed = 0f;
        enem.disappear();
        endOfRound("police");
        pup.CancelUpdate();
        y = -550f;
        // Restoring vertical updates re-adds the main update; the current-state slot is then
        // replaced by dieOnPoliceUpdate below.
        stopVerticalFor(-1);
        MainCharState.canControl = false;
        // A chili save skips the capture animation and keeps the camera following.
        if (!savedByChili)
        {
            dieOnPoliceFinish();
            Cameraman.inst.followX = null;
        }


        pup.SetUpdate(dieOnPoliceUpdate, "currentUpdate");
    }

    private void dieOnPoliceUpdate()
    {
        // Upward velocity is zeroed so the character only sinks. At -570 it is clamped and updates
        // are cancelled.
        if (vY > 0)
        {
            vY = 0;
        }

        updateGravity();
        if (y < -570)
        {
            y = -570;
            pup.CancelUpdate();
        }
    }

    private void dieOnPoliceFinish()
    {
        playAnim("copEnd");
        var position = transform.position;
        position.y = -565;
        transform.position = position;
        // Animation event handlers are cleared so the capture clip triggers no gameplay callbacks.
        anim.AnimationEventTriggered = null;
        Puppet.instantiate(
            "MainCharEffects/BoucaneDieOnPolice",
            transform.position + new Vector3(7f, -85, -150));
    }

    public void stopVerticalFor(int time = 5)
    {
        // Both update slots are emptied, which freezes vertical motion.
        pup.SetUpdate(null, "mainUpdate");
        pup.SetUpdate(null, "currentUpdate");
        // A positive time resumes after that delay under "stopVertical". Zero or negative resumes
        // at once and cancels any pending resume.
        if (time > 0)
        {
            pup.WaitToDo(resumeVertical, time, "stopVertical");
        }
        else
        {
            resumeVertical();
            pup.CancelWaitToDo("stopVertical");
        }
    }

    private void resumeVertical()
    {
        pup.SetUpdate(update, "mainUpdate");
        // The current state's update is registered in the Update phase with 0 as the last
        // argument, next to the main update.
        pup.SetUpdate(currentState.OnUpdate, "currentUpdate", UpdatePhase.Update, 0);
    }

    private void endOfRound(string reason)
    {
        AudioController.PauseMusic(0.5f);
        Debrief.debriefStep = 0;
        MissionMaster2.Call("endRun");
        stopFreeFallStompAnim();
        // Any reason containing "Killed" counts as a kill: it blocks the chili bomb and the death
        // scheduling at the end.
        var killed = reason.Contains("Killed");
        GameMaster.allPlaysPuppet.SetUpdate(null, "updateTime");
        // A chili save at the end of the game short-circuits everything: it runs the end cutscene
        // and cancels all of pup's jobs.
        if (savedByChiliInEndGame)
        {
            GameHelper.instance.GameEndCutsceneAfterChili();
            playAnim("finishOnGround");
            pup.CancelEverything();
            return;
        }

        if (reason == "finished")
        {
            GameHelper.instance.EndGamePrepare();
            finished2 = true;
        }

        // The chili bomb is offered only with bombs in Progress, not for rift, stopwatch or kills,
        // not once already saved, and not after the game is finished.
        if ((int) SaveObject
                  .Get<Progress>()
                  .chiliBomb >
            0
            && reason != "rift" && !alreadySavedByChili
            && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FinishedGame) &&
            !killed
            && reason != "stopwatch")
        {
            pup.WaitToDo(() =>
                {
                    if (LastBoss.instance == null)
                      {
                          instance.FocusOnBurritoNoSlomo(1f);
                      }
                      else
                      {
                          instance.centerBurrito3New(2f);
                      }
                    isDeadDefinitive = true;
                    pup.CancelWaitToDo("CompileRun");
                    // The two delays swap in door-stomp mode: focus at 60 then bomb 1 later,
                    // otherwise focus at 1 then bomb 60 later; both total 61.
                    pup.WaitToDo(() => { UseChiliBomb(false); }, inDoor2 && canStompInDoor ? 1 : 60);
                },
                inDoor2 && canStompInDoor ? 60 : 1, "CompileRun2");
        }

        myColl.enabled = false;
        GameMaster.canControl = false;
        pup.CancelUpdate();
        // pup's updates are cancelled just above, so the cake manager's fixed update is kept alive
        // through the global PuppetMaster instead.
        PuppetMaster.SetUpdate(() =>
            {
                if (CakePartManager.currentManager != null)
                {
                    CakePartManager.currentManager.fixedUpdate();
                }
            }, "justToBeSure"
        );
        // A rift ending keeps the current rotation and hurt flag; every other reason resets them.
        if (reason != "rift")
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
            hurted = false;
        }

        fallStomping = false;
        isDead = true;
        QuitSpecial();
        if (reason == "finished")
        {
            playAnim("finishOnGround", true);
        }

        // A finished game always compiles the run after 30, whatever the reason.
        if (GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FinishedGame))
        {
            pup.WaitToDo(CompileRun, 30, "CompileRun");
        }
        else
        {
            if (reason == "rift")
            {
                GameMaster.playerStats.specialEvents.Add(SpecialEvent.NewRift);
                GameMaster.playerStats.specialEvents.Add(SpecialEvent.NewRiftFloor);
            }
            else if (reason == "ground")
            {
                // A ground ending clamps y to floorY each frame and swaps the main update for
                // grinding along the floor.
                pup.SetUpdate(patchForGoThroughFloor, "patchMeUp");
                pup.SetUpdate(grindOnFloor, "mainUpdate");
                playAnim("finishOnGround");
                centerBurrito(2);
            }
            else if (reason == "police")
            {
                vY = 0f;
                centerBurrito(2);
            }
            else if (reason == "cake")
            {
                vY = 0f;
                if (!savedByChili)
                {
                    centerBurrito(2);
                }
            }
            else if (reason == "doorEnd")
            {
                vY = 0f;
                centerBurrito(2);
            }
            else if (reason == "lastBoss" || reason == "stopwatch")
            {
                // For lastBoss and stopwatch the save flag moves into savedByChili2 and is
                // cleared, so the check below schedules the run compile.
                fallStomping = false;
                savedByChili2 = savedByChili;
                savedByChili = false;
            }

            if (!savedByChili && !doNotDie && !killed)
            {
                GameMaster.caller.Call("mainDied");
                if (reason == "rift")
                {
                    GameMaster.caller.Call("RiftEnding");
                    pup.WaitToDo(CompileRun, 30, "CompileRun");
                    if (!inCottonCandy)
                    {
                        pup.SetUpdate(HurtUpdate, "displayUpdate");
                    }
                    else
                    {
                        pup.SetUpdate(null, "displayUpdate");
                    }

                    pup.SetUpdate(BaseUpdate, "mainUpdate");
                }
                else if (reason == "stopwatch")
                {
                    pup.WaitToDo(CompileRun, 90, "CompileRun");
                }
                else if (canStompInDoor && inDoor2 && !inRift)
                {
                    GameMaster.caller.Call("appearBombs");
                    pup.WaitToDo(RemindThatYouCanStompInDoor, 90, "CompileRun23");
                    pup.WaitToDo(CompileRun, 180, "CompileRun");
                }
                else
                {
                    // Default compile delay is 60; the last boss adds 120, giving 180.
                    pup.WaitToDo(CompileRun, 60 + (reason == "lastBoss" ? 120 : 0), "CompileRun");
                }
            }
        }
    }

    private void RemindThatYouCanStompInDoor()
    {
        // Checked again when the reminder fires, since the delay is long and the flag may have
        // changed.
        if (canStompInDoor)
        {
            UI.GetPage("pop_youCanClick").Show(false, false);
        }
    }

    private void patchForGoThroughFloor()
    {
        // Stops the character sinking below floorY by clamping y and zeroing vY.
        if (y < floorY)
        {
            y = floorY;
            vY = 0f;
        }
    }

    public void SpawnMyAllies()
    {
        // Spawns the two forms that are not the current one. Slot 1 appears at once and slot 2
        // after a delay of 20; any form that is neither pollo nor pineapple gets pollo and
        // pineapple.
        int outTime = 20;
        if (isPollo)
        {
            SpawnPineappleAlly(1);
            pup.WaitToDo(() => SpawnBurritoAlly(2), outTime);
        }
        else if (isPineapple)
        {
            SpawnPolloAlly(1);
            pup.WaitToDo(() => SpawnBurritoAlly(2), outTime);
        }
        else
        {
            SpawnPolloAlly(1);
            pup.WaitToDo(() => SpawnPineappleAlly(2), outTime);
        }

        ZoomTo(1f, 1.2f, 0f, Ease.InOutSine);
        // Together with the zoom to 1, the camera rises 100 over 1.2 with the same easing.
        Cameraman.inst.transform
                  .DOMoveY(Cameraman.inst.transform.position.y + 100, 1.2f)
                  .SetEase(Ease.InOutSine);
    }
}
