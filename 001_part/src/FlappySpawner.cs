/*
 * Spawns the regular flappy gates on a fixed schedule while shifting height, then reacts to the
 * outcome. OnInstantiate queues gate spawns and height changes in turn at growing delays, and
 * SpawnGate flags the totalGateToSpawn-th gate isLast. On SuccessFlappyGame it spawns the
 * isVeryLast gate and pools itself; on FailedFlappyGame it moves off by 250, calls
 * FinishFlappyGame and pools. The static success counter, written by FlappyGate, is reset here.
 */
using UnityEngine;
using DG.Tweening;

public class FlappySpawner : BasicEnemy
{
    int spawnFrequency = 10;
    float spawnerMoveTime=0.5f;
    float startingY;

    public static int spawnTime;

    public static int totalGateToSpawn = 4;
    public static int success;
    int   numSpawned;

    public override void OnInstantiate()
    {
        base.OnInstantiate();
        GameMaster.caller.Listen("SuccessFlappyGame",OnSuccessFlappyGame);
        GameMaster.caller.Listen("FailedFlappyGame",OnFailedFlappyGame);

        success=numSpawned=0;

        pup.Tween("gotoPosition",transform.DOMoveX(1250,0.5f));

        // Schedule: gates at 45, 90, 135 and 180, height changes at 50, 95, 140 and 185; each gate
        // adds 5 and each move adds 30 + 10.
        spawnTime=45;
        PrepareGate("spawnGate1");
        PrepareMove("flappyMove1");

        PrepareGate("spawnGate2");
        PrepareMove("flappyMove2");

        PrepareGate("spawnGate3");
        PrepareMove("flappyMove3");

        PrepareGate("spawnGate4");
        PrepareMove("lastFlappyMove");

        col.enabled = false;
        pup.WaitToDo(()=> { col.enabled = true; },2);
    }

    void OnSuccessFlappyGame()
    {
        CancelPupAndListenersAndAll();
        pup.WaitToDo(SpawnLastGate,15,"spawnLastGate");
    }

    void OnFailedFlappyGame()
    {
        CancelPupAndListenersAndAll();
        
        // InBack with overshoot 5.6 first swings the spawner the other way before it reaches x +
        // 250.
        float xPos = transform.position.x + 250;

        pup.Tween("leaving",transform.DOMoveX(xPos,0.7f).SetEase(Ease.InBack,5.6f).OnComplete(ClearSpawner));
    }

    void ClearSpawner()
    {
        GameMaster.caller.Call("FinishFlappyGame");
        pup.Pool();
    }

    void PrepareGate(string gateName)
    {
        pup.WaitToDo(SpawnGate,spawnTime, gateName);
        spawnTime+=(int)(spawnFrequency*0.5f);
    }

    void PrepareMove(string moveName)
    {
        pup.WaitToDo(FindNewY,spawnTime,moveName);
        spawnTime+=(int)(60*spawnerMoveTime) + spawnFrequency;
    }

   void SpawnGate()
   {
        numSpawned++;

        GameObject asgate = Puppet.instantiate("enemies/FlappyGate",transform.position + new Vector3(-50,0,-0.1f));
        asgate.transform.parent = GameHelper.instance.levelContainer;

        // Flagging this gate isLast makes its death or escape settle the outcome.
        if(numSpawned==totalGateToSpawn)
        {
            asgate.GetComponent<FlappyGate>().isLast=true;
        }
    }

    void SpawnLastGate()
    {
        GameObject asgate = Puppet.instantiate("enemies/FlappyGateLast",transform.position + new Vector3(0,0,-0.1f));
        asgate.transform.parent = GameHelper.instance.levelContainer;
        asgate.GetComponent<FlappyGate>().isVeryLast=true;

        pup.Pool();
    }

    public override void update()
    {
        base.update();
        vX=MainChar.instance.generalSpeed;
    }

    void FindNewY()
    {
        // Integer Random.Range gives 150 to 199. If the step would reach 100 or below it goes up,
        // if 2000 or above it goes down, else the sign is random; e.g. y 220, step 160: 60 is at
        // most 100, so the target is 380.
        float newY =  Random.Range(150,200);

        if(y - newY <= 100)
        {
            newY = y+newY;
        }
        else if(y + newY >= 2000)
        {
            newY = y-newY;
        }
        else
        {
            if(Random.value < 0.5f)
                newY*=-1;

            newY = y+newY;
        }

        pup.Tween("height",transform.DOMoveY(newY, spawnerMoveTime).SetEase(Ease.InOutCubic));
    }

    void CancelPupAndListenersAndAll()
    {
        GameMaster.caller.CancelListen("SuccessFlappyGame",OnSuccessFlappyGame);
        GameMaster.caller.CancelListen("FailedFlappyGame",OnFailedFlappyGame);

        pup.CancelWaitToDo("spawnGate1");
        pup.CancelWaitToDo("spawnGate2");
        pup.CancelWaitToDo("spawnGate3");
        pup.CancelWaitToDo("FlappyMove1");
        pup.CancelWaitToDo("FlappyMove2");
        pup.CancelWaitToDo("lastFlappyMove");
        pup.CancelWaitToDo("spawnLastGate");
        pup.CancelTween("height");
        pup.CancelTween("gotoPosition");
    }
}
