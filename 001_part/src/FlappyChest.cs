/*
 * Drives a flying chest enemy in the flappy sequence that takes three hits. getSmashed handles
 * every hit, including one call from OnInstantiate with initial set that counts no hit but sets up
 * the entry hop. Each hit knocks the chest back and hops it to a new height via FindNewY, then
 * MoveForwardIn lets update push it toward MainChar with rising speed. The second hit hides the
 * wizard and shrinks the collider; the third boosts MainChar and pools the chest, and OnPool then
 * pays cash or reports FinishFlappyGame.
 */
using UnityEngine;
using DG.Tweening;

public class FlappyChest : BasicEnemy
{
    int totalHitToTake = 3;

    float startingY;
    int hitTaken;
    bool movingTowardPlayer;
    float increaseSpdBag;
    [SerializeField]
    Transform shakeMeToday;
    Transform contShaker;

    MeshRenderer rideRenderer;
    MeshRenderer wizRenderer;

    tk2dSpriteAnimator wizAnim;

    protected override void Awake()
    {
        base.Awake();
        doesntGiveMoney = true;

        contShaker = new GameObject().transform;
        contShaker.name = "SpecialGummyContainerForShake";

        wizAnim = trans.Find("visual").GetComponent<tk2dSpriteAnimator>();
        wizRenderer = trans.Find("visual").GetComponent<MeshRenderer>();
        rideRenderer = trans.Find("riding").GetComponent<MeshRenderer>();
    }

    bool slowed;
    bool initial;
    bool finishing;
    int wentWhere;
    bool lastHitSuccess;
    Vector3 moveTo;

    public override void OnInstantiate()
    {
        base.OnInstantiate();
        spr.enabled = true;

        pup.WaitToDo(SetShakeCont,0,"SetShakeCont");

        hitTaken=wentWhere=0;
        increaseSpdBag = 6;
        initial=true;

        // With initial true this counts no hit and skips the Kickback on MainChar, but still runs
        // KickBack and FindNewY, which sets moveTo for SpawnChest.
        getSmashed();

        slowed=false;
        movingTowardPlayer = false;

        finishing = false;
        lastHitSuccess=false;

        // Full-size collider; getSmashed shrinks it to radius 73 once one hit is left.
        col.offset = new Vector2(30, 41);
        col.radius = 100;

        wizAnim.Play("knockOffKey");
        rideRenderer.enabled = false;
        wizRenderer.enabled = true;
        isDead=false;

        pup.WaitToDo(SpawnChest,28);

        transform.parent=null;

        pup.Listen("ClearFlappyGame",ClearFlappy);
    }

    void SetShakeCont()
    {
        contShaker.parent=null;
        contShaker.localPosition=Vector3.zero;
        contShaker.rotation=new Quaternion();
        myTrans.parent = contShaker;
    }

    void MoveForwardIn()
    {
        // The first approach waits 15 before starting; later ones begin as soon as the hop tween
        // ends.
        if(initial)
        {
            pup.WaitToDo(()=> { movingTowardPlayer = true; col.enabled = true; },15,"movingForward");
            initial=false;
        }
        else
        {
            movingTowardPlayer = true; 
            col.enabled = true;
        }
    }

    public override void getSmashed()
    {
        AudioController.Play("BB3_SFX_Wizard_Impact");

        // The collider stays off until MoveForwardIn turns it back on, so no further hit is taken
        // before the next approach.
        col.enabled = false;
        movingTowardPlayer = false;

        if(!initial)
        {
            hitTaken++;
            MainChar.instance.Kickback(275,0.12f,0.04f,0.32f,Ease.OutCubic, Ease.InOutQuad);
        }

        increaseSpdBag=0;

        // With totalHitToTake 3 this is after the second hit: the wizard is hidden and the
        // collider shrinks.
        if(hitTaken==totalHitToTake-1)
        {
            Puppet.instantiate("MainCharEffects/EnemySplurt",transform.position + new Vector3(12,65,20)).GetComponent<ParticleSystem>().startColor = new Color(1,1,0,0.8f);
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/FlappyWizAllDeadPart", 12,65,0);
            wizRenderer.enabled = false;
            col.offset = new Vector2(21, 9.75f);
            col.radius = 73;
        }

        // Final hit: MainChar gets the full vertical and three-quarter horizontal flappy boosts,
        // and lastHitSuccess tells OnPool to pay the chest cash.
        if(hitTaken==totalHitToTake)
        {
            KickBack(false);

            GameHelper.instance.shaker.Shock (0.3f, new Vector2 (25f, 25f), 9, .1f);
            MainChar.instance.UnFocusOnBurrito(0.75f, 0.55f, 1.2f);
            MainChar.instance.SlowMoInstant(0.9f,1,0.1f);
            MainChar.instance.receiveHorizontalBoost(GummyStats.flappyHorizontal*0.75f, 0.33f);
            MainChar.instance.receiveVerticalBoost(GummyStats.flappyVertical, Random.Range(27,30));
            MainChar.instance.midExplosion();
            MainChar.instance.currentState.Success();

            lastHitSuccess=true;

            Puppet.instantiate("MainCharEffects/SplurtWizard",transform.position + new Vector3(250,10+MainChar.instance.vY*2.5f,20));

            pup.Pool();
        }
        else
        {
            if(!initial && MainChar.instance.currentState is MainCharStateFlappy)
            {
                MainChar.instance.playAnim("flappy");
            }

            Puppet.instantiate("MainCharEffects/SplurtWizard",transform.position + new Vector3(250,10+MainChar.instance.vY ,20));

            KickBack();

            GameHelper.instance.shaker.Shock (0.2f, new Vector2 (18f, 18f), 9, .1f);
            MainChar.instance.receiveHorizontalBoost(GummyStats.flappyHorizontal*0.5f, 0.33f);
        }

       pup.CancelTween("ecrase");
    }

    public override void die()
    {
        pup.CancelWaitToDo("movingForward");
        GameMaster.caller.Call("FinishFlappyGame");

        base.die();
    }

	void KickBack(bool doRot = true)
    {
        if(doRot)
        {
            // Clearing rotation first makes the -360 degree local spin start and end upright;
            // finishKickBack clears it again afterwards.
            transform.rotation = new Quaternion();

            pup.Tween("newShake",
                        transform.DORotate(new Vector3(0,0,-360), 0.5f,RotateMode.LocalAxisAdd)
                                .SetEase(Ease.OutSine)
                                .OnComplete(finishKickBack));
        }

        FindNewY();
    }

    void finishKickBack()
    {
        transform.rotation = new Quaternion();
    }

    void FindNewYIn()
    {
    }

    void FindNewY()
	{
        float moreY;
        // Integer Random.Range excludes the max: lessY is y plus 275 to 424, topY is y minus 175
        // to 274.
        float lessY = y+Random.Range(275,425);
        float topY = y-Random.Range(175,275);

        // Entry hop goes to y + 450 capped at 1600, at x 1250; moveTo is stored for SpawnChest.
        if(initial)
        {
            moreY = Mathf.Min(1600,y+450);
            moveTo = new Vector3(1250,moreY,transform.position.z);
        }
        else if(wentWhere==2)
        {
            moreY=topY;
        }
        else if(wentWhere==-2)
        {
            moreY=lessY;
        }
        else
        {
            if(Random.value > 0.5f)
            {
                moreY=topY;

                // Example: y 300 with an offset of 250 gives 50, at or below 100, so lessY is
                // taken instead and counted as a lessY pick.
                if(moreY <= 100)
                {
                    wentWhere++;
                    moreY = lessY;
                }
                else
                {
                    wentWhere--;
                }
            } 
            else 
            {
                moreY=lessY;   

                if(moreY >= 1600)
                {
                    wentWhere--;
                    moreY = topY;
                }
                else
                {
                    wentWhere++;
                }
            }
        }

        // Example: y 800 and moreY 600 give a peak of 900; Y rises to it in 0.15 s and eases to
        // moreY over the next 0.35 s, while X reaches 1250 in 0.6 s and MoveForwardIn then runs.
        float hopPeakY=Mathf.Max(moreY,y)+100;

        pup.Tween("newPos",transform.DOMoveX(1250, 0.6f)
                                .SetEase(Ease.OutQuad)
                                .OnComplete(MoveForwardIn),

                            transform.DOMoveY(hopPeakY, 0.15f)
                                    .SetEase(Ease.OutQuad),

                            transform.DOMoveY(moreY, 0.35f)
                                    .SetEase(Ease.InQuad)
                                    .SetDelay(0.15f));
    }

    void SpawnChest()
    {
        Puppet.instantiate("MainCharEffects/wizardChestBoucane", moveTo + new Vector3(-160,0,-100));

        pup.WaitToDo(()=>    {   wizAnim.Play("fly");
                                    rideRenderer.enabled=true; 
                                    },6);
    }

    public override void update()
    {
        base.update();

        if(!isDead)
            x+=GameHelper.instance.generalSpeed * Time.smoothDeltaTime / 0.016666f * time.timeScale;

        if(movingTowardPlayer)
        {
            // Example with hitTaken 1: vX starts at -5.5 and increaseSpdBag gains 1.3 per 60 fps
            // frame, so by the eleventh such frame vX is -18.5.
            vX = -increaseSpdBag - hitTaken*0.5f - 5;
            increaseSpdBag += (1 + hitTaken*0.3f)*Time.smoothDeltaTime / 0.016666f;
        }
        else
        {
            vX=0;
        }

        if(hitTaken == totalHitToTake-1 && movingTowardPlayer)
        {
            Vector2 distanceDiff = MainChar.instance.transform.position - transform.position;
            // Doubling y makes vertical gaps count twice, so the zone reaches 950 along x but 475
            // along y; e.g. dx -400 and dy 300 give about 721 and trigger.
            distanceDiff.y *= 2;

            if(distanceDiff.magnitude < 800 + 150 && distanceDiff.x < 100 && slowed==false && !finishing)
            {
                slowed=true;
                MainChar.instance.FocusOnBurrito(1,0.2f);
            }
        }
    }

    void ClearFlappy()
    {
        cancelAllListener();

        // movingTowardPlayer stays true so the chest keeps approaching, and finishing blocks the
        // focus and OnPool's delayed FinishFlappyGame.
        movingTowardPlayer=true;
        finishing = true;
    }

    void cancelAllListener()
    {
        pup.CancelTween("newPos");
        pup.CancelTween("newShake");
        pup.CancelTween("gotoPosition");

        pup.CancelWaitToDo("SetShakeCont");
        pup.CancelWaitToDo("movingForward");
        pup.CancelWaitToDo("FindingNewYSoon");

        pup.CancelListen("ClearFlappyGame",ClearFlappy);
    }

	void OnPool()
	{
        // A successful last hit pays and finishes at once; otherwise, unless ClearFlappy ran,
        // FinishFlappyGame is scheduled 60 later on MainChar's Puppet rather than this one.
        if(lastHitSuccess)
        {
        	MainChar.instance.receiveCashChest(this, GummyStats.flappyChestCash, Vector3.zero);
        	GameMaster.caller.Call("FinishFlappyGame");
        }
        else if(!finishing)
        {
            MainChar.instance.GetComponent<Puppet>().WaitToDo(()=>      
                                                                {
                                                                    GameMaster.caller.Call("FinishFlappyGame"); 
                                                                },60,"finishFlappy");
	    }

        cancelAllListener();

        transform.rotation = new Quaternion();
        contShaker.parent = myTrans;
    }
}
