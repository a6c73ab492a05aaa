using UnityEngine;

/// <summary>
/// Infinite stomp special: the hero stomps again and again; numStompToWin stomps win it.
/// </summary>
public class MainCharStateInfiniteStomp : MainCharState
{
    public static int curNumStomp;
    public static int numStompToWin = 6;

    public override void OnStart()
    {
        base.OnStart();
        curNumStomp = 0;
        myChar.infiniteStomp = true;
        // The goal runs ahead; each stomp brings it nearer, the last one within reach.
        Puppet.instantiate("enemies/StompGoal", myChar.transform.position + new Vector3(300, 0, 0));
        QuitAfter(600);
    }

    public override void LandStomp()
    {
        curNumStomp++;
        GameMaster.caller.Call("stompInput");
        if (curNumStomp == numStompToWin - 1)
        {
            GameMaster.caller.Call("lastStomp");
        }
        if (curNumStomp >= numStompToWin)
        {
            Success();
        }
    }

    public override void Success()
    {
        GameMaster.caller.Call("SucceedStomp");
        myChar.QuitSpecial();
    }

    public override void OnFinish()
    {
        myChar.infiniteStomp = false;
        base.OnFinish();
    }
}
