/*
 * A cash bag variant that plays a popup sound on spawn. On pop it turns black, shrinks with a
 * strong back-ease into pooling, and spawns particles. After a wait of 80 it stops answering
 * aBagThere and, if no other bag answers, marks the level finishable.
 */
using UnityEngine;
using DG.Tweening;

public class NyanHolidayLikeCashbag : CashBag {

    protected override void OnInstantiate()
    {
        base.OnInstantiate();
        AudioController.Play("BB3_SFX_Piniata_Popup");
    }

    protected override void PopMe2()
    {
        AudioController.Play("BB3_SFX_Cash_Bag");
        transform.localScale = new Vector3(1, 1, 1);
        spr.color = new Color(0, 0, 0, 1);
        pup.Tween("ScaleDown", trans.DOScale(new Vector3(0.25f, 0.25f, 1f), 0.25f).SetEase(Ease.InBack,5).SetDelay(0.2f).OnComplete(PopMe3));
        GameHelper.instance.spawnParticlesOffWorld(transform, "enemies/02_particles/NyanPartNormal");
        GameMaster.allPlaysPuppet.WaitToDo(() => {
            GameMaster.caller.CancelListenEcho("aBagThere", onBagThere);
            if (!GameMaster.caller.Echo("aBagThere")) {
                GameHelper.instance.canFinish = true;
                GameMaster.caller.Call("canFinish");
            }
        }, 80);
    }

    protected void PopMe3() {
        poolMe();
    }
}
