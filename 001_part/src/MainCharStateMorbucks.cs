using UnityEngine;

/// <summary>
/// Morbucks special: a rocket carries the hero on at speed, never lower than he was.
/// </summary>
public class MainCharStateMorbucks : MainCharState
{
    MorbucksRocket rocket;

    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("morbucks", true);
        MissionMaster2.Call("inPuncheus");
        QuitAfter(240);
        rocket = Carry();
    }

    /// <summary>A rocket rides under the hero until a tap drops it; its blast throws him up if near.</summary>
    MorbucksRocket Carry()
    {
        MorbucksRocket carried = Puppet.instantiate("MainCharEffects/MorbucksRocket", myChar.transform.position).GetComponent<MorbucksRocket>();
        carried.transform.parent = myChar.transform;
        return carried;
    }

    public override void OnClick()
    {
        rocket.Ignite();
        rocket = Carry();
    }

    public override void OnFinish()
    {
        rocket.Dud();
        base.OnFinish();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        myChar.vY = Mathf.Max(myChar.vY, 2f);
        myChar.generalSpeed += 0.05f;
    }
}
