/*
 * A ring opponent that steers around a box in its parent's local space, from (-800,340) to
 * (-440,700). UpdateMove steps it along angle at speed every update. ChangeTargetMacro picks a
 * random point in the box, tweens angle toward that point's heading and speed toward a random
 * value, then reschedules itself. Cough, scheduled after a random delay, stops steering, slows
 * speed to zero and plays "cough". The clip's "openFinished" event calls FinishCough, which
 * resumes steering and schedules the next cough. GetHit stops movement and coughing.
 */
using UnityEngine;
using DG.Tweening;
using Chronos;
using GAF.Core;

public class TheGnatOpponent : BasicRingOpponent {

    Vector3 startPos;
    Vector3 targetPos;
    Transform parentTrans;

    float microMoveTime = 1.55f;

    Vector2 min = new Vector2(-800, 340);
    Vector2 max = new Vector2(-440, 700);

    float speed = 2;

    float angle;

    AudioObject snd;

    override protected void Start()
    {
        base.Start();

        clip.Listen("openFinished", FinishCough);

        parentTrans = transform.parent;
        targetPos = startPos = parentTrans.position;

        transform.localPosition = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y));

        ChangeTargetMacro(true);

        pup.SetUpdate(UpdateMove, "updateMovement");
        pup.WaitToDo(Cough, Random.Range(20, 250), "cough");
    }

    void Cough()
    {
        if(!MainChar.instance.isPaparazzi){
            snd = AudioController.Play("gnatCough2");
            if(snd != null){
                // snd is cleared when the sound finishes, so OnOpen only stops a cough that is
                // still sounding.
                snd.completelyPlayedDelegate += RemoveSound;
            }
        }
        pup.CancelTween("rotateTween");
        pup.CancelWaitToDo("macro");
        // Speed eases to zero over 0.14 seconds, so the gnat hovers during the cough.
        pup.Tween("speedTween", DOTween.To(
            () => speed,
            (x) => { speed = x; },
            0, 0.14f).SetEase(Ease.OutSine));

        clip.gotoAndPlay("cough", false);
    }

    void RemoveSound(AudioObject audioObject){
        snd = null;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // In paparazzi mode, a cough still playing is cut off when the clip opens.
        if (MainChar.instance.isPaparazzi && snd != null)
        {
            snd.Stop();
            snd = null;
        }
    }

    void FinishCough()
    {
        clip.gotoAndPlay("main", false);

        // The next cough comes 150–259 after recovery, later than the first one at 20–249.
        pup.WaitToDo(Cough, Random.Range(150, 260), "cough");
        ChangeTargetMacro();
        pup.Tween("speedTween", DOTween.To(
            () => speed,
            (x) => { speed = x; },
            Random.Range(1.2f, 2.5f), 0.14f).SetEase(Ease.InOutSine));
    }

    void ChangeTargetMacro(){
        ChangeTargetMacro(false);
    }

	void ChangeTargetMacro(bool instant)
	{
        targetPos = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y));

		float heading = GameMaster.DirectionToRotation((Vector2)(targetPos - transform.localPosition)).eulerAngles.z;
        // Shifts angle by 360 so the tween turns the short way: angle 350 toward heading 10
        // differs by 340, so angle becomes -10 and turns 20 degrees.
        float aDif = angle - heading;
        if (aDif > 180){
            angle -= 360;
        }else if(aDif < -180){
            angle += 360;
        }

        // One t in 0.5..1 sets the turn time 1.5t, the speed tween 2t and the next change delay
        // (int)(t*60): t = 0.8 gives 1.2, 1.6 and 48.
        float t = Random.Range(0.5f, 1);
        pup.Tween("rotateTween", DOTween.To(
                () => angle,
                (x) => { angle = x;},
                heading, t * 1.5f).SetEase(Ease.InOutSine));

        pup.Tween("speedTween", DOTween.To(
            () => speed,
            (x) => { speed = x; },
            Random.Range(1.2f, 2.5f), t * 2).SetEase(Ease.InOutSine));

        pup.WaitToDo(() => ChangeTargetMacro(), (int)(t * 60), "macro");
	}

    void UpdateMove()
    {
        // The step is (0, speed) passed through GameMaster.Rotate with angle, applied by Translate
        // in the object's own space.
        Vector2 step = GameMaster.Rotate(new Vector2(0, speed), angle);
        transform.Translate(new Vector3(step.x, step.y));
    }

    public override void GetHit()
    {
        base.GetHit();

        pup.CancelUpdate("updateMovement");
        pup.CancelWaitToDo("cough");

        AudioController.Play("PPG_SFX_TheGnat_GetHit");
    }
}
