using UnityEngine;

/// <summary>
/// Manboy special: the hero gathers the diamonds and totem pieces spilled around; a full totem succeeds.
/// </summary>
public class MainCharStateManboy : MainCharState
{
    int totemPieces;

    public override void OnStart()
    {
        base.OnStart();
        totemPieces = 0;
        myChar.maybeTooMuchCurrency = true;
        QuitAfter(600);
    }

    public void ReceiveGolds(float cash)
    {
        myChar.receiveGolds(cash, null, true, true);
    }

    public void AcquireTotemPiece(ManboySpilledItem piece)
    {
        totemPieces++;
        GameMaster.caller.Call("totemPiece");
    }

    /// <summary>The manboy spins off as a log the hero rides.</summary>
    public void InstantiateLog(Transform rotationClip, float vR)
    {
        GameObject log = Puppet.instantiate("MainCharEffects/ManboyLog", myChar.transform.position);
        log.transform.rotation = rotationClip ? rotationClip.rotation : Quaternion.identity;
    }

    public void OnSucceed()
    {
        Success();
        myChar.QuitSpecial();
    }

    public override void OnFinish()
    {
        myChar.maybeTooMuchCurrency = false;
        base.OnFinish();
    }
}
