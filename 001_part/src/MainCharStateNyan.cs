using UnityEngine;

/// <summary>
/// Nyan special: the hero flies level on a rainbow at speed.
/// </summary>
public class MainCharStateNyan : MainCharState
{
    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("nyan", true);
        myChar.receiveHorizontalBoost(GummyStats.nyanHorizontal, 0.33f, true);
        // At easter or the holidays the nyan pays its pop-tart reward.
        if (Master.occasion == "easter" || Master.occasion == "holiday")
            myChar.SpawnNyanHolidayRewardLikeCashbag(myChar.transform.position);
        QuitAfter(300);
    }

    public override void OnUpdate()
    {
        // The rainbow holds him up: his climb eases toward 3 from where it was, gravity aside.
        float vY = myChar.vY;
        base.OnUpdate();
        myChar.vY = Mathf.Lerp(vY, GummyStats.nyanVertical * 0.1f, 0.1f);
    }
}
