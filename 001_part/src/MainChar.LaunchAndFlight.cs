using System.Collections.Generic;
using Chronos;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hero's state, and the core of the run that the other parts call: waking as the run's hero,
/// the ring and the launch, the flight (updates, landing, bouncing, stomping), zoom, hurt and hook.
/// </summary>
public partial class MainChar
{
    public static MainChar instance;

    public MainCharState currentState;
    /// <summary>How fast the hero flies over the level, units a 60 fps frame.</summary>
    public float generalSpeed;
    public float strength;
    public float speedAdd;
    public float bounceLvlNorm;
    public float bodybuilding = 1f;
    public FakeCollider myColl;
    public float originalRadius;
    public float shadowScale = 1f;
    public Shadow shadow;
    [System.NonSerialized]
    public DashLine dashLine;
    public StompHud stompHud;
    public float stompPoints;
    [System.NonSerialized]
    public GameObject erika;
    [System.NonSerialized]
    public AudioObject music;
    public GlobalClock clock;
    public ParticlePuppet pPup;
    public ParticleSystem[] arrayOfCakeParticles = new ParticleSystem[6];
    public ParticleSystem[] arrayOfCakeParticles_Inf = new ParticleSystem[6];
    [System.NonSerialized]
    public AudioObject cakeLoop;
    public ParticleSystem particler;
    public Vector3 particlerPos;
    [System.NonSerialized]
    public ParticleSystem boucaneAfterBurn;
    [System.NonSerialized]
    public ParticleSystem boucaneFinishSlide;
    public Transform AnchorBoucaneAfterBurn;
    public Transform AnchorBoucaneFinishSlide;
    [System.NonSerialized]
    public GameObject bestDistanceSymb;
    public tk2dSpriteAnimator freeFallStompAnimator;
    public GameObject biancaFlames;
    public GameObject biancaCart;
    public GameObject biancaHelmet;
    public GameObject biancaBlissHair;
    public GameObject biancaBlissHair2;
    public GameObject AnchorFlameMoto;
    public GameObject honeyHands;
    public GameObject bullRocket;
    [System.NonSerialized]
    public Stack<GameObject> currencyStack;
    [System.NonSerialized]
    public Signal lastEcho;

    public bool isBison = true;
    public bool isPollo;
    public bool isPineapple;
    public bool isBeast;
    public bool isPaparazzi;

    public bool isDead;
    public bool isDeadToMe;
    public bool isDeadDefinitive;
    public bool debriefing;
    public bool finished3;
    public bool called;
    public bool hurted;
    public bool immune;
    public bool doNotDie;
    public bool stomping;
    public bool wasStomping;
    public bool fallStomping;
    public bool stompedOnSomeone;
    public bool holdingBackStomp1;
    public bool inStompCooldownSteppedOnGummy;
    public bool hooking;
    [System.NonSerialized]
    public BasicEnemy hookEnem;
    [System.NonSerialized]
    public BasicEnemy touchedEnemy;
    public bool justTouchedOne;
    public bool touchedOpponent;
    public bool perfectLaunch;
    public bool attackedSomeone;
    public bool switchedAttack;
    public int currentAttack;
    public bool rolling;
    public bool sustainingAir;
    public bool slowingFall;
    public bool alreadyParticling;
    public bool alreadyParticling2;
    public bool isThereBoucaneAfterBurn;
    public bool inRift;
    public bool inDoorMode;
    public bool inDoor2;
    public bool canStompInDoor;
    public float stompInDoor;
    public bool slammedInDoor;
    public bool rebounded;
    public float willRebound;
    public bool onLastBoss;
    public bool onLastBoss2;
    public bool savedByChili2;
    public bool savedByChiliInEndGame;
    public bool alreadySavedByChili;
    public bool usedChiliOnDoorEntry;
    public bool stoppedByPolice;
    public bool maybeTooMuchCurrency;
    public bool lastSpawnedCurrency;
    public float cakeRemoveSlow;
    public bool _inCottonCandy;
    public bool inCotton2;
    public bool inCotton3;
    public bool inHoneyPot;
    public bool canGoUnder;
    public bool erikaBounce2;
    public bool setWantedSpeed;
    public float wantedSpeed;
    public float groundHeightMod;
    public bool zoomLocked;
    public bool wasUnderground;
    public bool infiniteStomp;
    public bool dontClampHeight;
    public int numDiamonds;
    public float _myKick;
    public float initx;
    public float initZ;
    /// <summary>The ground's height: the hero lands there.</summary>
    public float floorY = -570f;

    /// <summary>Launch speed of a run without a ring opponent to hit.</summary>
    const float launchWithoutOpponent = 60f;
    /// <summary>The push of Morbucks' rocket blast.</summary>
    const float morbucksBlast = 30f;
    /// <summary>Speed under which a landing ends the round.</summary>
    const float stopSpeed = 10f;

    public bool inCottonCandy
    {
        get { return _inCottonCandy; }
        set { _inCottonCandy = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        MainCharState.myChar = this;
        MainCharState.pup = pup;
        myColl = col;
        originalRadius = myColl.radius;
        initx = myTrans.position.x;
        initZ = myTrans.position.z;
        clock = GlobalClock.theClock;
        // The upgrades bought, as the run reads them.
        strength = CharacterStats.strength;
        speedAdd = CharacterStats.speedAdd;
        bounceLvlNorm = CharacterStats.bounceLvlNorm;
        if (pPup == null)
        {
            pPup = GetComponent<ParticlePuppet>();
        }
        if (shadow == null)
        {
            shadow = GetComponentInChildren<Shadow>();
        }
        // Found now: at the end it is let go of.
        spr = spr;
        for (int i = 0; i < arrayOfCakeParticles.Length; i++)
        {
            // The six bursts of cake the hero throws while carving, under him where not given.
            if (arrayOfCakeParticles[i] == null)
            {
                arrayOfCakeParticles[i] = myTrans.Find("cakeParticles" + i).GetComponent<ParticleSystem>();
            }
            if (arrayOfCakeParticles_Inf[i] == null)
            {
                arrayOfCakeParticles_Inf[i] = myTrans.Find("cakeParticlesInf" + i).GetComponent<ParticleSystem>();
            }
        }
    }

    /// <summary>
    /// Sent by the puppet at the hero's first frame: he waits in the ring, pulled back on the
    /// ropes, until the player taps.
    /// </summary>
    public override void OnInstantiate()
    {
        base.OnInstantiate();
        pup.SetUpdate(null, "mainUpdate");
        GameMaster.caller.Listen("nextDoor", enterDoorState);
        Cameraman.inst.toFollow = myTrans;
        Cameraman.inst.wantedPosition = defaultCamPos;
        currentState = new MainCharStateNormal();
        if (!called)
        {
            NewCharCalled();
        }
    }

    /// <summary>The hero is in the ring: a tap sends him against the opponent.</summary>
    private void BeginBeginGame()
    {
        ropePhase1 = true;
        isDead = false;
        generalSpeed = 0f;
        vY = 0f;
        y = floorY;
        playAnim("rope", true);
        // He holds still on the ropes: the state's forces wait for the launch.
        pup.SetUpdate(null, "currentUpdate");
        GameMaster.canControl = true;
        MainCharState.canControl = true;
        // The chili bomb owned waits beside the hero in the ring, to save him once in the run.
        if (SaveObject.Get<Progress>().chiliBomb > 0)
            Puppet.instantiate("MainCharEffects/ChiliBomb", transform.position);
        // So does the tacorazzi with a pepper owned, once the opponent's start has cleared its ready.
        if (SaveObject.Get<Progress>().paparazziPepper > 0)
            pup.WaitToDo(BringTacorazzi, 1);
        GameMaster.caller.Call("BeginGame");
    }

    /// <summary>The tacorazzi comes into the ring once the session's music plays: it fades that music out.</summary>
    private void BringTacorazzi()
    {
        if (!ropePhase1)
            return;
        if (AudioController.GetCurrentMusic() == null)
            pup.WaitToDo(BringTacorazzi, 1);
        else
            Puppet.instantiate("MainCharEffects/Tacorazzi", transform.position);
    }

    /// <summary>The player let go of the ropes: against the opponent, or off at once without one.</summary>
    private void FinishRopePhase1()
    {
        ropePhase1 = false;
        GameMaster.caller.Call("LaunchBegin");
        // A launch on the photo calls the tacorazzi back: it swoops in on the opponent.
        if (isPaparazzi)
            GameMaster.caller.Call("paparazziPlease");
        if (BasicRingOpponent.inst == null)
        {
            OnLaunch(launchWithoutOpponent, "normal");
        }
        else
        {
            // He runs at the opponent along the ring's floor: the flight (and its landing) begins
            // with the launch the opponent's touch gives.
            vX = launchWithoutOpponent;
            pup.SetUpdate(() => x += vX * tm.timeScale, "mainUpdate");
            pup.SetUpdate(BaseUpdate, "baseUpdate", UpdatePhase.Late);
        }
    }

    /// <summary>Launched at speed launchPower: the flight and the run begin.</summary>
    private void OnLaunch(float launchPower, string type)
    {
        vX = 0f;
        generalSpeed = launchPower;
        vY = launchPower * 0.75f;
        isLaunching = true;
        currentAttack = GetNewAtt();
        playAnim("launch" + type, true);
        GameMaster.caller.Call("launch");
        MissionMaster2.Call("launch");
        ManageLaunchLimitation();
        CheckIfNewUnlockStartLaunch();
        GameHelper.instance.speedometer.SetMaxSpeed(launchPower);
        if (!SaveObject.Get<Progress>().hasLaunched)
        {
            SaveObject.Get<Progress>().hasLaunched = true;
            GameHelper.instance.spawnerBasic.Begin2();
        }
        GameHelper.instance.BeginSpawn(0, GameHelper.instance.distance);
        resumeVertical();
        pup.SetUpdate(speedUpdate, "SpeedUpdate", UpdatePhase.Late);
        pup.SetUpdate(BaseUpdate, "baseUpdate", UpdatePhase.Late);
        BeginStompControl();
    }

    /// <summary>The flight's move (the state's update gives the forces), and the landing.</summary>
    public override void update()
    {
        myTrans.position += new Vector3(vX, vY, 0) * tm.timeScale * Time.smoothDeltaTime / 0.016666f;
        if (isLaunching && vY < 0f)
        {
            isLaunching = false;
        }
        if (!canGoUnder && y <= floorY + groundHeightMod && vY <= 0f)
        {
            y = floorY + groundHeightMod;
            currentState.OnLand();
        }
    }

    /// <summary>After each move: the hero's touches (enemies, bags, doors' items), and the camera.</summary>
    private void BaseUpdate()
    {
        if (myColl.enabled)
        {
            myColl.CheckCollisions();
        }
        if (!dontClampHeight && y > skyPosY)
        {
            y = skyPosY;
            vY = Mathf.Min(vY, 0f);
        }
    }

    private void BeSureLa()
    {
        if (!isDead && generalSpeed <= 0f)
        {
            endOfRound("ground");
        }
    }

    /// <summary>On the ground: a bounce while fast enough, else the round ends there.</summary>
    public void OnLand()
    {
        if (isDead)
        {
            vY = 0f;
            return;
        }
        if (stomping)
        {
            LandStomp();
        }
        if (generalSpeed < stopSpeed)
        {
            generalSpeed = 0f;
            vY = 0f;
            endOfRound("ground");
            return;
        }
        currentState.BounceOnGround();
    }

    /// <summary>A bounce on the ground: speed is lost in the impact, height is given back (a stomp's bounce is kept).</summary>
    public void BounceOnGround()
    {
        generalSpeed *= 0.8f;
        vY = Mathf.Max(vY, calcFinalRebound(18f, 0f));
        MissionMaster2.Call("bounceOnGround");
        playAnim("att" + currentAttack + "Impact");
        EndBounce();
    }

    /// <summary>What a fall gives back: the fall speed less what the impact absorbs, at least minBounce.</summary>
    public float calcFinalRebound(float minBounce, float bounceAbsorb, bool withBounceLevel = true)
    {
        float level = withBounceLevel ? bounceLvlNorm : 0f;
        return Mathf.Max(-vY * (0.6f + level * 0.1f) - bounceAbsorb, minBounce + level * 12f);
    }

    public void EndBounce()
    {
        stomping = false;
        fallStomping = false;
        switchedAttack = false;
    }

    /// <summary>The player's tap: out of the ropes, else a stomp down while flying.</summary>
    public void TryToStompOnInput()
    {
        if (!GameMaster.canControl || isDead)
        {
            return;
        }
        if (ropePhase1)
        {
            FinishRopePhase1();
            return;
        }
        if (stomping || inStompCooldownSteppedOnGummy)
        {
            return;
        }
        stomping = true;
        wasStomping = false;
        vY = Mathf.Min(vY, 0f) - 40f;
        playAnim("stompGo", true);
        MissionMaster2.Call("stompInput");
        MissionMaster2.Call("startStomp");
        GameMaster.caller.Call("stompInput");
    }

    private void BeginStompControl()
    {
        MainCharState.canControl = true;
        inStompCooldownSteppedOnGummy = false;
    }

    public void StompCooldown(int frames)
    {
        pup.WaitToDo(() => { inStompCooldownSteppedOnGummy = false; }, frames, "stompCooldown");
    }

    /// <summary>A stomp ends on what it hit: a big bounce, and its blast.</summary>
    private void LandStomp()
    {
        stomping = false;
        fallStomping = false;
        wasStomping = true;
        receiveVerticalBoost(12f, 30f, true);
        Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30)).GetComponent<Explosion>().init2();
        currentState.LandStomp();
        pup.WaitToDo(() => { wasStomping = false; MissionMaster2.Call("stompFinished"); }, 2, "wasStomping");
    }

    /// <summary>A stance of the normal state, at random: the next landing's animation.</summary>
    public int GetNewAtt()
    {
        return Random.Range(1, 4);
    }

    private void ChangeNormalStance(tk2dSpriteAnimator animator = null, tk2dSpriteAnimationClip clip = null)
    {
        currentAttack = GetNewAtt();
        playAnim("att" + currentAttack);
    }

    private void stopFreeFallStompAnim()
    {
        if (freeFallStompAnimator)
        {
            freeFallStompAnimator.Stop();
        }
    }

    /// <summary>The camera zooms to zoom in time, and back to the regular zoom after resetTime.</summary>
    public void ZoomTo(float zoom, float time, float resetTime = 0f, Ease ease = Ease.OutQuad, float zLock = -1f)
    {
        if (zoomLocked && zLock < 0f)
        {
            return;
        }
        tk2dCamera cam = GameHelper.instance.camera.tk2dCam;
        GameMaster.allPlaysPuppet.Tween("zoom", DOTween.To(() => cam.ZoomFactor, z => cam.ZoomFactor = z, Mathf.Max(zoom, cam.minZoom), time).SetEase(ease));
        if (resetTime > 0f)
        {
            GameMaster.allPlaysPuppet.WaitToDo(() => ZoomTo(regularZoom, time), Mathf.RoundToInt(resetTime * 60), "zoomBack");
        }
    }

    /// <summary>As ZoomTo, whatever the lock.</summary>
    public void ZoomTo2(float zoom, float time, float resetTime = 0f, Ease ease = Ease.OutQuad, float zLock = -1f)
    {
        bool locked = zoomLocked;
        zoomLocked = false;
        ZoomTo(zoom, time, resetTime, ease, zLock);
        zoomLocked = locked;
    }

    /// <summary>Hurt: knocked back and shaken; for a while it can't be hurt again.</summary>
    public void OnHurt(bool byPolice)
    {
        hurted = true;
        immune = true;
        playAnim(byPolice ? "hurtPolice" : "hurt", true);
        pup.WaitToDo(() => { immune = false; }, 30, "immune");
    }

    /// <summary>While dead, the hero tumbles to a stop.</summary>
    private void HurtUpdate()
    {
        myTrans.Rotate(0f, 0f, vR * tm.timeScale);
        vR *= 0.95f;
    }

    /// <summary>Pollo and the Beast hold their stomp while pressed: letting go releases it.</summary>
    public void Unclick()
    {
        Unclick(false);
    }

    public void Unclick(bool forced)
    {
        if (holdingBackStomp1)
        {
            holdingBackStomp1 = false;
            if (!forced)
            {
                TryToStompOnInput();
            }
        }
    }

    /// <summary>The hook lets go of its enemy.</summary>
    private void HookFinish(bool pulled = false)
    {
        hooking = false;
        if (hookEnem)
        {
            hookEnem.StopHooked();
            hookEnem = null;
        }
        finishHookUpdates();
    }

    private void finishHookUpdates()
    {
        pup.CancelUpdate("hookUpdate");
    }

    private void cancelFloat()
    {
        pup.CancelUpdate("polloFlap");
        sustainingAir = false;
    }

    /// <summary>Off Erika's back (the ally who carries the hero), with the speed he has.</summary>
    public void GetOffErika(bool jump, float newVY)
    {
        if (!erikaBounce2)
        {
            return;
        }
        erikaBounce2 = false;
        if (erika)
        {
            erika.SetActive(false);
        }
        vY = jump ? Mathf.Max(newVY, 20f) : newVY;
    }

    public void SetvYAfter(float newVY)
    {
        pup.WaitToDo(() => { vY = newVY; }, 1, "prevVY");
    }

    /// <summary>The best distance so far is marked on the level, for the hero to pass.</summary>
    private void StartBestDist()
    {
        long best = SaveObject.Get<Progress>().bestDistance;
        if (best <= 0)
        {
            return;
        }
        bestDistanceSymb = Puppet.instantiate("MainCharEffects/bestDistance", new Vector3(best - GameHelper.instance.distance, floorY, initZ));
        bestDistanceSymb.transform.parent = GameHelper.instance.levelContainer;
    }

    /// <summary>The stomp mini game's blast around the hero.</summary>
    public void StompExplosionMiniGame()
    {
        midExplosion();
    }

    /// <summary>A log of the Kirby state hit the hero: stunned, he drops.</summary>
    public void GetHurtByLog()
    {
        OnHurt(false);
        vY = Mathf.Min(vY, 0f);
    }

    public void EndHurtByLog()
    {
        hurted = false;
        ChangeNormalStance();
    }
    /// <summary>The hero is thrown back by amount, held there, then back in place.</summary>
    public void Kickback(float amount, float timeOut, float timeHold, float timeBack, Ease easeOut, Ease easeBack)
    {
        pup.Tween("kickback",
            DOTween.To(() => myKick, k => myKick = k, amount, timeOut).SetEase(easeOut),
            DOTween.To(() => myKick, k => myKick = k, 0f, timeBack).SetEase(easeBack).SetDelay(timeOut + timeHold));
    }

    /// <summary>A stomp puck reached the stomp gauge: its points are the hero's.</summary>
    public void sompHudFeedback(float stomp)
    {
        stompPoints += stomp;
        stompHud.val = stompPoints;
        MissionMaster2.Call("rocketSlamRefill");
    }

    /// <summary>Morbucks' rocket blew up with the hero in its blast: thrown up and on.</summary>
    public void ExplodedMorbucks()
    {
        receiveVerticalBoost(morbucksBlast, morbucksBlast, true, true);
        receiveHorizontalBoost(morbucksBlast * 0.5f, 0.33f, true);
        midExplosion();
    }

    /// <summary>The rocket blew up away from the hero: the blast shakes the screen only.</summary>
    public void ExplodedMorbucksNope()
    {
        GameHelper.instance.shaker.Shock(0.2f, new Vector2(30f, 30f), 9, 0.1f);
    }

    /// <summary>Sent at the last boss: alive, touchable, no stomp or hurt left over.</summary>
    public void PrepForLastBossHit()
    {
        isDead = false;
        hurted = false;
        stomping = false;
        fallStomping = false;
        myColl.enabled = true;
        myTrans.rotation = default(Quaternion);
    }

    /// <summary>The last boss holds the hero: his speed no longer moves the level.</summary>
    public void NoSpeedUpdateYet()
    {
        pup.SetUpdate(null, "SpeedUpdate");
        generalSpeed = 0f;
    }

    /// <summary>The last boss hit back.</summary>
    public void Ugh()
    {
        OnHurt(false);
        Kickback(200f, 0.12f, 0.04f, 0.32f, Ease.OutCubic, Ease.InOutQuad);
    }
}
