/*
 * Runs a click-timed catching minigame as a special state of the main character. The character
 * hovers while the player clicks: a click eats the oldest pending KirbyToCatch, registered through
 * AddCanBeCaught, or, if none is pending, it plays an empty bite that pauses clicking. A miss, or
 * the state finishing, starts a debrief. The debrief saves the catch count as currentScore, merges
 * it into the saved three-entry score table, moves the character onto the UI camera and counts the
 * score up with log icons. The "EndBaybeeDebrief" event then brings the character back to the
 * world camera, turns the icons into a cash bag and quits the state.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class MainCharStateKirby : MainCharState {
    /// <summary>
    /// Target hover height. It stays 0 until SetMyY runs, and OnUpdate skips its height correction
    /// while it is 0.
    /// </summary>
    float myY;

    /// <summary>
    /// Clicks need both flags: canClick is cleared by empty bites and misses, and canClick2 is set
    /// once, by SetMyY.
    /// </summary>
    bool canClick = false;
    bool canClick2 = false;
    bool finished;
    bool succeeded;
    bool munching;
    bool finishing;

    float _flameSize;
    bool ready;
    bool crashing;
    TomatoCounter counter;

    int catches;
    /// <summary>
    /// Static; set to the catch count when the debrief starts and later used for the mission value
    /// and the cash bag amount.
    /// </summary>
    public static int currentScore = 0;
    bool debrief;
    int numberShown;
    int currentScorePosition;
    /// <summary>
    /// Pending catchables in the order they were added; SuccessMunch always takes index 0.
    /// </summary>
    List<KirbyToCatch> myToCatches = new List<KirbyToCatch>();
    /// <summary>
    /// Nothing in this class changes this phase, so the hover speed in OnUpdate depends only on the
    /// catch count.
    /// </summary>
    float sinePhase1 = 0.5f;
    
    /// <summary>
    /// World position saved before the move onto the UI camera; EndDebrief restores it.
    /// </summary>
    Vector3 previousPos;
    /// <summary>
    /// Base scale for the per-frame rescale, so repeated updates scale from a fixed value instead
    /// of compounding.
    /// </summary>
    Vector3 previousScale;
    Vector3 previousPos2;
    GameObject thrower;

    /// <summary>
    /// Number of log icons already placed; UpdateScrollingOfPoints compares it with numberShown.
    /// </summary>
    int numBuchesDisplayed;

    public override void OnStart() {
        MissionMaster2.Call("startSpecial");
        GameHelper.instance.hasAlreadyPlayedCookinator = true;
        AudioController.Play("BB3_SFX_Wizard_Activate");
        canClick = true;
        canClick2 = false;
        myChar.inNormalState = false;
        base.OnStart();
        myChar.playAnim("cookinator", true);
        SpawnThrower();
        myChar.repositionCam(new Vector2(myChar.defaultCamPos.x, 300+0), 0.1f, Ease.OutQuad);
        myChar.SetvYAfter(Random.Range(38,43));
        
        finished = false;
        succeeded = false;

        // The tutorial popup shows only if neither the run's special events nor the saved progress
        // record a first sighting; both are then marked.
        if (!GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstKirbyHit) && !SaveObject.Get<Progress>().sawKirby)
        {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstKirbyHit);
            SaveObject.Get<Progress>().sawKirby = true;
            MainCharState.pup.WaitToDo(delegate
            {
                UI.GetPage("pop_tutoCookinator").Show(false, false);
            }, 15, null, UpdatePhase.Update, 0);
        }

        ready = false;
        priority = 1000;
        myChar.bullRocket.SetActive(true);
        counter = null;
        catches = 0;

        // myY is reset to 0 so OnUpdate doesn't pull toward a stale height; SetMyY captures the
        // real height after a delay of 40.
        myChar.vY = 0;
        myY = 0;
        pup.WaitToDo(SetMyY, 40);

        // Dips 150 units down in 0.2 s, then eases back to the starting height, starting once the
        // dip ends.
        float startY =  myChar.transform.position.y;
        pup.Tween("goDown", 
            myChar.transform.DOMoveY(startY-150, 0.2f).SetEase(Ease.OutQuad),
            myChar.transform.DOMoveY(startY, 0.4f).SetEase(Ease.InOutSine).SetDelay(0.2f));
    }

    void SetMyY() {
        myY = myChar.transform.position.y;
        KirbyToCatch.yToAim = myChar.transform.position.y;
        canClick2 = true;
    }

    void SpawnThrower() {
        thrower = Puppet.instantiate("enemies/KirbyThrower", new Vector3(myChar.x-400, myChar.y, MainChar.instance.transform.position.z-0.6f));
    }

    internal void MissedOne(KirbyToCatch kirbyToCatch) {
        // Cancelling the cooldown keeps a pending Reenable from turning clicks back on after a
        // miss.
        pup.CancelWaitToDo("flapCooldown");
        canClick = false;
        crashing = true;
        GameMaster.caller.Call("MissedOneTomate");
        if (!finishing) {
            finishing = true;
        }

        AudioController.Play("gummy_squash", 3);
        myChar.playAnim("cookinatorJammed", true);
        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/KirbyAxePart", 15, 25, -5, 10, false, 0);
        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/KirbyTriceraPart", 0, -25, 0, -20, false, 0.01f);
        myChar.bullRocket.SetActive(false);
        // The debrief flag makes sure a second miss, or OnFinish, doesn't start another debrief.
        if (!debrief) {
            myChar.vY = 20;
            myChar.GetHurtByLog();
            StartDebrief();  
        }
    }

    /// <summary>
    /// Stops any empty-bite dip so it can't move the character while the character is rebuilt on
    /// the UI camera.
    /// </summary>
    void StartDebrief() {
        pup.CancelTween("punchDown");

        GameMaster.caller.Listen("newHiScore", OnNewHiScore);
        myChar.SlowMoFade(0, 10, 0.5f, 0.1f);
        
        myChar.ZoomTo2(1.3f, 0.55f, 1.2f, Ease.OutQuad, -1);

        currentScore = catches;
        UI.GetPage("sc_BaybeeDebrief").Show(false, false);

        debrief = true;
        Progress pg = SaveObject.Get<Progress>();
        
        // Walks i = 3, 2, 1 against highScores[2], [1], [0], keeping the lowest index the score
        // beats. With scores 50, 30, 10 and a score of 35, the position goes 2, then 1, and 50
        // isn't beaten, so the result is 1. A tie doesn't count, and 4 means no entry was beaten.
        int i = 4;
        currentScorePosition = 4;
        while (i-- > 1) {
            int highScore = pg.highScores[i - 1];
            if (currentScore > highScore) {
                currentScorePosition = i-1;
            }
            UI.Get<TextMeshPro>(i + "PlaceName").text = pg.highScoresNames[i- 1];
            UI.Get<TextMeshPro>(i + "PlaceScore").text = highScore.ToString();
        }

        // Inserting at the position and dropping index 3 keeps three entries: 50, 30, 10 with 35
        // at position 1 becomes 50, 35, 30.
        if (currentScorePosition < 4) {
            pg.highScoresNames.Insert(currentScorePosition, "YOU");
            pg.highScoresNames.RemoveAt(3);

            pg.highScores.Insert(currentScorePosition, currentScore);
            pg.highScores.RemoveAt(3);
        }

        GameMaster.caller.Listen("EndBaybeeDebrief", EndDebrief);
        UI.Get<TextMeshPro>("youPlaceScore").text = "SCORE: 0";

        UI.Get("HiScoreBaybee").gameObject.SetActive(false);
        UI.Get("ScoreBaybee").gameObject.SetActive(false);
        UI.Get("tapToContinueBaybee").gameObject.SetActive(false);
        UI.Get("youPlaceScore").gameObject.SetActive(false);
        UI.Get("LeaderboardBaybeeDebrief").gameObject.SetActive(false);
        
        numberShown = 0;
        
        // Both waits run on the no-time puppet, so the slow-motion fade above doesn't stretch
        // them.
        GameMaster.allPlaysPuppetNoTime.WaitToDo(() => {
            UI.GetPage("sc_BaybeeDebrief").Show(false, false);
        }, 20);
        GameMaster.allPlaysPuppetNoTime.WaitToDo(Debrief01, 70);

        // we need to put Kirby in UI camera in a way that looks like as it was before!!
        previousPos = myChar.transform.position;
        previousScale = myChar.transform.lossyScale;
        
        Cameraman.inst.StopAll();
        myChar.dontClampHeight = true;
        // Pushes the character 300 units toward the camera and moves it and all its children to
        // layer 5, the layer used while it is drawn over the debrief.
        myChar.transform.Translate(new Vector3(0, 0, -300));
        SetlayerRecursively(myChar.transform.gameObject, 5);
        
        // Maps the character's screen spot on the world camera to the same spot on the UI camera,
        // so it seems to stay in place.
        FromOneCameraToTheOther(myChar.transform, Cameraman.inst.cam, UI.camera, true);
        // Scale is recomputed on every update because the world camera's zoom can still be
        // changing.
        GameMaster.allPlaysPuppetNoTime.SetUpdate(UpdateCharacterScalePos, "updateCharacterScalePos");
    }

    void UpdateCharacterScalePos() {
        FromOneCameraToTheOther2(previousPos, myChar.transform,Cameraman.inst.cam, UI.camera);
    }

    void Debrief01() {
        UI.Get("youPlaceScore").gameObject.SetActive(true);
        
        // Counts numberShown from 0 up to currentScore at 0.1 s per point, so 20 catches take 2 s
        // after the 0.3 s delay. Each step adds icons, and the end of the count moves on to the
        // leaderboard.
        GameMaster.allPlaysPuppetNoTime.Tween("scroll", 
            DOTween.To(() => numberShown, x => numberShown = x, currentScore, currentScore * 0.1f)
                .SetEase(Ease.Linear)
                .OnComplete(DebriefStep15)
                .OnUpdate(UpdateScrollingOfPoints).SetDelay(0.3f));        
    }

    void DebriefStep15() {
        GameMaster.allPlaysPuppet.CancelWaitToDo("waitSlowMo");
        DebriefStep2();
    }
    
    void OnNewHiScore() {
        myChar.playAnim("cookinatorUnjammed", true);
        var log = Puppet.instantiate("enemies/KirbyDebriefLog").transform;
        log.position = myChar.transform.position + new Vector3(16.5f, 31.5f, -300);
        // The log is placed at a fixed offset from the character, 300 units toward the camera, and
        // tilted by -133 degrees from the character's rotation.
        log.rotation = Quaternion.Euler(myChar.transform.rotation.eulerAngles + new Vector3(0, 0, -133));
    }
    
    /// <summary>
    /// Reverses StartDebrief: restores the layer, position, scale and camera, removes both
    /// listeners and resets the time scale. It then quits the special state, keeping the current
    /// animation, and launches the character up and forward with a full spin.
    /// </summary>
    void EndDebrief() {
        MergeLogs();
        MissionMaster2.Set("baybeeLogCut", currentScore);
        Cameraman.inst.ResumeAll();
        SetlayerRecursively(myChar.transform.gameObject, 0);
        myChar.EndHurtByLog();
        myChar.transform.position = previousPos;
        GameMaster.allPlaysPuppetNoTime.SetUpdate(null, "updateCharacterScalePos");
        myChar.dontClampHeight = false; 
        myChar.transform.localScale = new Vector3(1, 1, 1);
        GameMaster.caller.CancelListen("EndBaybeeDebrief", EndDebrief);
        GameMaster.caller.CancelListen("newHiScore", OnNewHiScore);
        MainChar.instance.changeTimeScale(1,0);
        string oldAnim = myChar.currentAnim;
        myChar.QuitSpecial();
        myChar.playAnim(oldAnim);
        myChar.receiveVerticalBoost(5f, Random.Range(10, 15), true, true);
        myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal*0.2f, 0.5f, true);
        myChar.transform.DORotate(new Vector3(0, 0, 360), 0.75f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
    }

    void MergeLogs() {
        // With no catches there are no icons to merge and no cash bag to spawn.
        if (currentScore == 0)
        {
            return;
        }
        var logsCounter = UI.Get("LogsCounter").transform;
        var gatherPos = logsCounter.transform.position;
        int i = logsCounter.childCount;

        // Going from the last child to the first keeps the remaining indices valid while each icon
        // is unparented.
        while (i-->0) {
            var icon = logsCounter.GetChild(i);
            icon.parent = null;
            // Only child 0 spawns the cash bag, after its move ends, and is pooled 2 later; the
            // other icons are pooled as soon as they arrive.
            if (i == 0) {
                icon.DOMove(gatherPos, 0.35f).SetEase(Ease.InBack).SetDelay(0.33f).OnComplete(delegate {
                    SpawnLogAsCashbag(icon);
                    PuppetMaster.WaitToDo(icon.GetComponent<Puppet>().Pool, 2);
                });
                
            }
            else {
                icon.DOMove(gatherPos, 0.35f).SetEase(Ease.InBack).SetDelay(0.33f).OnComplete(icon.GetComponent<Puppet>().Pool);
            }
            
            icon.DOScale(2, 0.35f).SetEase(Ease.InQuad).SetDelay(0.33f);
        }
    }

    void SpawnLogAsCashbag(Transform logs) {
        // Converts the icon's UI-camera position to world coordinates, then places the bag at the
        // world camera's x, 100 units in front of the character. The bag is worth airCashGummy ×
        // 0.2 × currentScore.
        var bagPos = FromOneCameraToTheOther(logs.position, UI.camera, Cameraman.inst.cam);
        bagPos.z = myChar.z-100;
        bagPos.x = Cameraman.inst.transform.position.x;
        Puppet.instantiate("MainCharEffects/LogLikeCashbag", bagPos).GetComponent<CashBag>().money = GummyStats.airCashGummy*0.2f*currentScore;
    }
    
    public void  FromOneCameraToTheOther(Transform t, Camera c1, Camera c2, bool doScale = true) {
        
        var originalPosFromCameraman = c1.WorldToViewportPoint(t.position);
        Debug.Log("originalPosFromCameraman: " + originalPosFromCameraman);
        // With the screen mirrored, viewport x is flipped (0.2 becomes 0.8) so the point lands on
        // the same visible side.
        if (GameHelper.instance.reverseScreen)
        {
            originalPosFromCameraman.x = 1 - originalPosFromCameraman.x;
        }
        Vector3 originalPosFromUICamera = c2.ViewportToWorldPoint(originalPosFromCameraman);
        Debug.Log("originalPosFromCameraman: " + originalPosFromUICamera);
        // The depth is fixed at -1650 instead of the converted depth.
        originalPosFromUICamera.z = -950-700;
        t.position = originalPosFromUICamera;
        
        // Calculate how far away from the camerman cam is scaled the object and replicate in other cam.
        if (doScale)
        {
            // The zoom ratio between the two cameras, times an extra 1.25, keeps the apparent
            // size. With zooms of 2 and 1, a scale of 1 becomes 2.5.
            float scaledBy = c1.GetComponent<tk2dCamera>().ZoomFactor / c2.GetComponent<tk2dCamera>().ZoomFactor;
            t.localScale = new Vector3(t.localScale.x * scaledBy*1.25f, t.localScale.y * scaledBy*1.25f, 1);
        }
    }
    
    /// <summary>
    /// Same viewport mapping as the Transform version, but it returns the point, keeps the input's
    /// z and changes no scale.
    /// </summary>
    public Vector3 FromOneCameraToTheOther(Vector3 v, Camera c1, Camera c2) {
        float z = v.z;
        var originalPosFromCameraman = c1.WorldToViewportPoint(v);
        if (GameHelper.instance.reverseScreen)
        {
            originalPosFromCameraman.x = 1 - originalPosFromCameraman.x;
        }
        Vector3 originalPosFromUICamera = c2.ViewportToWorldPoint(originalPosFromCameraman);
        originalPosFromUICamera.z = z;
        return originalPosFromUICamera;
    }
    
    /// <summary>
    /// Sets the scale from previousScale and the current zoom ratio; the reference position is not
    /// read.
    /// </summary>
    public void  FromOneCameraToTheOther2(Vector3 reference, Transform t, Camera c1, Camera c2) {
        
        // Calculate how far away from the camerman cam is scaled the object and replicate in other cam.
        float scaledBy = c1.GetComponent<tk2dCamera>().ZoomFactor / c2.GetComponent<tk2dCamera>().ZoomFactor;
        t.localScale = new Vector3(previousScale.x * scaledBy*1.25f, previousScale.y * scaledBy*1.25f, 1);
    }
    
    /// <summary>
    /// Assigns the layer to the object and then, depth-first, to every descendant.
    /// </summary>
    private static void SetlayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        var i = go.transform.childCount;

        while (i-->0)
        {
            SetlayerRecursively(go.transform.GetChild(i).gameObject, layer);
        }
    }
    
    void UpdateScrollingOfPoints() {
        UI.Get<TextMeshPro>("youPlaceScore").text = "SCORE: " + numberShown.ToString();
        // A single icon is placed per update, even when numberShown has moved on by more than one
        // since the last update.
        if (numBuchesDisplayed != numberShown)
        {
            var icon = Puppet.instantiate("enemies/KirbyDebriefLogIcon").gameObject.transform;
            icon.parent = UI.Get("LogsCounter").transform;
            var basePos = new Vector3(-324.165283f, 28.46875f, 0);
            // Icons fill a grid 10 wide with 73-unit spacing. Icon 13 goes to column 3, row 1, at
            // an offset of (219, -73) from basePos.
            if (numBuchesDisplayed < 40)
            {
                icon.localPosition = basePos + new Vector3(numBuchesDisplayed % 10 * 73, (numBuchesDisplayed / 10)*-73, 0);
            }
            else
            {
                icon.localPosition = basePos + new Vector3((numBuchesDisplayed - 30) * 73, -219, 0);
            }
            

            numBuchesDisplayed= numberShown;
        }
    }
    
    void DebriefStep2() {
        var d = UI.Get("LogsCounter").transform;

        
        UI.Get("LeaderboardBaybeeDebrief").gameObject.SetActive(true);
        // Position 0 shows the high-score banner; positions 1 to 3 show the score banner; both
        // fire "newHiScore", which triggers OnNewHiScore.
        if (currentScorePosition == 0) {
            UI.Get("HiScoreBaybee").gameObject.SetActive(true);
            GameMaster.caller.Call("newHiScore");
        } else if (currentScorePosition < 4) {
            GameMaster.caller.Call("newHiScore");
            UI.Get("ScoreBaybee").gameObject.SetActive(true);
        }

        Progress pg = SaveObject.Get<Progress>();

        // Rewrites the three rows from the updated table. Row labels start at 1, so position p is
        // highlighted on row p + 1.
        int i = 4;
        while (i-- > 1) {
            int highScore = pg.highScores[i - 1];
            UI.Get<TextMeshPro>(i + "PlaceName").text = pg.highScoresNames[i- 1];
            UI.Get<TextMeshPro>(i + "PlaceScore").text = highScore.ToString();
            if (i == currentScorePosition+1)
            {
                UI.Get<DebriefHighlighter>(i + "PlaceName").StartHighlight();
            }
        }

        UI.Get<TextMeshPro>("youPlaceScore").text = "SCORE: " + numberShown.ToString();
        
        // The tap prompt appears only after a further wait of 30, once the leaderboard is up.
        GameMaster.allPlaysPuppetNoTime.WaitToDo(DebriefStep3, 30);
    }

    void DebriefStep3() {
        UI.Get("tapToContinueBaybee").gameObject.SetActive(true);
    }
    

    void CrashPhase2() {
        myChar.activateBoucaneAfterBurn();
    }

    void GetExploded() {
        myChar.QuitSpecial();
    }

    internal void AddCanBeCaught(KirbyToCatch kirbyToCatch) {
        myToCatches.Add(kirbyToCatch);
    }

    void OnFinishFlappyGame() {
        if (finished)
            return;
        
        finished = true;
        Finish();
    }

    /// <summary>
    /// Moves to the given height over 0.6 s and sets ready when it arrives.
    /// </summary>
    internal void GoToSameHeightAsCook(float y) {
        pup.Tween("gotoY", myChar.transform.DOMoveY( y,0.6f).SetEase(Ease.OutQuad).OnComplete(Ready));
    }

    void Ready() {
        ready = true;
    }

    public void Finish() {
        myChar.QuitSpecial();
    }

    /// <summary>
    /// Ignored until SetMyY has run, and during the empty-bite cooldown.
    /// </summary>
    public override void OnClick() {
        if (canClick && canClick2) {
            Munch();
        }
    }

    internal void EatForReal(KirbyToCatch kirbyToCatch) {
        CloseMouthFull();
    }
    
    /// <summary>
    /// When not crashing, vertical speed follows sin(0.5) × (catches + 3) × 0.55, about 0.79 with
    /// no catches and 3.4 with 10. It is 0 while clicks are disabled.
    /// </summary>
    public override void  OnUpdate() {
        base.OnUpdate();

        if (!crashing) {
            if (canClick) {
                myChar.vY = Mathf.Sin(sinePhase1) * (catches + 3f) * 0.55f;
            }
            else {
                myChar.vY = 0;
            }
        }      
        
        // The tilt is 1.2 degrees per unit of vertical speed.
        myChar.transform.rotation = Quaternion.Euler(0, 0, myChar.vY*1.2f);
        
        var p = myChar.transform.position;
        // After drifting more than 30 units from myY, the height moves 20% of the remaining gap
        // each update.
        if (!crashing && myY != 0 && Mathf.Abs(p.y - myY) > 30 && canClick) {
            p.y = Mathf.Lerp(p.y, myY, 0.2f);
            myChar.transform.position = p;
        }
        
        
    }

    void Munch() {
        AudioController.Play("PPG_SFX_Woosh_01");
        myChar.playAnim("cookinatorHit", true);
        if (myToCatches.Count > 0) {
            SuccessMunch();
            // The mouth reopens after 5, and the "closeMouthAnim" tag names this wait.
            pup.WaitToDo(delegate { myChar.playAnim("cookinator", true); }, 5, "closeMouthAnim");
        }  else {
            EmptyMunch();
        }
    }

    void SuccessMunch() {
     
        Eat(myToCatches[0]);
        
        GameMaster.caller.Call("KirbyToCatchCaught");
        
        catches++;
        MissionMaster2.Call("baybeeLogCutForMission");
    }

    void CloseMouthFull() {
        AudioController.Play("PinataHit", 0.8f);
    }

    /// <summary>
    /// Disables clicks for 20 under the "flapCooldown" tag, which MissedOne cancels, and closes the
    /// mouth after 5.
    /// </summary>
    void EmptyMunch() {
        canClick = false;
        pup.WaitToDo(Reenable, 20, "flapCooldown");
        pup.WaitToDo(CloseMouthEmpty, 5);
        
        // Zeroing the rotation first makes the added -360 spin end upright.
        myChar.transform.rotation = new Quaternion();
        
        float startY =  myChar.transform.position.y;
        pup.Tween("punchDown",
            myChar.transform.DORotate(new Vector3(0, 0, -360), 0.8f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart),
            myChar.transform.DOMoveY(startY-100, 0.1f).SetEase(Ease.OutQuad),
            myChar.transform.DOMoveY(startY, 0.2f).SetEase(Ease.InOutQuad).SetDelay(0.1f));
    }

    void Reenable() {
        canClick = true;
        myChar.playAnim("cookinator", true);
    }

    void CloseMouthEmpty() {
        var trap = AudioController.Play("BB3_SFX_Bear_Trap");
        // The sound call can return nothing, so the pitch is only set when it returns something.
        if (trap != null)
            trap.pitch = 2;
        myChar.playAnim("cookinatorJammedLittle", true);
    }

    /// <summary>
    /// Boosts and gummy landings do nothing while this state is active.
    /// </summary>
    public override void receiveVerticalBoost(float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0) {
    }

    public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false) {
    }

    public override void OnLandOnGummy(BasicEnemy enem) {
    }

    /// <summary>
    /// Starts the debrief only if a miss hasn't already started it, then restores the camera and
    /// locks control for 10.
    /// </summary>
    public override void OnFinish() {
        MissionMaster2.Call("baybeeFinish");
        if (!debrief) {
            StartDebrief();    
        }

        pup.CancelTween("goDown");
        GameMaster.caller.Call("FinishKIrbyThrower");
        base.OnFinish();
        OnFinishFlappyGame();
        myChar.repositionCam(myChar.defaultCamPos,0.1f, Ease.OutQuad);
        StopControlFor(10);
        myChar.bullRocket.SetActive(false);
    }

    /// <summary>
    /// Only animation names containing "flappy" are accepted.
    /// </summary>
    public override bool IsAnimOk(string anim) {
        return anim.Contains("flappy");
    }

    /// <summary>
    /// Eating turns clicking back on and removes the caught item from the pending list.
    /// </summary>
    void Eat(KirbyToCatch toCatch) {
        canClick = true;
        munching = false;

        toCatch.GetEaten();
        myToCatches.Remove(toCatch);
    }

    /// <summary>
    /// The upward boost is 20 + 0.33 per catch, capped at 30 extra from 91 catches (10 catches give
    /// 23.3). Immunity is set now and cleared after 5.
    /// </summary>
    public override void OnLand() {
        myChar.QuitSpecial();
        myChar.receiveVerticalBoost(20+Mathf.Min(catches*0.33f, 30), Random.Range(34, 37), true, true);
        myChar.ZoomTo(0.7f, 0.55f, 1.2f, Ease.OutQuad, -1);
        pup.WaitToDo(delegate { myChar.immune = false; }, 5);
        myChar.immune = true;
        myChar.midExplosion();
        
        myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal*0.33f, 0.5f, true);
        GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/KirbyTriceraPart", 50, 0, 25, myChar.vY - 50, false, 0);
        MissionMaster2.Call("touchGround");
    }
}
