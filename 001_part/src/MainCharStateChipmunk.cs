using UnityEngine;

/// <summary>
/// Chipmunk special: crates and barrels on the way throw the hero up and on.
/// </summary>
public class MainCharStateChipmunk : MainCharState
{
    int cratesGot;

    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("chipmunk", true);
        MissionMaster2.Call("inJelEBoom");
        cratesGot = 0;
        QuitAfter(420);
    }

    public void TouchBonus(CrateForChipmunkBonus crate)
    {
        myChar.receiveVerticalBoost(GummyStats.barrelVertical * 0.5f, 20f);
        myChar.receiveHorizontalBoost(GummyStats.barrelHorizontal * 0.5f, 0.33f, true);
        // The crate got becomes a rocket escorting the hero, in the order they were got.
        Puppet.instantiate("MainCharEffects/ChipmunkCrateGot", crate.transform.position).GetComponent<ChipmunkCrateGot>().order = cratesGot++;
    }

    public void TouchBarrel(ChipmunkBonus barrel)
    {
        LaunchFromBarrel();
    }

    public override void Success()
    {
        GameMaster.caller.Call("ChipmunkSuccess");
        MissionMaster2.Call("jelEBoomSuccess");
    }

    /// <summary>The barrels fall away; the crates' rockets not yet sent to success fall too.</summary>
    public override void OnFinish()
    {
        GameMaster.caller.Call("UnBarrel");
        MissionMaster2.Call("outJelEBoom");
        GameMaster.caller.Call("ChipmunkFinished");
        base.OnFinish();
    }
}
