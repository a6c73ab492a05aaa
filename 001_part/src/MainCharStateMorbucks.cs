using UnityEngine;

/// <summary>
/// Morbucks special: a rocket carries the hero on at speed, never lower than he was.
/// </summary>
public class MainCharStateMorbucks : MainCharState
{
    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("morbucks", true);
        QuitAfter(240);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        myChar.vY = Mathf.Max(myChar.vY, 2f);
        myChar.generalSpeed += 0.05f;
    }
}
