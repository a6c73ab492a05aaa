using UnityEngine;

/// <summary>
/// Barrel special: the hero rides a barrel; each barrel he touches throws him up and on.
/// </summary>
public class MainCharStateBarrel : MainCharState
{
    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("barrel", true);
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
