/*
 * A flying ring opponent that replaces the base Start entirely, so it has no clip listeners and
 * starts in the open stance. It jumps to a random offset from its start point and wanders with two
 * self-rescheduling loops. The "macro" loop picks a new anchor near the start, and the "micro"
 * loop jitters around that anchor. After a delay of 30, paparazzi mode may begin, which stops the
 * macro loop. GetHit cancels both loops and the "tween" tween, then spins the opponent and flings
 * it far to the right.
 */
using UnityEngine;
using GAF.Core;
using DG.Tweening;


public class FlyRingOpponent : BasicRingOpponent
{
    Vector3 startPos;
    Vector3 targetPos;

    protected override void Start()
    {
        if (destroyed) return;
        FlyRingOpponent.inst = this;
        Tacorazzi.ready = false;
        coll = GetComponentInChildren<FakeCollider>();
        colIdentity = "opponent";

        curStance = "open";

        targetPos = startPos = transform.position;
        transform.position = startPos + new Vector3(Random.Range(-250, 250), Random.Range(-100, 250));

        pup.WaitToDo(() =>
        {
            if (SaveObject.Get<Progress>().paparazziPepper > 0 && Tacorazzi.ready)
            {
                MainChar.instance.isPaparazzi = true;
                GameMaster.caller.Call("UseTacorazzi");
                pup.CancelWaitToDo("macro");
            }
        }, 30);

        ChangeTargetMacro();
        ChangeTargetMicro();
    }

    void ChangeTargetMacro()
    {
        // Integer Random.Range excludes its maximum, so the anchor offset is x in -250..249 and y
        // in -100..249. The next change comes after 50–99.
        targetPos = startPos + new Vector3(Random.Range(-250, 250), Random.Range(-100, 250));
        pup.Tween("tween", transform.DOMove(targetPos, Random.Range(0.15f, 0.3f)).SetEase(Ease.InOutQuad));
        pup.WaitToDo(() => ChangeTargetMacro(), Random.Range(50, 100), "macro");
    }

    void ChangeTargetMicro()
    {
        // Jitter is up to ±30 on each axis around the current anchor, and it repeats after 4–15.
        Vector3 tempTargetPos = targetPos + new Vector3(Random.Range(-30, 30), Random.Range(-30, 30));
        pup.Tween("tween", transform.DOMove(tempTargetPos, Random.Range(0.15f, 0.3f)).SetEase(Ease.InOutQuad));
        pup.WaitToDo(() => ChangeTargetMicro(), Random.Range(4, 16), "micro");
    }

    public override void GetHit()
    {
        Vector3 colliderPos = coll.transform.position;

        pup.CancelWaitToDo("micro");
        pup.CancelWaitToDo("macro");
        pup.CancelTween("tween");

        GetComponent<tk2dSpriteAnimator>().Play("hurt");
        pup.Tween("tween2", transform.DORotate(new Vector3(0, 0, 179), 0.3f));

        AudioController.Play("BB3_SFX_Wizard_Hit");
        pup.Tween("tween", transform.DOMove(transform.position + new Vector3(5000, 1200), 0.42f).SetEase(Ease.OutQuad));
    }
}
