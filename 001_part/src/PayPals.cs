/*
 * A follower that reacts to the global callPaypals call. It flags the debrief, waits 15, moves to
 * the matching spot under the UI camera in front of the timedDoubleCard, pops to scale 3, and
 * flies into the card while shrinking to 2. On arrival it pools itself, shows the timed double
 * debrief and plays the activation sound. When the main character dies, it follows a point 400
 * left of the camera instead.
 */
using UnityEngine;
using DG.Tweening;

public class PayPals : Fairy {

    bool isRiftEnding;
    float distance;
    Vector2 palSpeeds;

	void Start () {
        Master.caller.Listen("callPaypals", OnCall);
        pup.Listen("RiftEnding", onRiftEnding);
        pup.Listen("mainDied", onMainDied);
    }

    void onRiftEnding() {
    }

    void onMainDied() {
        // A fresh object parented to the camera, so the follow target moves with the view.
        toFollow = new GameObject().transform;
        toFollow.parent = Cameraman.inst.transform;
        toFollow.localPosition = new Vector3(-400, 0, 0);
    }
	

	void OnCall () {
        Debrief.hasPaypals = true;
        // Scheduled on the Play state's static puppet rather than on this pal's own puppet.
        PuppetMaster.GetStaticPuppet(GameState.Play).WaitToDo(Step2Call, 15);

    }

    void Step2Call() {
        Vector3 viewportPos = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
        if (GameHelper.instance.reverseScreen)
            viewportPos.x = 1 - viewportPos.x;
        transform.position = UI.camera.ViewportToWorldPoint(viewportPos);
        Vector3 pos = transform.position;
        // Placed 600 nearer the camera than the card, so the pal draws in front of it.
        pos.z = UI.Get("timedDoubleCard",true).transform.position.z + (-600);
        transform.position = pos;
        transform.localScale *= 1.5f;
        gameObject.layer = 5;
        PuppetMaster.GetStaticPuppet(GameState.Play).Tween("tween2", transform.DOScale(new Vector3(3, 3, 1), 0.3f).SetEase(Ease.OutBack));
        // Both the move and the shrink wait 0.3, so the pop to scale 3 finishes first.
        PuppetMaster.GetStaticPuppet(GameState.Play).Tween("tween", transform.DOMove(UI.Get("timedDoubleCard",true).transform.position + new Vector3(0, 0, -600), 0.5f).SetEase(Ease.InBack).OnComplete(fajitaAtDestination).SetDelay(0.3f),transform.DOScale(new Vector3(2, 2, 1), 0.5f).SetEase(Ease.InOutSine).SetDelay(0.3f));
        // Clears the mainUpdate hook, leaving only the tweens to move the pal.
        pup.SetUpdate(null, "mainUpdate");
    }

    void fajitaAtDestination() {
        pup.Pool();
        Debrief.inst.ShowDebriefShowDoubleTimed2();
        AudioController.Play("BB3_SFX_PesosPals_Activation");
    }

    protected override void FollowBurrito()
    {
        base.FollowBurrito();

    }

    void OnDestroy() {
        // Drops the global listener so a destroyed pal is no longer called.
        Master.caller.CancelListen("callPaypals", OnCall);
    }

    protected override void OnLaunch()
    {
        base.OnLaunch();
        followFrict = 0.76f;
        followForce = 0.05f;
        dist = 100;
    }
}
