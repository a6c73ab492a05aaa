using UnityEngine;

/// <summary>
/// Pinata special: the hero is a pinata, and every landing pays cash.
/// </summary>
public class MainCharStatePinata : MainCharState
{
    public override void OnStart()
    {
        base.OnStart();
        myChar.playAnim("pinata", true);
        QuitAfter(300);
    }

    public override void OnLand()
    {
        myChar.receiveGolds(GummyStats.cashGummy * 0.25f, myChar.transform);
        base.OnLand();
    }
}
