/*
 * Base class for the character's behaviour states. Its static myChar and pup are shared by every
 * state and must be set before one is built. Constructing a state finishes the previous one, may
 * lock input for a while, tells missions when a special state begins, records itself as lastState
 * and calls OnStart, which registers the per-frame update and the mouse input on pup. The virtual
 * methods forward to the character by default, and subclasses override them.
 */
using System;
using UnityEngine;
public class MainCharState
{
    /// <summary>
    /// Gate read by OnClickInside; StopControlFor clears it and restores it after a delay.
    /// </summary>
    public static bool canControl = false;
    public static MainChar myChar;
    public static Puppet pup;
    public static MainCharState lastState;
    public int priority = -1;

    public virtual bool IsAnimOk(string anim)
    {
        return true;
    }

    public virtual void OnUpdate()
    {
        myChar.forcesUpdate();
    }

    public virtual void OnLand()
    {
        myChar.OnLand();
    }

    /// <summary>
    /// Registered for mouse down in OnStart; clicks are dropped while canControl is false.
    /// </summary>
    private void OnClickInside()
    {
        if (canControl)
            OnClick();
    }

    public virtual void OnClick()
    {
        myChar.TryToStompOnInput();
    }

    /// <summary>
    /// Stomps when stomping, or when fall stomping in normal state or onto a ground enemy.
    /// Otherwise a fall faster than -5 holds vertical motion for 3 and sets a stomp cooldown of 2.
    /// A hurt character has its rotation reset and gets a new attack, as does attack 0. The impact
    /// animation, for example "att2Impact", plays only in normal state, out of door mode and alive.
    /// </summary>
    public virtual void OnLandOnGummy(global::BasicEnemy enem)
    {
        if (myChar.stomping || (myChar.fallStomping && (myChar.inNormalState || enem.isGroundEnemy)))
        {
            myChar.hurted = false;
            myChar.StompOnEnemy(enem);
            myChar.stopVerticalFor();
        }
        else
        {
            if (myChar.vY < -5f)
            {
                myChar.stopVerticalFor(3);
                myChar.StompCooldown(2);
            }
            myChar.switchedAttack = false;
            if (myChar.hurted)
            {
                myChar.transform.rotation = Quaternion.Euler(Vector3.zero);
                myChar.currentAttack = myChar.GetNewAtt();
                myChar.hurted = false;
            }
            if (myChar.currentAttack == 0)
                myChar.currentAttack = myChar.GetNewAtt();
            if (!myChar.inDoorMode && myChar.inNormalState && !myChar.isDead)
                myChar.playAnim("att" + myChar.currentAttack + "Impact");
        }
    }

    /// <summary>
    /// Resets stomp and collider state for the new state. It replaces the "currentUpdate" update
    /// with OnUpdate and clears "displayUpdate", and it zeroes rotation after a delay of 1. Pollo
    /// and beast characters also get a mouse-up handler.
    /// </summary>
    public virtual void OnStart()
    {
        pup.WaitToDo(() => { myChar.transform.rotation = Quaternion.Euler(Vector3.zero); }, 1, "setRotationZeroOnNewMainCharState");
        myChar.stomping = false;
        myChar.col.radius = myChar.originalRadius;
        myChar.attackedSomeone = false;
        myChar.groundHeightMod = 0f;
        myChar.myColl.offset = Vector2.zero;
        pup.SetUpdate(OnUpdate, "currentUpdate", UpdatePhase.Update);
        pup.CancelWaitToDo("prevVY");
        pup.CancelWaitToDo("showPineRockets");
        pup.SetUpdate(null, "displayUpdate");
        pup.RegisterControl(InputPhase.ButtonDown, ControllerButton.MOUSE, OnClickInside, "click");
        if (myChar.isPollo || myChar.isBeast)
        {
            pup.RegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, myChar.Unclick, "unclick");
        }
        if (myChar.shadow)
        {
            myChar.shadow.updateScale(myChar.shadowScale);
        }
        
    }

    public virtual void OnFinish()
    {
        GameMaster.caller.Call("FinishMainState");
    }

    public virtual void OnCollideWithEnemy(BasicEnemy enem, string colIdentity, bool victimProxy = false)
    {
        myChar.AttackEnemy(enem, colIdentity, victimProxy);
    }

    /// <summary>
    /// OnFinish runs on the old state before lastState is replaced. Input is locked for 35 after
    /// infinite stomp or dupli dog and for 22 after flappy, bianca or manboy. OnStart is called
    /// from here, so an override runs before the derived constructor body.
    /// </summary>
    public MainCharState()
    {
        if (lastState != null)
            lastState.OnFinish();
        if (lastState is MainCharStateInfiniteStomp || lastState is MainCharStateDupliDog)
            StopControlFor(35);
        if (lastState is MainCharStateFlappy || lastState is MainCharStateBianca || lastState is MainCharStateManboy)
            StopControlFor(22);

        if (!(this is MainCharStateNormal || this is MainCharStateFirework))
        {
            MissionMaster2.Call("inSpecialBegin");
            pup.WaitToDo(() => { MissionMaster2.Call("inSpecial"); }, 1, "delayedInSpecialForMission");
        }

        lastState = this;
        myChar.GetOffErika(false, myChar.vY);
        OnStart();
    }

    public virtual void BounceOnGround()
    {
        myChar.BounceOnGround();
    }

    /// <summary>
    /// A big boost locks input for 10. If vY is below 2, it is replaced by calcFinalRebound.
    /// Otherwise it is raised to at least minBounce + bounceLvlNorm * 12 and a small boost is cut
    /// to a third. Example: vY 20, minBounce 18, bounceLvlNorm 0.5 and boost 30 give 24 + 9.9, then
    /// the boost part is varied by ±10%.
    /// </summary>
    public virtual void receiveVerticalBoost(float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
    {
        if (isBigBoost)
            StopControlFor(10);
        if (myChar.vY < 2f)
            myChar.vY = myChar.calcFinalRebound(minBounce, bounceAbsorb);
        else
        {
            myChar.vY = Mathf.Max(myChar.vY, minBounce + myChar.bounceLvlNorm * 12);
            if (!isBigBoost)
                boost *= 0.33f;
        }

        myChar.vY += boost * UnityEngine.Random.Range(0.9f, 1.1f);
        myChar.EndBounce();
    }

    /// <summary>
    /// For a negative boost, the struggle-based bonus is added, scaled to 1% when positive. For any
    /// other boost, horizontalBoost itself is added to generalSpeed.
    /// </summary>
    public virtual void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
    {
        float finalBoost;
        if (horizontalBoost < 0)
        {
            finalBoost = 0;
            finalBoost = myChar.calcSpeedBonusBasedOnStrugglSpd(horizontalBoost + myChar.speedAdd, GameHelper.targetHelpSpdBoost, myChar.generalSpeed, 0.5f);
            if (finalBoost > 0)
                finalBoost *= 0.01f;
            myChar.generalSpeed += finalBoost;
            return;
        }
        float distToStrug = 0;
        distToStrug = myChar.calcSpeedBonusBasedOnStrugglSpd(horizontalBoost, GameHelper.targetHelpSpdBoost, myChar.generalSpeed, strugglHelpPercent);
        distToStrug = horizontalBoost;
        myChar.generalSpeed += distToStrug;
    }

    public virtual void LandStomp()
    {

    }

    /// <summary>A special lasts frames, then the hero is back to normal.</summary>
    protected void QuitAfter(int frames)
    {
        pup.WaitToDo(myChar.QuitSpecial, frames, "quitSpecial");
    }

    /// <summary>Launched from a barrel, thrown up and on: the barrels hold their height while the hero leaves them.</summary>
    protected void LaunchFromBarrel()
    {
        MissionMaster2.Call("touchBarrel");
        myChar.receiveVerticalBoost(GummyStats.barrelVertical, 25f, true);
        myChar.receiveHorizontalBoost(GummyStats.barrelHorizontal, 0.33f, true);
        GameMaster.caller.Call("LaunchFromBarrel");
        MissionMaster2.Call("barrelShoot");
        // The barrels' Y is unfrozen 10 after the launch.
        pup.WaitToDo(() => { GameMaster.caller.Call("UnfreezeBarrelY"); }, 10, "unfreezeBarrelY");
    }

    /// <summary>The barrels a barrel special brings, one after another; the last one reached ends it.</summary>
    protected const int barrels = 3;

    /// <summary>A barrel comes from ahead at the hero's height: easing to his speed, it settles where he is.</summary>
    protected T BarrelAhead<T>(string path) where T : BasicSimpleEntity
    {
        // Spawned 1000 ahead with vX = speed - 40, so at unchanged hero speed the gap closes by 40
        // per step and is gone after 25 steps.
        T barrel = Puppet.instantiate(path, myChar.transform.position + new Vector3(1000f, 0f, 0f)).GetComponent<T>();
        barrel.vX = myChar.generalSpeed - 1000f / 25f;
        barrel.vY = 0f;
        return barrel;
    }

    /// <summary>
    /// Uses the wait name "cannotControl".
    /// </summary>
    public void StopControlFor(int frames)
    {
        canControl = false;
        pup.WaitToDo(() => { canControl = true; }, frames, "cannotControl");
    }

    public virtual void Success()
    {
    }

    /// <summary>
    /// Zoom falls by 0.25 for every 3000 of height and is 1 at height 0 or below. Example: 6000
    /// gives 0.5 and 12000 gives 0; there is no lower clamp.
    /// </summary>
    internal float GetZoomFromHeight(float heightForCam)
    {
        float steps = Mathf.Max(heightForCam, 0) / 3000;
        return 1 - (steps * 0.25f);
    }

    public virtual void OnDoor()
    {

    }
}
