/*
 * Runs a ring opponent that loops between hiding and showing on frame timers scheduled through
 * pup.WaitToDo. A fake instance is linked to a real one through realSilico. While the fake is
 * visible it sets the real one's stance, it may swap places with it, and it glitches on its own
 * timer. The real instance hides after 140 and the fake after 70, and the wait before each shows
 * again is the other number. Once MainChar.instance.isPaparazzi is set, the real instance no
 * longer hides and no instance schedules Show again.
 */
using UnityEngine;

public class SilicoOpponent : BasicRingOpponent {
    public bool isFake;
    public SilicoOpponent realSilico;
    public Vector3 initialPosition;

    const float minX = -1021.6f,
                maxX = -839.1f;

    int hideTiming, showTiming;

    void Awake() {
        initialPosition = transform.localPosition;

        Place();
        
        hideTiming = isFake ? 70 : 140;
        showTiming = isFake ? 140 : 70;

        pup.WaitToDo(Hide, hideTiming, "Hide", UpdatePhase.Late);
        if (isFake) {
            // Random.Range(2,4) on ints yields 2 or 3, so the first glitch comes after 60 or 90.
            pup.WaitToDo(Glitch, 30*Random.Range(2,4), "Glitch", UpdatePhase.Late);
            realSilico.curStance = "open";
        }

        clip = GetComponent<MovieClip>();
        clip.gotoAndPlay("idle");
    }

    public override void GetHit() {
        pup.CancelWaitToDo("Glitch");
        pup.CancelWaitToDo("Hide");

        if(isFake) {
            clip.gotoAndPlay("hide");
        } else {
            base.GetHit();
        }
    }

    void Place() {
        // Random.Range(-1,2) on ints gives -1, 0 or 1, so y lands 10 below, at, or 10 above the
        // initial y.
        transform.localPosition = new Vector3(Random.Range(minX, maxX), initialPosition.y + 10*Random.Range(-1,2), initialPosition.z);

        if(isFake) pup.WaitToDo(ChangePos, 2);
    }

    void ChangePos() {
        // Half the time this swaps both the current and the initial positions, so later Place
        // calls keep each instance on the other's row.
        if(Random.Range(0,2) == 1) {
            Vector3 realPos = realSilico.transform.localPosition;
            Vector3 realInitialPos = realSilico.initialPosition;
            realSilico.transform.localPosition = transform.localPosition;
            realSilico.initialPosition = initialPosition;
            transform.localPosition = realPos;
            initialPosition = realInitialPos;
        }
    }

    void Idle() {
        clip.gotoAndPlay("idle");
        
        if(!isFake) {
            curStance = "open";
        } else {
            curStance = "fake";
        }
    }

    void Show() {
        if(isFake) {
            curStance = "fake";
            Place();
            clip.gotoAndPlay("show");

            realSilico.curStance = "open";

            pup.WaitToDo(Glitch, Random.Range(18,21), "Glitch", UpdatePhase.Update);
            // When paparazzi is ready, the glitch scheduled just above is cancelled and the fake
            // hides after 18 instead of hideTiming.
            if((int)SaveObject.Get<Progress>().paparazziPepper > 0 && Tacorazzi.ready) {
                clip.gotoAndPlay("paparazziLoop");

                MainChar.instance.isPaparazzi = true;

                GameMaster.caller.Call("UseTacorazzi");

                pup.CancelWaitToDo("Glitch");
                pup.WaitToDo(Hide, 18, "Hide");
            } else {
                pup.WaitToDo(Hide, hideTiming, "Hide");

            }
        } else {
            pup.WaitToDo(ShowReal, 1);
        }
        
    }

    void ShowReal() {
        Place();
        clip.gotoAndPlay("show");
        pup.WaitToDo(Idle, 30);
        pup.WaitToDo(Hide, hideTiming, "Hide");
    }

    void Hide() {
        if(!isFake && MainChar.instance.isPaparazzi) return;

        if(isFake) {
            realSilico.curStance = "normal";

            pup.CancelWaitToDo("Glitch");
        }

        clip.gotoAndPlay("hide");

        pup.WaitToDo(HideEnd, 12);
    }

    void HideEnd() {
        // Shifts the object 99999 along x rather than disabling it, and the next Place call puts x
        // back within minX to maxX.
        transform.localPosition = new Vector3(transform.localPosition.x - 99999, transform.localPosition.y, transform.localPosition.z);
        if(!MainChar.instance.isPaparazzi) pup.WaitToDo(Show, showTiming);
    }

    // Fake
    void Glitch() {
        clip.gotoAndPlay("glitch");
        pup.WaitToDo(Idle, 3);
        pup.WaitToDo(Glitch, 30*Random.Range(2,4), "Glitch", UpdatePhase.Late);
    }
}
