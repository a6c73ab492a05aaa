using UnityEngine;

/// <summary>
/// Manboy special: the hero gathers the diamonds and totem pieces spilled around; a full totem succeeds.
/// </summary>
public class MainCharStateManboy : MainCharState
{
    int totemPieces;
    bool succeeded;
    int frames;

    public override void OnStart()
    {
        base.OnStart();
        totemPieces = 0;
        succeeded = false;
        frames = 0;
        myChar.maybeTooMuchCurrency = true;
        MissionMaster2.Call("inPricklyPair");
        QuitAfter(600);
    }

    /// <summary>Diamonds come on the log's way, one every 30 frames, each fourth an important one.</summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (++frames % 30 == 0)
        {
            // Set on the level ahead at his height, which brings it to him.
            Puppet.instantiate(frames % 120 == 0 ? "MainCharEffects/ManboyBonusImportant" : "MainCharEffects/ManboyBonusMinor",
                myChar.transform.position + new Vector3(1500f, 0f, 0f)).transform.parent = GameHelper.instance.levelContainer;
        }
    }

    public void ReceiveGolds(float cash)
    {
        myChar.receiveGolds(cash, null, true, true);
        if (succeeded)
            ManboyLog.instance.myTotem.OnCollection();
    }

    public void AcquireTotemPiece(ManboySpilledItem piece)
    {
        totemPieces++;
        GameMaster.caller.Call("totemPiece");
        MissionMaster2.Call("jemmicaGemCaught");
        piece.GetDestroyed();
    }

    /// <summary>The manboy spins off as a log the hero rides, spilling the totem's three gems.</summary>
    public void InstantiateLog(Transform rotationClip, float vR)
    {
        GameObject log = Puppet.instantiate("MainCharEffects/ManboyLog", myChar.transform.position);
        log.transform.rotation = rotationClip ? rotationClip.rotation : Quaternion.identity;
        for (int i = 0; i < 3; i++)
            Puppet.instantiate("enemies/ManboySpilledItem", myChar.transform.position).GetComponent<ManboySpilledItem>().SetupSpill(i);
    }

    /// <summary>The totem is full: the diamonds taken from now on flash it, until the special ends.</summary>
    public void OnSucceed()
    {
        Success();
        succeeded = true;
    }

    public override void OnFinish()
    {
        myChar.maybeTooMuchCurrency = false;
        MissionMaster2.Call("outPricklyPair");
        if (succeeded)
            ManboyLog.instance.myTotem.OnFinishSucceed();
        base.OnFinish();
    }
}
