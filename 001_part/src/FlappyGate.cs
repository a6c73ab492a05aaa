/*
 * Moves a flappy gate and reports the sequence outcome through GameMaster when it dies or passes x
 * -1000. Regular gates add to FlappySpawner.success as they die, and the gate marked isLast
 * decides success or failure; the isVeryLast gate, spawned after a success, ends the sequence.
 */
using UnityEngine;
using DG.Tweening;

public class FlappyGate : BasicEnemy
{
    bool leading;
    public bool isLast;
    public bool isVeryLast;
    bool partWasPaused;
    float increaseSpdBag;

    public override void OnInstantiate()
    {
        base.OnInstantiate();
        isLast=isVeryLast=false;
        increaseSpdBag=0;

        init2(1);
    }

    public override void update()
    {
        if(transform.position.x < -1000)
        {
            // Letting the last regular gate pass fails the sequence.
            if(isLast)
            {
                 GameMaster.caller.Call("FailedFlappyGame");
            }
            else if(isVeryLast)
            {
                 GameMaster.caller.Call("FinishFlappyGame");
            }

            pup.Pool();
            return;
        }

        base.update();
        
        if(!isVeryLast)
        {
            // increaseSpdBag grows by 0.5 per update, so on the 21st update vX is generalSpeed -
            // 25.
            vX=MainChar.instance.generalSpeed-15-increaseSpdBag;
            increaseSpdBag+=0.5f;
        }
        else
        {
            vX=MainChar.instance.generalSpeed+10-increaseSpdBag;
            increaseSpdBag+=0.75f;
        }
    }

    public override void die()
    {
        if(isVeryLast)
        {
            GameMaster.caller.Call("FinishFlappyGame");
        }
        else
        {
            FlappySpawner.success++;
            GameMaster.caller.Call("FlappyBagGrabbed");

            if(isLast)
            {
                // success already counts this gate, so this holds when every spawned gate died,
                // e.g. 4 of 4.
                if(FlappySpawner.success==FlappySpawner.totalGateToSpawn)
                {
                    GameMaster.caller.Call("SuccessFlappyGame");
                }
                else
                {
                    GameMaster.caller.Call("FailedFlappyGame");
                }
            }
        }

        base.die();
    }


}
