using UnityEngine;

/// <summary>
/// Chipmunk special: crates and barrels on the way throw the hero up and on.
/// </summary>
public class MainCharStateChipmunk : MainCharState
{
    int cratesGot;
    int barrelsCome;

    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("chipmunk", true);
        MissionMaster2.Call("inJelEBoom");
        cratesGot = 0;
        QuitAfter(420);
        barrelsCome = 0;
        NextBarrel();
    }

    /// <summary>The next barrel comes, and a crate on the way to it, up where a throw takes him.</summary>
    void NextBarrel()
    {
        ChipmunkBonus barrel = BarrelAhead<ChipmunkBonus>("MainCharEffects/ChipmunkBonus");
        // Marked once it has come (its OnInstantiate clears the mark).
        if (++barrelsCome == barrels)
            barrel.pup.WaitToDo(() => barrel.lastBarrel = true);
        Puppet.instantiate("MainCharEffects/CrateForChipmunkBonus", myChar.transform.position + new Vector3(1500f, 400f, 0f));
    }

    public void TouchBonus(CrateForChipmunkBonus crate)
    {
        myChar.receiveVerticalBoost(GummyStats.barrelVertical * 0.5f, 20f);
        myChar.receiveHorizontalBoost(GummyStats.barrelHorizontal * 0.5f, 0.33f, true);
        // The crate got becomes a rocket escorting the hero, in the order they were got.
        Puppet.instantiate("MainCharEffects/ChipmunkCrateGot", crate.transform.position).GetComponent<ChipmunkCrateGot>().order = cratesGot++;
    }

    /// <summary>Each barrel reached throws him once; the last one ends the special.</summary>
    public void TouchBarrel(ChipmunkBonus barrel)
    {
        LaunchFromBarrel();
        barrel.col.enabled = false;
        if (barrel.lastBarrel)
            myChar.QuitSpecial();
        else
            NextBarrel();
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
