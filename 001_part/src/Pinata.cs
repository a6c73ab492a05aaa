/*
 * Pinata is a Fairy whose sprite depends on a saved flag and which launches 25 ticks after it is
 * instantiated. While it is alive, it answers the "alreadyPinata" echo and handles "usePinata". On
 * use, it moves to the same screen spot in UI space, flies toward the UI camera, then asks FPI to
 * show the pinata prompt and pools itself.
 */
using DG.Tweening;
using UnityEngine;

public class Pinata : Fairy
{
    protected override void OnInstantiate()
    {
        base.OnInstantiate();
        GameMaster.caller.ListenEcho("alreadyPinata", returnTrue);
        GameMaster.caller.ListenEcho("usePinata", OnUseBomb);
        pup.WaitToDo(() => OnLaunch(), 25);
        if (SaveObject.Get<KongStats>().sp)
            spr.SetSprite("fee_pinataPower");
        else
            spr.SetSprite("fee_pinata");
        // Undoes the 1.55 scale and tilt that OnUseBomb leaves, since pup.Pool() returns the
        // object in that state.
        transform.localScale = new Vector3(1, 1, 1);
        transform.rotation = new Quaternion();
    }

    private bool returnTrue()
    {
        return true;
    }

    private bool OnUseBomb()
    {        
        pup.SetUpdate(null, "mainUpdate");

        // Viewport coordinates carry the screen spot from the game camera to the UI camera. With
        // reverseScreen set, x 0.2 becomes 0.8.
        var pos = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
        
        if (GameHelper.instance.reverseScreen)
            pos.x = 1-pos.x;
            
        transform.position = UI.camera.ViewportToWorldPoint(pos);
        // Layer 5 is Unity's built-in UI layer.
        gameObject.layer = 5;
        transform.localScale = new Vector3(1.55f, 1.55f, 1.55f);
        transform.Translate(0, 0, -100);
        PuppetMaster.GetStaticPuppet().WaitToDo(()=> {            
            pup.SetUpdate(null, "mainUpdate");
        }, 15);  

        // Only the 1.1 s move calls atDestination; the tilt and shrink finish after 0.3 s.
        pup.Tween("tween", transform.DOLocalMove(UI.camera.transform.position + new Vector3(0, -2), 1.1f).OnComplete(atDestination).SetEase(Ease.InOutSine),
            transform.DORotate(new Vector3(0, 0, 13), 0.3f).SetEase(Ease.InOutSine),
            transform.DOScale(1.45f, 0.3f).SetEase(Ease.InOutSine));
        return true;
    }

    private void atDestination()
    {
        FPI.inst.ShowPinataAsk(null);
        pup.Pool();
    }

    protected override void OnLaunch()
    {
        base.OnLaunch();
        followFrict = .76f;
        followForce = .05f;
        dist = 150;
        launched = false;
    }

    private void OnDestroy()
    {
        GameMaster.caller.CancelListenEcho("alreadyPinata", returnTrue);
        GameMaster.caller.CancelListenEcho("usePinata", OnUseBomb);
    }
}
