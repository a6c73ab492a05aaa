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
        MissionMaster2.Call("inJelEBoom");
        QuitAfter(420);
    }

    public void TouchBarrel(BarrelBonus barrel)
    {
        LaunchFromBarrel();
        myChar.midExplosion();
    }

    public override void OnFinish()
    {
        GameMaster.caller.Call("UnBarrel");
        MissionMaster2.Call("outJelEBoom");
        base.OnFinish();
    }
}
