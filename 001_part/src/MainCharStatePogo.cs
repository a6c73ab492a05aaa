using UnityEngine;

/// <summary>
/// Pogo special: for a while every landing bounces the hero high and sends him on.
/// </summary>
public class MainCharStatePogo : MainCharState
{
    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("pogo", true);
        MissionMaster2.Call("inPuncheus");
        QuitAfter(300);
    }

    public override void BounceOnGround()
    {
        myChar.generalSpeed += GummyStats.pogoHorizontal * 0.25f;
        myChar.vY = Mathf.Max(myChar.calcFinalRebound(18f, 0f), GummyStats.pogoVertical * 2f);
        myChar.playAnim("pogo", true);
        myChar.EndBounce();
    }

    public override bool IsAnimOk(string anim)
    {
        return anim == "pogo" || anim.Contains("hurt");
    }
}
