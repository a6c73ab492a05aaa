/*
 * A ring opponent that bobs vertically by integrating its own velocity. While flexing it
 * accelerates upward, otherwise it accelerates downward, and in each direction friction applies
 * past a limit 10 units from its randomised start height. The clip's "normal" event starts flexing
 * and a flex sound. After a delay of 60, OpenMe ends flexing and plays "flexRecover". In paparazzi
 * mode it follows a sine wobble instead. GetHit stops the update, the pending recovery and the
 * flex sound.
 */
using UnityEngine;
using GAF.Core;

public class IceCreamWizardOpponent : BasicRingOpponent
{
    [SerializeField]
    float amplitude = 25f;
    [SerializeField]
    float speed = 5;
    [SerializeField]
    float upwardAcceleration = 0.5f;
    [SerializeField]
    float downwardAcceleration = 1f;
    [SerializeField]
    float upwardFriction = 0.9f;
    [SerializeField]
    float downwardFriction = 0.9f;

    Vector3 initialPos;
    float vY;
    bool flexing;
    AudioObject flexSound;

    float upwardLimit;
    float downwardLimit;

    protected override void Start()
    {
        base.Start();

        clip.gotoAndPlay("main", false);
        initialPos = transform.position;

        pup.SetUpdate(update, "MainUpdate");
        transform.Translate(new Vector3(Random.Range(-100, 0), Random.Range(0, 100)));

        // The limits are taken after the random shift (x -100..-1, y 0..99), so the band surrounds
        // the shifted position.
        upwardLimit = transform.position.y + 10;
        downwardLimit = transform.position.y - 10;
    }

    public override void GetHit()
    {
        base.GetHit();

        pup.CancelUpdate("MainUpdate");
        pup.CancelWaitToDo("OpenMeWait");
        if(flexSound!=null){
            flexSound.Stop();
        }

        AudioController.Play("PPG_SFX_Manboy_ugh_01");
    }

    protected override void OnNormal()
    {
        base.OnNormal();

        // Halves the current vertical speed as flexing begins.
        vY *= 0.5f;
        flexing = true;

        flexSound = AudioController.Play("flex");

        pup.WaitToDo(OpenMe, 60, "OpenMeWait");
    }

    void OpenMe()
    {
        flexing = false;

        clip.gotoAndPlay("flexRecover", false);
    }

    void update()
    {
        if (MainChar.instance.isPaparazzi)
        {
            // Steps by a sine of Time.time: the defaults 25 and 5 give up to ±2.5 per update.
            transform.position += new Vector3(0, amplitude * 0.1f * Mathf.Sin(speed * Time.time));
            return;
        }

        if (flexing)
        {
            // Past a limit, friction scales vY before acceleration is added, so speed tends toward
            // acceleration/(1 - friction). With 0.5 and 0.9 that is 5 per update, not zero.
            if (transform.position.y > upwardLimit)
            {
                vY *= upwardFriction;
            }

            vY += upwardAcceleration;
        }
        else
        {
            vY -= downwardAcceleration;

            if (transform.position.y < downwardLimit)
            {
                vY *= downwardFriction;
            }
        }

        transform.position += new Vector3(0, vY);
    }
}
