using UnityEngine;

/// <summary>
/// Second chipmunk special: the barrels thrown on the way launch the hero.
/// </summary>
public class MainCharStateChipmunk2 : MainCharState
{
    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("chipmunk", true);
        QuitAfter(420);
    }

    public void TouchBarrel(BarrelBonus barrel)
    {
        myChar.receiveVerticalBoost(GummyStats.barrelVertical, 25f, true);
        myChar.receiveHorizontalBoost(GummyStats.barrelHorizontal, 0.33f, true);
        myChar.midExplosion();
        LaunchFromBarrel();
    }

    public override void OnFinish()
    {
        GameMaster.caller.Call("UnBarrel");
        base.OnFinish();
    }
}
