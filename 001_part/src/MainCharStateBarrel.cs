using UnityEngine;

/// <summary>
/// Barrel special: the hero rides a barrel; barrels come one after another, each he touches throws
/// him up and on, and the last one ends it.
/// </summary>
public class MainCharStateBarrel : MainCharState
{
    int barrelsCome;

    protected virtual string anim
    {
        get { return "barrel"; }
    }

    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim(anim, true);
        MissionMaster2.Call("inJelEBoom");
        QuitAfter(420);
        barrelsCome = 0;
        NextBarrel();
    }

    void NextBarrel()
    {
        BarrelBonus barrel = BarrelAhead<BarrelBonus>("MainCharEffects/BarrelBonus");
        // Marked once it has come (its OnInstantiate clears the mark).
        if (++barrelsCome == barrels)
            barrel.pup.WaitToDo(barrel.SetLastBarrel);
    }

    public void TouchBarrel(BarrelBonus barrel)
    {
        LaunchFromBarrel();
        myChar.midExplosion();
        barrel.HideMe();
        if (barrel.lastBarrel)
            myChar.QuitSpecial();
        else
            NextBarrel();
    }

    public override void OnFinish()
    {
        GameMaster.caller.Call("UnBarrel");
        MissionMaster2.Call("outJelEBoom");
        base.OnFinish();
    }
}
